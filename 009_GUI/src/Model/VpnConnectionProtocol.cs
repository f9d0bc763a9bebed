/*
 * View model for one selectable VPN connection type. It holds the type's localised title and
 * description and, when a list of supported transport-layer protocols is given, the protocol
 * picked from that list. The IsSelected and TransportLayerProtocol setters raise PropertyChanged
 * and then a typed event naming this connection type. UpdateIsSelected and
 * UpdateTransportLayerProtocol sync state from outside and raise only PropertyChanged.
 * InvalidateLocale re-announces the texts after a language switch.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ipc.Protos.Vpn;
using Brand;
using PropertyChanged;
using Utilizr.WPF;
using Utilizr.Globalisation;
using System.ComponentModel;
using static Ipc.Protos.Vpn.TransportLayerProtocol;

namespace GUI.Model
{
    [AddINotifyPropertyChangedInterface]
    public class VpnConnectionProtocol : INotifyPropertyChanged
    {
        private TransportLayerProtocolWrapper? _transportLayerWrapper;
        private bool _isSelected;

        public event PropertyChangedEventHandler? PropertyChanged;
        public delegate void ConnectionTypeSelectionChangedDelegate(VpnConnectionType newConnectionType);
        public event ConnectionTypeSelectionChangedDelegate? ConnectionTypeSelectionChanged;
        public delegate void ConnectionTypeTransportLayerProtocolChangedDelegate(VpnConnectionType connectionType, TransportLayerProtocol newSelection, TransportLayerProtocol oldSelection);
        public event ConnectionTypeTransportLayerProtocolChangedDelegate? ConnectionTypeTransportLayerProtocolChanged;
        public ITranslatable ProtocolText
        {
            get
            {
                // Recommended, Sgx and Stealth have their own titles, and every other connection
                // type is shown with the manual title.
                return ConnectionType switch
                {
                    VpnConnectionType.Recommended => L._I(TX.UIVpnGsAutomatic),
                    VpnConnectionType.Sgx => L._I(TX.UIVpnGsSmartguard),
                    VpnConnectionType.Stealth => L._I(TX.UIVpnGsStealth),
                    _ => L._I(TX.UIVpnGsManual),
                };
            }
        }

        public ITranslatable ProtocolDescriptionText
        {
            get
            {

                return ConnectionType switch
                {
                    VpnConnectionType.Recommended => L._I(TX.UIVpnSelectionRecommended),
                    VpnConnectionType.Sgx => L._I(TX.UIVpnSelectionSmartGuard),
                    VpnConnectionType.Stealth => L._I(TX.UIVpnSelectionStealth),
                    _ => L._I(TX.UIVpnSelectionManual),
                };
            }
        }

        public ITranslatable TransportLayerProtocolText => L._I(TX.UIVpnProtocol, () => L.Args(ProtocolText.Translation));
        public VpnConnectionType ConnectionType { get; }
        public TransportLayerProtocolWrapper? TransportLayerProtocol
        {
            get => _transportLayerWrapper;
            set
            {
                // Equals treats two nulls as equal, so clearing an already empty selection does
                // nothing.
                if (Equals(_transportLayerWrapper, value))
                {
                    return;
                }

                // With no previous wrapper, the old value reported is
                // TransportLayerProtocol.Default. For example, a first pick reports Default as the
                // old selection.
                var oldValue = _transportLayerWrapper?.Protocol ?? Ipc.Protos.Vpn.TransportLayerProtocol.Default;

                _transportLayerWrapper = value;
                OnPropertyChanged(nameof(TransportLayerProtocol));

                // Setting null still raises PropertyChanged, but no protocol-changed event is
                // raised because there is no new protocol to report.
                if (value != null)
                {
                    OnConnectionTypeTransportLayerProtocolChanged(value.Protocol, oldValue);
                }
            }
        }

        public List<TransportLayerProtocolWrapper>? SupportedProtocols { get; }

        /// <summary>
        /// The drop-down depends on IsSelected, so changing IsSelected also announces this
        /// property, and a binding to it is told to refresh.
        /// </summary>
        public bool ShowProtocolDropDown => IsSelected && SupportedProtocols != null;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
                OnConnectionTypeSelectionChanged();
            }
        }

        public ICommand ClickCommand { get; }

        public VpnConnectionProtocol(
            VpnConnectionType connectionType, bool isSelected, TransportLayerProtocol? transportLayerProtocol = null, List<TransportLayerProtocolWrapper>? supportedProtocols = null)
        {
            ConnectionType = connectionType;
            _isSelected = isSelected;

            SupportedProtocols = supportedProtocols;

            // The initial protocol is matched within the supported list. If none matches,
            // FirstOrDefault gives null and the setter returns early. Handlers can't be attached
            // before construction ends, so any events raised here reach no one.
            if (SupportedProtocols != null && transportLayerProtocol != null)
            {
                TransportLayerProtocol = SupportedProtocols.FirstOrDefault(p => p.Protocol == transportLayerProtocol);
            }

            ClickCommand = new RelayCommand((obj) =>
            {
                // Clicking only ever selects, and a click on the selected item is ignored.
                // Deselection has to come through the IsSelected setter or UpdateIsSelected.
                if (IsSelected)
                {
                    return;
                }

                // IsSelected is false at this point, so this sets it to true and raises
                // ConnectionTypeSelectionChanged.
                IsSelected = !IsSelected;
            });
        }

        public void InvalidateLocale()
        {
            OnPropertyChanged(nameof(TransportLayerProtocolText), nameof(ProtocolText), nameof(ProtocolDescriptionText));
            // Each supported protocol wrapper refreshes its own texts too.
            SupportedProtocols?.ForEach(p => { p.InvalidateLocale(); });
        }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {

            foreach (var propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        protected virtual void OnConnectionTypeSelectionChanged()
        {
            ConnectionTypeSelectionChanged?.Invoke(ConnectionType);
        }

        protected virtual void OnConnectionTypeTransportLayerProtocolChanged(TransportLayerProtocol newProtocol, TransportLayerProtocol oldProtocol)
        {
            ConnectionTypeTransportLayerProtocolChanged?.Invoke(ConnectionType, newProtocol, oldProtocol);
        }

        public void UpdateIsSelected(bool isNowSelected)
        {
            // The field is assigned before the check, but notifications go out only on a real
            // change. Unlike the setter, this does not raise ConnectionTypeSelectionChanged, and
            // it announces ShowProtocolDropDown as well.
            var hasChanged = _isSelected != isNowSelected;
            _isSelected = isNowSelected;
            if (!hasChanged)
            {
                return;
            }
            OnPropertyChanged(nameof(IsSelected), nameof(ShowProtocolDropDown));
        }

        /// <summary>
        /// to be used when the state is changed externally - from outside the model
        /// </summary>
        /// <param name="transportLayerProtocol">The protocol we need to select</param>
        public void UpdateTransportLayerProtocol(TransportLayerProtocol transportLayerProtocol)
        {
            // Bypasses the setter, so no protocol-changed event fires. A protocol missing from the
            // list, or a null SupportedProtocols, clears the selection to null, and
            // PropertyChanged is raised even when nothing changed.
            _transportLayerWrapper = SupportedProtocols?.FirstOrDefault(p => p.Protocol == transportLayerProtocol);
            OnPropertyChanged(nameof(TransportLayerProtocol));
        }
    }
}
