/*
 * Backs the VPN settings page: auto-connecting on insecure Wi-Fi, choosing the VPN connection type
 * and its UDP or TCP transport, and switching the kill switch. Each preference edit clones the
 * current VPN preferences from ServiceState, changes the clone and sends a settings metric.
 * SaveUpdatedPreferences then pushes the clone over the SSApp IPC client; it stores the clone in
 * ServiceState once the service accepts it, or otherwise runs a callback that restores the UI.
 * Kill switch changes go straight to the VPN IPC client while the toggle is disabled, and the last
 * known kill switch state lives in static properties.
 */
using AppMetricSdk.Model;
using GUI.Model;
using GUI.Util;
using HelperClient;
using Ipc.Protos.SSApp;
using Ipc.Protos.Vpn;
using metric_geezer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Controls.Toggle;
using Utilizr.WPF.Extension;
using VpnService = Ipc.Protos.Vpn.Vpn;
using ViewModelCore = GUI.ViewModel.Home.VpnViewModel;


namespace GUI.ViewModel.Settings
{
    public class VpnViewModel : ParentViewModel
    {
        public ITranslatable Title { get; } = L._(Ls.VPN);
        public bool InsecureWiFiEnabled
        {
            // Reads the live stored preference, so the guard below compares against what the
            // service last accepted rather than against a local field.
            get => ServiceState.UserPreferences.Vpn.EnableVpnAutoConnectOnUnsecuredWifi;
            set
            {
                if (InsecureWiFiEnabled == value) return;

                // Only the clone is edited, so InsecureWiFiEnabled still yields the old state for
                // the metric's last argument; for example, turning it on sends On as the new value
                // and Off as the old one.
                VpnPreferences updatedSettings = ServiceState.UserPreferences.Vpn.Clone();
                updatedSettings.EnableVpnAutoConnectOnUnsecuredWifi = value;
                MetricGeezer.Send(p => p.OnSettingChange(Da.Enable, value ? S.Value : S.Delete, S.WifiAutoConnect, value ? S.On : S.Off, InsecureWiFiEnabled ? S.On : S.Off));

                // The save is not awaited, so the notifications below can fire before the stored
                // value changes; the success callback raises InsecureWiFiEnabled again on the
                // dispatcher once the new value is stored.
                SaveUpdatedPreferences(updatedSettings, nameof(InsecureWiFiEnabled), () =>
                {
                    ServiceState.UserPreferences.Vpn.EnableVpnAutoConnectOnUnsecuredWifi = value;
                    Application.Current.Dispatcher.SafeInvoke(() => OnPropertyChanged(nameof(InsecureWiFiEnabled)));
                });

                OnPropertyChanged(nameof(InsecureWiFiEnabledToggleText));
                OnPropertyChanged(nameof(InsecureWiFiEnabled));
            }
        }
        public ITranslatable InsecureWiFi { get; } = L._(Ls.Vpn_WiFi);
        public ITranslatable InsecureWiFiDescription { get; } = L._(Ls.Vpn_WiFiDescription);

        public List<VpnConnectionProtocol> Protocols { get; }
        public ITranslatable VpnProtocols { get; } = L._(Ls.Vpn_Protocols);
        public ITranslatable VpnProtocolsDescription { get; } = L._(Ls.Vpn_ProtocolsDescription, () => L.Args(Utilizr.Util.Loadable<Brand.Config>.Instance.BrandDisplayName));

        /// <summary>
        /// These are static, so every instance shares the last kill switch state read by
        /// RefreshKillSwitchState; setting them raises no PropertyChanged.
        /// </summary>
        public static bool IsKillSwitchEnabledOrArmed { get; set; } = false;
        public static bool HasKillSwitchStateBeenSet { get; set; } = false;
        public bool IsKillSwitchToggleEnabled
        {
            get => isKillSwitchToggleEnabled;
            set
            {
                if (isKillSwitchToggleEnabled == value) return;

                isKillSwitchToggleEnabled = value;
                // The narration text is built from this flag, so it is notified together with it.
                OnPropertyChanged(nameof(IsKillSwitchToggleEnabled));
                OnPropertyChanged(nameof(IsKillSwitchEnabledOrArmedToggleText));
            }
        }
        /// <summary>
        /// The toggle control gets TrySetKillSwitchActiveState as its pre-toggle check; the
        /// returned task yields true only when the service reports success.
        /// </summary>
        public PreToggledCheckDelegate KillSwitchPreToggle => TrySetKillSwitchActiveState;

        public ITranslatable VpnKillSwitch { get; } = L._(Ls.Vpn_KillSwitch);
        public ITranslatable VpnKillSwitchDescription { get; } = L._(Ls.Vpn_KillSwitchDescription);

        public ITranslatable ToggleStateNarrationText(bool state) => state ? L._(Ls.Vpn_NarratorOn) : L._(Ls.Vpn_NarratorOff);
        public string InsecureWiFiEnabledToggleText => InsecureWiFi.Translation + " " + ToggleStateNarrationText(InsecureWiFiEnabled).Translation;
        public string IsKillSwitchEnabledOrArmedToggleText => VpnKillSwitch.Translation + " " + ToggleStateNarrationText(IsKillSwitchToggleEnabled).Translation;

        private bool isKillSwitchToggleEnabled = true;
        #region Constructors
        public VpnViewModel() : base()
        {
            L.LocaleChanged += (s, e) =>
            {
                OnPropertyChanged(new[]
                {
                    nameof(Title),
                    nameof(InsecureWiFi),
                    nameof(InsecureWiFiDescription),
                    nameof(VpnProtocols),
                    nameof(VpnProtocolsDescription),
                    nameof(VpnKillSwitch),
                    nameof(VpnKillSwitchDescription)
                });
                // Protocols is assigned later in this constructor, so the null check covers a
                // locale change before that point; each entry is then refreshed through
                // InvalidateLocale.
                Protocols?.ForEach(p => p.InvalidateLocale());
            };

            // One list of UDP and TCP wrappers is shared by the OpenVpn and Hydra entries, so both
            // entries hold the same wrapper instances.
            var hyrdaAndOpenVpnProtocols = new List<TransportLayerProtocolWrapper>
            {
                new TransportLayerProtocolWrapper(TransportLayerProtocol.UDP, L._(Ls.Vpn_UDP)),
                new TransportLayerProtocolWrapper(TransportLayerProtocol.TCP, L._(Ls.Vpn_TCP))
            };

            // Builds one entry per distinct connection type value. An entry is selected when it
            // matches the stored type, and only OpenVpn and Hydra get a stored transport and
            // transport choices, while other types get null for both. For example, with Hydra
            // stored, only the Hydra entry starts selected.
            Protocols = Enum.GetValues<VpnConnectionType>().Distinct().Select(protocol => new VpnConnectionProtocol(protocol, protocol == ServiceState.UserPreferences.Vpn.VpnConnectionProtocol, protocol switch
            {
                VpnConnectionType.OpenVpn => ServiceState.UserPreferences.Vpn.OpenVpnProtocol,
                VpnConnectionType.Hydra => ServiceState.UserPreferences.Vpn.HydraProtocol,
                _ => null
            }, protocol switch
            {
                VpnConnectionType.OpenVpn => hyrdaAndOpenVpnProtocols,
                VpnConnectionType.Hydra => hyrdaAndOpenVpnProtocols,
                _ => null
            })).ToList();

            Protocols.ForEach(p =>
            {
                p.ConnectionTypeSelectionChanged += ConnectionTypeSelectionChanged;
                p.ConnectionTypeTransportLayerProtocolChanged += ConnectionTypeTransportLayerProtocolChanged;
            });
        }
        #endregion
        private void ConnectionTypeSelectionChanged(VpnConnectionType connectionType)
        {
            // This lookup runs before the flags are updated, because afterwards only the new entry
            // is selected; it is null when nothing else was selected.
            var previouslySelected = Protocols.FirstOrDefault(p => p.IsSelected && connectionType != p.ConnectionType);

            foreach (var protocol in Protocols)
                protocol.UpdateIsSelected(protocol.ConnectionType == connectionType);

            VpnPreferences updatedSettings = ServiceState.UserPreferences.Vpn.Clone();
            updatedSettings.VpnConnectionProtocol = connectionType;

            string newValue = $"{connectionType}".ToLowerInvariant();
            // For example, switching from Hydra to OpenVpn sends openvpn as the new value and
            // hydra as the old one; with no earlier selection, the old value is empty.
            string oldValue = previouslySelected?.ConnectionType.ToString().ToLowerInvariant() ?? string.Empty;
            MetricGeezer.Send(p => p.OnSettingChange(Da.Enable, S.Connection, S.Protocol, newValue, oldValue));

            // On success, the core VPN view model requests servers for the new selection. On
            // failure, the earlier selection is restored on the dispatcher; when there was none,
            // the new selection stays shown.
            SaveUpdatedPreferences(updatedSettings, nameof(Protocols), successCallback: ViewModelCore.RequestNewServersForSelectedProtocols, failureCallback: () =>
            {
                if (previouslySelected is null) return;

                Application.Current.Dispatcher.SafeInvoke(() =>
                {
                    foreach (var protocol in Protocols)
                        protocol.UpdateIsSelected(protocol.ConnectionType == previouslySelected.ConnectionType);
                });
            });
        }
        private void ConnectionTypeTransportLayerProtocolChanged(VpnConnectionType connectionType, TransportLayerProtocol newSelection, TransportLayerProtocol oldSelection)
        {
            VpnPreferences updatedSettings = ServiceState.UserPreferences.Vpn.Clone();

            // Only Hydra and OpenVpn store a transport; any other type leaves the clone unchanged,
            // yet it is still saved.
            if (connectionType == VpnConnectionType.Hydra)
            {
                updatedSettings.HydraProtocol = newSelection;
            }
            else if (connectionType == VpnConnectionType.OpenVpn)
            {
                updatedSettings.OpenVpnProtocol = newSelection;
            }

            // For example, Hydra moving from UDP to TCP sends hydra-tcp as the new value and
            // hydra-udp as the old one.
            string newValue = $"{connectionType}-{newSelection}".ToLowerInvariant();
            string oldValue = $"{connectionType}-{oldSelection}".ToLowerInvariant();
            MetricGeezer.Send(p => p.OnSettingChange(Da.Enable, S.Connection, S.Transport, newValue, oldValue));

            SaveUpdatedPreferences(updatedSettings, nameof(Protocols), successCallback: ViewModelCore.RequestNewServersForSelectedProtocols, failureCallback: () =>
            {
                // Rolls back only the entries of the changed connection type to their previous
                // transport, marshalled through the dispatcher because the callback runs from the
                // IPC task.
                Application.Current.Dispatcher.SafeInvoke(() =>
                {
                    foreach (var protocol in Protocols)
                    {
                        if (protocol.ConnectionType == connectionType)
                            protocol.UpdateTransportLayerProtocol(oldSelection);
                    }
                });
            });
        }

        public async Task RefreshKillSwitchState()
        {
            // GetKillSwitchState returns null on failure, in which case state is null and the flag
            // becomes false.
            GetKillSwitchStatusResponse response = await GetKillSwitchState();
            var state = response?.State;

            // The flag is true when the service reports the kill switch as either enabled or
            // armed; armed but not enabled still gives true.
            Application.Current.Dispatcher.SafeInvoke(() => IsKillSwitchEnabledOrArmed = (state?.IsEnabled ?? false) || (state?.IsArmed ?? false));
            HasKillSwitchStateBeenSet = true;
        }

        private async Task<bool> TrySetKillSwitchActiveState(bool newEnabledState)
        {
            // The toggle is disabled for the whole IPC call and re-enabled in the finally block,
            // even when the call throws.
            Application.Current.Dispatcher.SafeInvoke(() => IsKillSwitchToggleEnabled = false);

            try
            {
                Dictionary<string, object> extraProps = null;
                // Extra metric properties are gathered only when disabling; enabling sends null
                // for them.
                if (!newEnabledState)
                {
                    extraProps = new Dictionary<string, object>();
                    extraProps[S.VpnConnected] = VpnState.Instance.IsConnected ? S.Show : S.Hide;
                    extraProps[S.VpnHasConnected] = VpnState.Instance.HasConnected ? S.Show : S.Hide;
                    // Manual and unexpected disconnection both require being disconnected now but
                    // connected earlier, and differ only in whether the user asked to disconnect.
                    // A session that dropped without such a request gives
                    // VpnUnexpectedDisconnection Show.
                    extraProps[S.VpnManuallyDisconnected] = (!VpnState.Instance.IsConnected && VpnState.Instance.HasConnected && VpnState.Instance.UserRequestedDisconnect) ? S.Show : S.Hide;
                    extraProps[S.VpnUnexpectedDisconnection] = (!VpnState.Instance.IsConnected && VpnState.Instance.HasConnected && !VpnState.Instance.UserRequestedDisconnect) ? S.Show : S.Hide;

                    Log.Info(LogCat, $"KillSwitch disabled. Stats:\nVPN = {extraProps[S.VpnConnected]},\nHasPreviouslyConnectedToVpn = {extraProps[S.VpnHasConnected]},\nManuallyDisconnected = {extraProps[S.VpnManuallyDisconnected]},\nUnexpectedDisconnection = {extraProps[S.VpnUnexpectedDisconnection]}");
                }
                MetricGeezer.Send(p => p.OnSettingChange(Da.Enable, newEnabledState ? S.Value : S.Delete, S.Killswitch, newEnabledState ? S.On : S.Off, IsKillSwitchEnabledOrArmed ? S.On : S.Off, extraProps));

                var response = await IpcClients.InvokeAsync(async (VpnService.VpnClient vpnClient) =>
                {
                    if (newEnabledState)
                        return await vpnClient.EnableKillSwitchAsync(new EnableKillSwitchRequest());
                    else
                        return await vpnClient.DisableKillSwitchAsync(new Google.Protobuf.WellKnownTypes.Empty());
                });

                // The result is the service's WasSuccessful flag; an exception from the call is
                // logged and yields false instead.
                return response.WasSuccessful;
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, $"Failed to set kill switch state. NewEnabledState = {newEnabledState}");
                return false;
            }
            finally
            {
                Application.Current.Dispatcher.SafeInvoke(() => IsKillSwitchToggleEnabled = true);
            }
        }

        /// <summary>
        /// This is static so the status can be read without an instance; any exception is logged
        /// and turned into a null result that callers must handle.
        /// </summary>
        public static async Task<GetKillSwitchStatusResponse> GetKillSwitchState()
        {
            try
            {
                var response = await IpcClients.InvokeAsync(async (VpnService.VpnClient vpnClient) =>
                {
                    return await vpnClient.GetKillSwitchStatusAsync(new Google.Protobuf.WellKnownTypes.Empty());
                });

                return response;
            }
            catch (Exception ex)
            {
                Log.Exception(nameof(RefreshKillSwitchState), ex, "Failed to obtain kill switch status");
                return null;
            }
        }

        /// <summary>
        /// The IPC call is started but not awaited, so this method returns before the service
        /// replies and both callbacks run later from the IPC delegate; this is why callers marshal
        /// UI work onto the dispatcher.
        /// </summary>
        private void SaveUpdatedPreferences(VpnPreferences updatedSettings, string logPropertyName, Action successCallback = null, Action failureCallback = null)
        {
            try
            {
                IpcClients.InvokeAsync(async (Ipc.Protos.SSApp.SSApp.SSAppClient ssAppClient) =>
                {
                    try
                    {
                        await ssAppClient.SetUserVpnPreferencesAsync(new SetUserVpnPreferencesRequest() { Preferences = updatedSettings });
                        // ServiceState is replaced only after the service accepts the request, so
                        // a failed save leaves the stored preferences as they were.
                        ServiceState.UserPreferences.Vpn = updatedSettings;
                        successCallback?.Invoke();
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(LogCat, ex, $"Failed to update VPN settings in {logPropertyName}");
                        failureCallback?.Invoke();
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, $"Failed to update VPN settings in {logPropertyName}");
                failureCallback?.Invoke();
            }
        }
    }
}
