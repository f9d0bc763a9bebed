/*
 * Backs the advanced settings page. It exposes bindable toggles, pickers, commands and localised
 * labels, and sends each change to the background service over IPC while reporting it through
 * MetricGeezer. Most scan, detection, logging and release-channel settings read and write
 * ServiceState.UserPreferences.Advanced directly, then save that whole object through
 * SaveAdvancedSettingsAsync. The protection, cloud and system-start toggles work differently: each
 * goes through a PreToggledCheckDelegate method that disables the toggle, checks restrictions or
 * admin rights, calls a service, and returns whether the change took. Refresh copies the service's
 * antivirus state and preferences into the bound properties on the UI thread, and BeforeUiShown
 * and BeforeUiRemoved attach and detach the ServiceState events that trigger it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using AntivirusLibrary.Quarantine;
using GUI.Model;
using GUI.Util;
using Grpc.Core;
using Ipc.Protos.Antivirus;
using Ipc.Protos.SSApp;
using metric_geezer;
using Microsoft.Win32;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Controls.Toggle;
using Utilizr.WPF.Extension;

namespace GUI.ViewModel.Settings
{
    public partial class AdvancedViewModel : ParentViewModel, IRestrictedViewModel
    {
        #region Fields

        /// <summary>
        /// Busy flags for the reset and log-generation actions. They are raised through IsResetBusy
        /// and IsGenerateBusy so the page can reflect a running request.
        /// </summary>
        private bool _isResetBusy;
        private bool _isGenerateBusy;
        /// <summary>
        /// Used to reach the status view model for warning tooltips, the notifications object for
        /// one-time notices and log generation, and the repair-mode flag read by Refresh.
        /// </summary>
        private readonly MainWindowViewModel _mainWindowViewModel;
        /// <summary>
        /// Mirrors whether the service reports real-time protection as on. Refresh writes it
        /// through the property setter so that dependent tooltips and narration are re-raised.
        /// </summary>
        private bool _isRealTimeProtectionEnabled;
        /// <summary>
        /// Each *ToggleEnabled field starts true. The matching Try method clears it while its
        /// request is pending and sets it back in its finally block or early-exit path.
        /// </summary>
        private bool _isRealTimeToggleEnabled = true;
        /// <summary>
        /// Set by Refresh when real-time protection is on but its cloud scanning is off.
        /// </summary>
        private bool _showRealTimeWarningTooltip;
        private bool _isWebShieldScanningEnabled;
        private bool _isWebShieldScanningToggleEnabled = true;
        private bool _showWebShieldWarningTooltip;
        private bool _isCloudScanningEnabled;
        private bool _isCloudScanningToggleEnabled = true;
        private bool _showCloudScanningWarningTooltip;
        /// <summary>
        /// Enable flag for the system-start full-protection toggle, cleared while
        /// TryAutoEnableRealTimeProtection is saving.
        /// </summary>
        private bool _isAutoEnableRealTimeProtectionToggleEnabled = true;
        /// <summary>
        /// Copied from EnableRealTimeAtSystemStart in Refresh. The save method reads it as the
        /// current value to invert.
        /// </summary>
        private bool _autoEnableRealTimeProtection;
        private bool _isAutoEnableWebShieldToggleEnabled = true;
        private bool _autoEnableWebShield;
        #endregion

        #region Properties

        /// <summary>
        /// Flags exposed for IRestrictedViewModel. AllowedOnTrial is the only one set true, and the
        /// other three keep the default false. This object is passed to CanPreformRestrictionCheck
        /// before real-time or web protection is switched on.
        /// </summary>
        public bool AllowedOnFree { get; }
        public bool AllowedOnTrial { get; } = true;
        public bool AllowedOnExpiredTrial { get; }
        public bool AllowedOnExpiredPaid { get; }

        #region Accessibility narrator strings
        /// <summary>
        /// Screen-reader text for a toggle is built from the label's translation, L.SpacedDash, and
        /// the translated On or Off for its current state. These properties are recomputed on every
        /// read, so each backing setter raises its narration property explicitly.
        /// </summary>
        private string ToggleStateNarration(bool state) => state ? L._I("On").Translation : L._I("Off").Translation;

        public string SecurityEnableRealtimeToggleNarration => SecurityEnableRealtimeText.Translation + L.SpacedDash + ToggleStateNarration(IsRealTimeProtectionEnabled);
        public string SecurityEnableWebshieldToggleNarration => SecurityEnableWebshieldText.Translation + L.SpacedDash + ToggleStateNarration(IsWebShieldScanningEnabled);
        public string SecurityEnableCloudScanningToggleNarration => SecurityEnableCloudScanningText.Translation + L.SpacedDash + ToggleStateNarration(IsCloudScanningEnabled);
        public string SystemStartRealtimeToggleNarration => SystemStartRealtimeText.Translation + L.SpacedDash + ToggleStateNarration(AutoEnableRealTimeProtection);
        public string SystemStartWebshieldToggleNarration => SystemStartWebshieldText.Translation + L.SpacedDash + ToggleStateNarration(AutoEnableWebShield);
        public string ShowUiOnStartToggleNarration =>ShowUiOnStartDesc.Translation+ L.SpacedDash + ToggleStateNarration(ShowUiOnStart);
        public string FasterOnDemandScansToggleNarration => FasterOnDemandScansText.Translation + L.SpacedDash + ToggleStateNarration(FasterOnDemandScans);
        public string ScanExternalDrivesToggleNarration => ScanExternalDrivesText.Translation + L.SpacedDash + ToggleStateNarration(EnableScanExternalDrives);
        public string LogFilesAdvancedToggleNarration => LogFilesAdvancedText.Translation + L.SpacedDash + ToggleStateNarration(IsAdvancedLoggingEnabled);

        #endregion

        /// <summary>
        /// Bound to the clear button for the restore folder. The constructor wires it to
        /// ClearRestoreFailoverLocationAction.
        /// </summary>
        public ICommand CmdClearRestoreFailoverLocation { get; }

        #region Security

        public ITranslatable SecurityGroupTitle { get; } = L._I("Security");

        public ITranslatable SecurityEnableRealtimeText { get; } = L._I("Full Protection");

        public ITranslatable SecurityEnableWebshieldText { get; } = L._I("Web Protection");

        public ITranslatable SecurityEnableCloudScanningText { get; } = L._I("Cloud Scanning");

        public ITranslatable SecurityEnableCloudScanningRealtimeText { get; } = L._I("On-access");

        public ITranslatable SecurityEnableCloudScanningWebShieldText { get; } = L._I("Web Protection");

        public ITranslatable SecurityEnableCloudScanningOnDemandText { get; } = L._I("Scans");

        /// <summary>
        /// Set from Refresh with the service's reported state, not by the user directly. Besides
        /// its own change it raises CloudScanningWarningTooltip, whose text depends on this value,
        /// and the toggle's narration.
        /// </summary>
        public bool IsRealTimeProtectionEnabled
        {
            get => _isRealTimeProtectionEnabled;
            set
            {
                if (_isRealTimeProtectionEnabled == value)
                    return;

                _isRealTimeProtectionEnabled = value;

                OnPropertyChanged();
                OnPropertyChanged(nameof(CloudScanningWarningTooltip));
                OnPropertyChanged(nameof(SecurityEnableRealtimeToggleNarration));
            }
        }

        /// <summary>
        /// Cleared while TrySetRealtimeActiveState is running and restored afterwards, so the
        /// toggle stays inactive until the service has answered.
        /// </summary>
        public bool IsRealTimeToggleEnabled
        {
            get => _isRealTimeToggleEnabled;
            set
            {
                if (_isRealTimeToggleEnabled == value)
                    return;

                _isRealTimeToggleEnabled = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Exposes TrySetRealtimeActiveState as the toggle's pre-toggle check. It is called with
        /// the requested state, and its bool result tells whether the service ended up in that
        /// state.
        /// </summary>
        public PreToggledCheckDelegate RealTimePreToggle => TrySetRealtimeActiveState;

        /// <summary>
        /// Text comes from StatusViewModel through the main window's home and flyout view models.
        /// It is not stored here, so the locale handler re-raises it.
        /// </summary>
        public ITranslatable RealTimeWarningTooltip =>
            _mainWindowViewModel.HomeViewModel.StatusFlyoutMenuViewModel.StatusViewModel.GetRealTimePartiallyEnabledTooltip();

        /// <summary>
        /// True only when real-time protection is on and real-time cloud scanning is off; Refresh
        /// sets it.
        /// </summary>
        public bool ShowRealTimeWarningTooltip
        {
            get => _showRealTimeWarningTooltip;
            set
            {
                if (_showRealTimeWarningTooltip == value)
                    return;

                _showRealTimeWarningTooltip = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set from Refresh with the service's web shield state. It raises
        /// CloudScanningWarningTooltip because that text also depends on this value.
        /// </summary>
        public bool IsWebShieldScanningEnabled
        {
            get => _isWebShieldScanningEnabled;
            set
            {
                if (_isWebShieldScanningEnabled == value)
                    return;

                _isWebShieldScanningEnabled = value;

                OnPropertyChanged();
                OnPropertyChanged(nameof(CloudScanningWarningTooltip));
                OnPropertyChanged(nameof(SecurityEnableWebshieldToggleNarration));
            }
        }

        /// <summary>
        /// Cleared while TrySetWebShieldState is running and set back when it finishes.
        /// </summary>
        public bool IsWebShieldScanningToggleEnabled
        {
            get => _isWebShieldScanningToggleEnabled;
            set
            {
                if (_isWebShieldScanningToggleEnabled == value)
                    return;

                _isWebShieldScanningToggleEnabled = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Exposes TrySetWebShieldState as the web protection toggle's pre-toggle check.
        /// </summary>
        public PreToggledCheckDelegate WebShieldScanningPreToggle => TrySetWebShieldState;

        /// <summary>
        /// Text is supplied by StatusViewModel on each read, in the same way as
        /// RealTimeWarningTooltip.
        /// </summary>
        public ITranslatable WebShieldWarningTooltip =>
            _mainWindowViewModel.HomeViewModel.StatusFlyoutMenuViewModel.StatusViewModel.GetWebShieldPartiallyEnabledTooltip();

        /// <summary>
        /// True only when web shield is on and its cloud scanning is off; Refresh sets it.
        /// </summary>
        public bool ShowWebShieldWarningTooltip
        {
            get => _showWebShieldWarningTooltip;
            set
            {
                if (_showWebShieldWarningTooltip == value)
                    return;

                _showWebShieldWarningTooltip = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Refresh computes this as true when any of the three cloud flags is on and the app is not
        /// in repair mode. TrySetCloudScanning reads it as the current state to invert.
        /// </summary>
        public bool IsCloudScanningEnabled
        {
            get => _isCloudScanningEnabled;
            set
            {
                if (_isCloudScanningEnabled == value)
                    return;

                _isCloudScanningEnabled = value;

                OnPropertyChanged();
                OnPropertyChanged(nameof(SecurityEnableCloudScanningToggleNarration));
            }
        }

        /// <summary>
        /// Cleared while TrySetCloudScanning is saving and set back when it finishes.
        /// </summary>
        public bool IsCloudScanningToggleEnabled
        {
            get => _isCloudScanningToggleEnabled;
            set
            {
                if (_isCloudScanningToggleEnabled == value)
                    return;

                _isCloudScanningToggleEnabled = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Exposes TrySetCloudScanning as the cloud toggle's pre-toggle check.
        /// </summary>
        public PreToggledCheckDelegate CloudScanningPreToggle => TrySetCloudScanning;

        /// <summary>
        /// StatusViewModel chooses the text from both the real-time and web shield states, which is
        /// why those two setters raise this property.
        /// </summary>
        public ITranslatable CloudScanningWarningTooltip => _mainWindowViewModel.HomeViewModel.StatusFlyoutMenuViewModel.StatusViewModel.GetCloudScanningPartiallyEnabledTooltip(IsRealTimeProtectionEnabled, IsWebShieldScanningEnabled);

        /// <summary>
        /// Set by Refresh, and true only while cloud scanning counts as enabled and some rule
        /// behind the cloud warning applies.
        /// </summary>
        public bool ShowCloudScanningWarningTooltip
        {
            get => _showCloudScanningWarningTooltip;
            set
            {
                if (_showCloudScanningWarningTooltip == value)
                    return;

                _showCloudScanningWarningTooltip = value;

                OnPropertyChanged();
            }
        }

        #endregion

        #region System start

        public ITranslatable SystemStartGroupTitle { get; } = L._I("System Start");

        public ITranslatable SystemStartRealtimeText { get; } = L._I("Full Protection");

        /// <summary>
        /// Cleared while TryAutoEnableRealTimeProtection is saving and set back afterwards.
        /// </summary>
        public bool IsAutoEnableRealTimeProtectionToggleEnabled
        {
            get => _isAutoEnableRealTimeProtectionToggleEnabled;
            set
            {
                if (_isAutoEnableRealTimeProtectionToggleEnabled == value)
                    return;

                _isAutoEnableRealTimeProtectionToggleEnabled = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Exposes TryAutoEnableRealTimeProtection as the system-start full-protection toggle's
        /// check.
        /// </summary>
        public PreToggledCheckDelegate AutoEnableRealTimeProtectionPreToggle => TryAutoEnableRealTimeProtection;

        /// <summary>
        /// Shown state of the system-start full-protection toggle, written only by Refresh from the
        /// stored preference. The save method does not set it itself.
        /// </summary>
        public bool AutoEnableRealTimeProtection
        {
            get => _autoEnableRealTimeProtection;
            set
            {
                if (_autoEnableRealTimeProtection == value)
                    return;

                _autoEnableRealTimeProtection = value;

                OnPropertyChanged();
                OnPropertyChanged(nameof(SystemStartRealtimeToggleNarration));
            }
        }

        public ITranslatable SystemStartWebshieldText { get; } = L._I("Web Protection");

        /// <summary>
        /// Cleared while TryAutoEnableWebShieldProtection is saving and set back afterwards.
        /// </summary>
        public bool IsAutoEnableWebShieldToggleEnabled
        {
            get => _isAutoEnableWebShieldToggleEnabled;
            set
            {
                if (_isAutoEnableWebShieldToggleEnabled == value)
                    return;

                _isAutoEnableWebShieldToggleEnabled = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Exposes TryAutoEnableWebShieldProtection as the system-start web protection toggle's
        /// check.
        /// </summary>
        public PreToggledCheckDelegate AutoEnableWebShieldPreToggle => TryAutoEnableWebShieldProtection;

        /// <summary>
        /// Written by Refresh from EnableWebShieldAtSystemStart. TryAutoEnableWebShieldProtection
        /// saves the inverse of this value.
        /// </summary>
        public bool AutoEnableWebShield
        {
            get => _autoEnableWebShield;
            set
            {
                if (_autoEnableWebShield == value)
                    return;

                _autoEnableWebShield = value;

                OnPropertyChanged();
                OnPropertyChanged(nameof(SystemStartWebshieldToggleNarration));
            }
        }

        /// <summary>
        /// {x} is filled with Brand.Config's display name through the argument lambda.
        /// </summary>
        public ITranslatable ShowUiOnStartDesc { get; } = L._I("Automatically start {x} when you log in.", () => L.Args(Brand.Config.Instance.BrandDisplayName));

        #endregion

        #region Scans

        public ITranslatable ScansGroupTitle { get; } = L._I("Scans");

        public ITranslatable FasterOnDemandScansText { get; } = L._I("Faster on-demand scans");

        /// <summary>
        /// {0} appears twice and is bound to Environment.NewLine, which puts a blank line between
        /// the two paragraphs.
        /// </summary>
        public ITranslatable FasterOnDemandScansTooltip { get; } = L._I("If Faster Scans are enabled, on-demand scans are performed more efficiently. This allows the scan to more quickly get a full view of the directories it is scanning. This approach is slightly less effective at detecting certain types of hidden threats. Faster Scans are enabled by default.{0}{0}You may disable faster scans to get slightly improved detection during on-demand scans, although this aspect would also affect the duration of your scans.", () => L.Args(Environment.NewLine));

        /// <summary>
        /// Has no backing field. It is true when the stored UIOnStartType is Show and false
        /// otherwise, so any other enum value also reads as false.
        /// </summary>
        public bool ShowUiOnStart
        {
            get => ServiceState.UserPreferences.Advanced.ShowUiOnStart == UIOnStartType.Show;
            set
            {
                if (ShowUiOnStart == value)
                    return;

                // Metric strings are On or Off. The old value is read from the preference before
                // it is overwritten below.
                var action = value ? "On" : "Off";
                var oldValue = ServiceState.UserPreferences.Advanced.ShowUiOnStart == UIOnStartType.Show ? "On" : "Off";

                MetricGeezer.Send(p => p.OnSettingChange(
                    MetricProduct,
                    action: action,
                    setting_name: "ShowUIOnStart",
                    new_value: value ? "On" : "Off",
                    old_value: oldValue));

                // The bool maps back to the enum, with true becoming Show and false becoming Hide.
                ServiceState.UserPreferences.Advanced.ShowUiOnStart = value ? UIOnStartType.Show : UIOnStartType.Hide;
                // The save is started without await, so the local preference is already changed
                // whatever the service replies, and the setter does not see the result.
                SaveAdvancedSettingsAsync();

                OnPropertyChanged();
                OnPropertyChanged(nameof(ShowUiOnStartToggleNarration));
            }
        }

        /// <summary>
        /// Reads and writes FastOnDemandScans directly. The setter follows the same sequence as
        /// ShowUiOnStart: metric, local write, unawaited save, then change notifications.
        /// </summary>
        public bool FasterOnDemandScans
        {
            get => ServiceState.UserPreferences.Advanced.FastOnDemandScans;
            set
            {
                if (FasterOnDemandScans == value)
                    return;

                var action = value ? "On" : "Off";
                var oldValue = ServiceState.UserPreferences.Advanced.FastOnDemandScans ? "On" : "Off";

                MetricGeezer.Send(p => p.OnSettingChange(
                    MetricProduct,
                    action: action,
                    setting_name: "FasterScansOnDemand",
                    new_value: value ? "On" : "Off",
                    old_value: oldValue));

                ServiceState.UserPreferences.Advanced.FastOnDemandScans = value;
                SaveAdvancedSettingsAsync();

                OnPropertyChanged();
                OnPropertyChanged(nameof(FasterOnDemandScansToggleNarration));
            }
        }

        public ITranslatable ScanExternalDrivesText { get; } = L._I("Scan external drives for threats");

        /// <summary>
        /// Reads and writes ScanExternalDrives directly, and raises its narration along with
        /// itself.
        /// </summary>
        public bool EnableScanExternalDrives
        {
            get => ServiceState.UserPreferences.Advanced.ScanExternalDrives;
            set
            {
                if (EnableScanExternalDrives == value)
                    return;

                var action = value ? "On" : "Off";
                var oldValue = ServiceState.UserPreferences.Advanced.ScanExternalDrives ? "On" : "Off";

                MetricGeezer.Send(p => p.OnSettingChange(
                    MetricProduct,
                    action: action,
                    setting_name: "ScanExternalDrives",
                    new_value: value ? "On" : "Off",
                    old_value: oldValue));

                ServiceState.UserPreferences.Advanced.ScanExternalDrives = value;
                SaveAdvancedSettingsAsync();

                OnPropertyChanged();
                OnPropertyChanged(nameof(ScanExternalDrivesToggleNarration));
            }
        }

        public ITranslatable ScanInsideArchiveText { get; } = L._I("Scan inside archives");

        /// <summary>
        /// Narration for the archive checkboxes pairs the archive label with the On-demand or
        /// On-access label.
        /// </summary>
        public string CbNarrationScanInsideArchiveOD => ScanInsideArchiveText.Translation + L.SpacedDash + ScanInsideArchiveOnDemandText.Translation;
        public string CbNarrationScanInsideArchiveRT => ScanInsideArchiveText.Translation + L.SpacedDash + ScanInsideArchiveOnAccessText.Translation;

        public ITranslatable ScanInsideArchiveOnDemandText { get; } = L._I("On-demand");

        public ITranslatable ScanInsideArchiveOnAccessText { get; } = L._I("On-access");

        /// <summary>
        /// Reads and writes ScanArchivesOnDemand directly. No narration property depends on it, so
        /// only its own change is raised.
        /// </summary>
        public bool IncludeArchivesOnDemand
        {
            get => ServiceState.UserPreferences.Advanced.ScanArchivesOnDemand;
            set
            {
                if (IncludeArchivesOnDemand == value)
                    return;

                var action = value ? "On" : "Off";
                var oldValue = ServiceState.UserPreferences.Advanced.ScanArchivesOnDemand ? "On" : "Off";

                MetricGeezer.Send(p => p.OnSettingChange(
                    MetricProduct,
                    action: action,
                    setting_name: "ScanInsideArchives-OnDemand",
                    new_value: value ? "On" : "Off",
                    old_value: oldValue));

                ServiceState.UserPreferences.Advanced.ScanArchivesOnDemand = value;
                SaveAdvancedSettingsAsync();

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Reads and writes ScanArchivesOnAccess directly, with the same sequence as
        /// IncludeArchivesOnDemand.
        /// </summary>
        public bool IncludeArchivesOnAccess
        {
            get => ServiceState.UserPreferences.Advanced.ScanArchivesOnAccess;
            set
            {
                if (IncludeArchivesOnAccess == value)
                    return;

                var action = value ? "On" : "Off";
                var oldValue = ServiceState.UserPreferences.Advanced.ScanArchivesOnAccess ? "On" : "Off";

                MetricGeezer.Send(p => p.OnSettingChange(
                    MetricProduct,
                    action: action,
                    setting_name: "ScanInsideArchives-OnAccess",
                    new_value: value ? "On" : "Off",
                    old_value: oldValue));

                ServiceState.UserPreferences.Advanced.ScanArchivesOnAccess = value;
                SaveAdvancedSettingsAsync();

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Holds one wrapper per AvFileTypesToScan value, built once in the constructor.
        /// </summary>
        public List<AvFileTypesToScanWrapper> AvFileTypesToScanSource { get; }

        public AvFileTypesToScanWrapper SelectedAvFileTypesToScan
        {
            // Resolves the stored enum to its wrapper. Single throws if the stored value has no
            // wrapper or matches more than one.
            get => AvFileTypesToScanSource.Single(p => p.FileTypesToScan == ServiceState.UserPreferences.Advanced.AvFileTypesToScan);
            set
            {
                // Compares the new value with the wrapper currently resolved from the source list,
                // so picking the already-selected item does nothing.
                if (Equals(SelectedAvFileTypesToScan, value))
                    return;

                // For the metric, SmartAccurate is reported by name and every other value,
                // including a null selection, is reported as Default.
                var oldValue = SelectedAvFileTypesToScan.FileTypesToScan == AvFileTypesToScan.SmartAccurate ? "SmartAccurate" : "Default";
                var newValue = value != null && value.FileTypesToScan == AvFileTypesToScan.SmartAccurate ? "SmartAccurate" : "Default";

                MetricGeezer.Send(p => p.OnSettingChange(
                    MetricProduct,
                    action: "changed",
                    setting_name: "AvFileTypesToScan",
                    new_value: newValue,
                    old_value: oldValue));

                // A null selection stores Smart.
                ServiceState.UserPreferences.Advanced.AvFileTypesToScan = value?.FileTypesToScan ?? AvFileTypesToScan.Smart;
                SaveAdvancedSettingsAsync();

                OnPropertyChanged();
            }
        }

        public ITranslatable ScanFileTypesText { get; } = L._I("When scanning for threats");

        #endregion

        #region Virus detection

        public ITranslatable VirusDetectionGroupTitle { get; } = L._I("Virus Detection");

        public ITranslatable VirusDetectionOnDetectionText { get; } = L._I("Action");

        /// <summary>
        /// Holds one wrapper per VirusDetectedAction value, built in the constructor.
        /// </summary>
        public List<VirusDetectedActionWrapper> VirusDetectedActionSource { get; }

        public VirusDetectedActionWrapper SelectedVirusDetectedAction
        {
            // Resolves the stored action to its wrapper, and throws through Single if the stored
            // action has no unique wrapper.
            get => VirusDetectedActionSource.Single(p => p.Action == ServiceState.UserPreferences.Advanced.VirusDetectedAction);
            set
            {
                if (Equals(SelectedVirusDetectedAction, value))
                    return;

                // For the metric, Quarantine is reported by name and every other action is
                // reported as Ask.
                var oldValue = SelectedVirusDetectedAction.Action == VirusDetectedAction.Quarantine ? "Quarantine" : "Ask";
                var newValue = value != null && value.Action == VirusDetectedAction.Quarantine ? "Quarantine" : "Ask";

                MetricGeezer.Send(p => p.OnSettingChange(
                    MetricProduct,
                    action: "changed",
                    setting_name: "VirusDetectedAction",
                    new_value: newValue,
                    old_value: oldValue));

                // A null selection stores Ask.
                ServiceState.UserPreferences.Advanced.VirusDetectedAction = value?.Action ?? VirusDetectedAction.Ask;
                SaveAdvancedSettingsAsync();

                OnPropertyChanged();
            }
        }

        public ITranslatable VirusDetectionFailoverText { get; } = L._I("Quarantine Restore Folder");

        /// <summary>
        /// Narration pairs the section label with the change-folder button text.
        /// </summary>
        public string AbNarrationFailover => VirusDetectionFailoverText.Translation + L.SpacedDash + ChangeVirusFailoverButtonText.Translation;

        public ITranslatable VirusDetectionFailoverDescriptionText { get; } = L._I("If you restore a quarantined item in Quarantine, and its original folder no longer exists, it will be restored to this folder.");

        /// <summary>
        /// Used when no custom folder is stored. It combines the user's desktop path with the
        /// quarantine's restore folder name.
        /// </summary>
        public string DefaultFailoverLocation => Path.Combine(UserEnvironment.UserDesktopPath, Quarantine.DesktopRestoreDirName);

        /// <summary>
        /// A null or empty stored path both count as having no custom location.
        /// </summary>
        public bool HasCustomFailoverLocation => !string.IsNullOrEmpty(VirusVaultRestoreFailoverLocation);

        /// <summary>
        /// For example, an empty stored path gives DefaultFailoverLocation, while a stored path is
        /// returned as it is.
        /// </summary>
        public string CurrentFailoverLocation => HasCustomFailoverLocation ? VirusVaultRestoreFailoverLocation : DefaultFailoverLocation;

        public ITranslatable ChangeVirusFailoverButtonText { get; } = L._I("Change quarantine restore folder");

        public ICommand ChangeVaultFailoverPathCommand { get; }

        /// <summary>
        /// Stored path for restoring quarantined items whose original folder is gone. An empty
        /// string means the default desktop folder is used.
        /// </summary>
        public string VirusVaultRestoreFailoverLocation
        {
            get => ServiceState.UserPreferences.Advanced.VirusVaultFailoverPath;
            set
            {
                // The comparison is ordinal, so a change that only differs in letter case still
                // counts as a change and is saved.
                if (string.Equals(VirusVaultRestoreFailoverLocation, value, StringComparison.Ordinal))
                    return;

                // The metric records only that the path changed. The old and new values are sent
                // as empty strings, so the path itself is not included.
                MetricGeezer.Send(p => p.OnSettingChange(
                    MetricProduct,
                    action: "changed",
                    setting_name: "VirusVaultFailoverPath",
                    new_value: "",
                    old_value: ""));

                ServiceState.UserPreferences.Advanced.VirusVaultFailoverPath = value;
                SaveAdvancedSettingsAsync();

                OnPropertyChanged();
                // CurrentFailoverLocation and HasCustomFailoverLocation are derived from this
                // path, so both are re-raised with it.
                OnPropertyChanged(nameof(CurrentFailoverLocation));
                OnPropertyChanged(nameof(HasCustomFailoverLocation));
            }
        }

        #endregion

        #region Definitions

        public ITranslatable DefinitionsGroupTitle { get; } = L._I("Definitions");

        public ITranslatable DefinitionsVirusText { get; } = L._I("Check for Definition Updates");

        /// <summary>
        /// Built from every DefinitionsUpdatePeriod value except DoNotUpdate.
        /// </summary>
        public List<DefinitionUpdatePeriodWrapper> VirusDefinitionsUpdatePeriodSource { get; }

        public DefinitionUpdatePeriodWrapper SelectedVirusDefinitionsUpdatePeriod
        {
            // If the stored period is DoNotUpdate, which the constructor leaves out of the source,
            // Single throws here.
            get => VirusDefinitionsUpdatePeriodSource.Single(p => p.Frequency == ServiceState.UserPreferences.Advanced.VirusDefinitionsUpdatePeriod);
            set
            {
                if (Equals(SelectedVirusDefinitionsUpdatePeriod, value))
                    return;

                // A null selection falls back to OneHour. The metric reports both periods as their
                // integer enum values.
                var newValue = value?.Frequency ?? DefinitionsUpdatePeriod.OneHour;
                var oldValue = $"{(int)SelectedVirusDefinitionsUpdatePeriod.Frequency}";

                MetricGeezer.Send(p => p.OnSettingChange(
                    MetricProduct,
                    action: "changed",
                    setting_name: "VirusDefinitionsUpdatePeriod",
                    new_value: $"{(int)newValue}",
                    old_value: oldValue));

                ServiceState.UserPreferences.Advanced.VirusDefinitionsUpdatePeriod = newValue;
                SaveAdvancedSettingsAsync();

                OnPropertyChanged();
            }
        }

        #endregion

        #region Log files

        public ITranslatable LogFilesGroupTitle { get; } = L._I("Log Files");

        /// <summary>
        /// Narration pairs the log files label with the create button text.
        /// </summary>
        public string AbNarrationLogFiles => LogFilesGroupTitle.Translation + L.SpacedDash + LogFilesGenerateButtonText.Translation;

        public ITranslatable LogFilesGenerateText { get; } = L._I("Generate log files");

        public ITranslatable LogFilesGenerateButtonText { get; } = L._I("Create Log Files");

        public ICommand GenerateLogFilesCommand { get; }

        /// <summary>
        /// Two arguments are passed for the single {x} placeholder, and both are the brand display
        /// name.
        /// </summary>
        public ITranslatable LogFilesGenerateDescriptionText { get; } = L._I("Generates support files used for examining diagnostic information related to {x} operation.", () => L.Args(Brand.Config.Instance.BrandDisplayName, Brand.Config.Instance.BrandDisplayName));

        public ITranslatable LogFilesAdvancedText { get; } = L._I("Verbose logging");

        public ITranslatable LogFilesAdvancedDescriptionText { get; } = L._I("Use verbose logging when asked for extra information. Do not keep this enabled, as {x} consumes more resources when enabled.", () => L.Args(Brand.Config.Instance.BrandDisplayName));

        /// <summary>
        /// Reads and writes the AdvancedLogging preference, and follows the same metric, write,
        /// save and notify sequence as the other setters.
        /// </summary>
        public bool IsAdvancedLoggingEnabled
        {
            get => ServiceState.UserPreferences.Advanced.AdvancedLogging;
            set
            {
                if (IsAdvancedLoggingEnabled == value)
                    return;

                var action = value ? "On" : "Off";

                MetricGeezer.Send(p => p.OnSettingChange(
                    MetricProduct,
                    action: action,
                    setting_name: "VerboseLogging",
                    new_value: value ? "On" : "Off",
                    old_value: IsAdvancedLoggingEnabled ? "On" : "Off"));

                ServiceState.UserPreferences.Advanced.AdvancedLogging = value;
                SaveAdvancedSettingsAsync();

                OnPropertyChanged();
                OnPropertyChanged(nameof(LogFilesAdvancedToggleNarration));
            }
        }

        /// <summary>
        /// Set true when log generation starts and reset on the UI thread when it ends, whether it
        /// succeeded or failed.
        /// </summary>
        public bool IsGenerateBusy
        {
            get => _isGenerateBusy;
            set
            {
                if (_isGenerateBusy == value)
                    return;

                _isGenerateBusy = value;

                OnPropertyChanged();
            }
        }

        #endregion

        #region Release channels

        public ITranslatable ReleaseChannelsGroupTitle { get; } = L._I("Release channels");

        public ITranslatable ReleaseChannelsDescriptionText { get; } = L._I("Choose which channel to make {x} update from.", () => L.Args(Brand.Config.Instance.BrandDisplayName));

        /// <summary>
        /// Holds one wrapper per ReleaseChannel value, built in the constructor.
        /// </summary>
        public List<ReleaseChannelWrapper> ReleaseChannelSource { get; }

        public ReleaseChannelWrapper SelectedReleaseChannel
        {
            // Resolves the stored channel to its wrapper. Single throws if the stored channel has
            // no unique wrapper.
            get => ReleaseChannelSource.Single(p => p.Channel == ServiceState.UserPreferences.Advanced.ReleaseChannel);
            set
            {
                if (Equals(SelectedReleaseChannel, value))
                    return;

                // A null selection falls back to ReleaseChannel.Stable.
                var newValue = value?.Channel ?? ReleaseChannel.Stable;
                // The metric sends both channels as lower-cased enum names.
                var oldValue = $"{SelectedReleaseChannel.Channel}".ToLowerInvariant();

                MetricGeezer.Send(p => p.OnSettingChange(
                    MetricProduct,
                    action: "changed",
                    setting_name: "ReleaseChannel",
                    new_value: $"{newValue}".ToLowerInvariant(),
                    old_value: oldValue));

                ServiceState.UserPreferences.Advanced.ReleaseChannel = newValue;
                SaveAdvancedSettingsAsync();

                OnPropertyChanged();
            }
        }

        #endregion

        #region Reset default

        public ITranslatable ResetSettingsGroupTitle { get; } = L._I("Reset Settings");

        /// <summary>
        /// Narration pairs the reset label with the restore-defaults button text.
        /// </summary>
        public string AbResetSettings => ResetSettingsGroupTitle.Translation + L.SpacedDash + ResetButtonText.Translation;

        public ITranslatable ResetSettingsDescriptionText { get; } = L._I("Reset {x} Settings to default.", () => L.Args(Brand.Config.Instance.BrandDisplayName));

        public ITranslatable ResetButtonText { get; } = L._I("Restore defaults");

        public ICommand ResetSettingsCommand { get; }

        /// <summary>
        /// Set true inside ResetSettingsAction's IPC callback and cleared when the reset finishes
        /// or when starting it throws.
        /// </summary>
        public bool IsResetBusy
        {
            get => _isResetBusy;
            set
            {
                if (_isResetBusy == value)
                    return;

                _isResetBusy = value;

                OnPropertyChanged();
            }
        }

        #endregion


        public ITranslatable AdvancedTitle { get; } = L._I("Advanced Settings");

        public ITranslatable Balloon { get; } = L._I("Ballon");

        #endregion

        #region Constructors

        /// <summary>
        /// The source lists are built once here from the enum values, so the pickers always list
        /// the same wrapper instances. The selected-item getters rely on those instances to match.
        /// </summary>
        public AdvancedViewModel(MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
            // Each file-type wrapper gets ScanFileTypesText, and each action wrapper below gets
            // VirusDetectionOnDetectionText, as a description.
            AvFileTypesToScanSource = Enum.GetValues<AvFileTypesToScan>()
                .Select(p => new AvFileTypesToScanWrapper(p, ScanFileTypesText))
                .ToList();
            VirusDetectedActionSource = Enum.GetValues<VirusDetectedAction>()
                .Select(p => new VirusDetectedActionWrapper(p, VirusDetectionOnDetectionText))
                .ToList();
            // DoNotUpdate is left out, so the picker cannot choose it. Each item takes
            // DefinitionsVirusText as its narrator description.
            VirusDefinitionsUpdatePeriodSource = Enum.GetValues<DefinitionsUpdatePeriod>()
                .Where(p => p != DefinitionsUpdatePeriod.DoNotUpdate)
                .Select(p => new DefinitionUpdatePeriodWrapper(p)
                {
                    NarratorItemDescription = DefinitionsVirusText
                })
                .ToList();
            ReleaseChannelSource = Enum.GetValues<ReleaseChannel>().Select(p => new ReleaseChannelWrapper(p)).ToList();
            ChangeVaultFailoverPathCommand = new RelayCommand(ChangeFailoverPathAction);
            // GenerateLogFilesAction returns a Task, and the command lambda discards it. Failures
            // are handled inside the method.
            GenerateLogFilesCommand = new RelayCommand(p => { GenerateLogFilesAction(); });
            ResetSettingsCommand = new RelayCommand(ResetSettingsAction);
            CmdClearRestoreFailoverLocation = new RelayCommand(ClearRestoreFailoverLocationAction);

            // On a locale change every translatable label and warning tooltip is re-raised so the
            // bindings fetch new translations.
            L.LocaleChanged += (_, _) =>
            {
                OnPropertyChanged(
                    nameof(AdvancedTitle),
                    nameof(SecurityGroupTitle),
                    nameof(SecurityEnableRealtimeText),
                    nameof(SecurityEnableWebshieldText),
                    nameof(SecurityEnableCloudScanningText),
                    nameof(SecurityEnableCloudScanningRealtimeText),
                    nameof(SecurityEnableCloudScanningWebShieldText),
                    nameof(SecurityEnableCloudScanningOnDemandText),
                    nameof(SystemStartGroupTitle),
                    nameof(SystemStartRealtimeText),
                    nameof(SystemStartWebshieldText),
                    nameof(ShowUiOnStartDesc),
                    nameof(ScansGroupTitle),
                    nameof(FasterOnDemandScansText),
                    nameof(FasterOnDemandScansTooltip),
                    nameof(ScanExternalDrivesText),
                    nameof(ScanInsideArchiveText),
                    nameof(ScanInsideArchiveOnDemandText),
                    nameof(ScanInsideArchiveOnAccessText),
                    nameof(ScanFileTypesText),
                    nameof(VirusDetectionGroupTitle),
                    nameof(VirusDetectionOnDetectionText),
                    nameof(VirusDetectionFailoverText),
                    nameof(VirusDetectionFailoverDescriptionText),
                    nameof(ChangeVirusFailoverButtonText),
                    nameof(DefinitionsGroupTitle),
                    nameof(DefinitionsVirusText),
                    nameof(LogFilesGroupTitle),
                    nameof(LogFilesGenerateText),
                    nameof(LogFilesGenerateButtonText),
                    nameof(LogFilesGenerateDescriptionText),
                    nameof(LogFilesAdvancedText),
                    nameof(LogFilesAdvancedDescriptionText),
                    nameof(ReleaseChannelsGroupTitle),
                    nameof(ReleaseChannelsDescriptionText),
                    nameof(ResetSettingsGroupTitle),
                    nameof(ResetSettingsDescriptionText),
                    nameof(ResetButtonText),
                    nameof(CloudScanningWarningTooltip),
                    nameof(RealTimeWarningTooltip),
                    nameof(WebShieldWarningTooltip),
                    nameof(Balloon));
                // Wrapper items hold their own text, so each one is told to rebuild it for the new
                // locale.
                AvFileTypesToScanSource.ForEach(p => p.InvalidateLocale());
                VirusDetectedActionSource.ForEach(p => p.InvalidateLocale());
                VirusDefinitionsUpdatePeriodSource.ForEach(p => p.InvalidateLocale());
                ReleaseChannelSource.ForEach(p => p.InvalidateLocale());
            };
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Refresh runs before subscribing, so the page shows current state even if no event fires.
        /// Each call must be matched by BeforeUiRemoved, because a second call without it adds the
        /// handlers twice and Refresh then runs twice per event.
        /// </summary>
        public void BeforeUiShown()
        {
            Refresh();
            ServiceState.AntivirusEnableStateInvalidated += ServiceState_AntivirusEnableStateInvalidated;
            ServiceState.UserPreferencesUpdated += ServiceState_UserPreferencesUpdated;
        }

        /// <summary>
        /// Detaches the two handlers added in BeforeUiShown, so ServiceState no longer triggers
        /// Refresh on this object.
        /// </summary>
        public void BeforeUiRemoved()
        {
            ServiceState.AntivirusEnableStateInvalidated -= ServiceState_AntivirusEnableStateInvalidated;
            ServiceState.UserPreferencesUpdated -= ServiceState_UserPreferencesUpdated;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The event's argument is ignored. Refresh re-reads everything from ServiceState.
        /// </summary>
        private void ServiceState_UserPreferencesUpdated(UserPreferences userPreferences)
        {
            Refresh();
        }

        /// <summary>
        /// The passed state is ignored here as well. Refresh reads ServiceState.Antivirus.State
        /// itself.
        /// </summary>
        private void ServiceState_AntivirusEnableStateInvalidated(AntivirusEnableState state)
        {
            Refresh();
        }

        /// <summary>
        /// Setting an empty string clears the custom path. HasCustomFailoverLocation then turns
        /// false, and CurrentFailoverLocation falls back to the desktop default.
        /// </summary>
        private void ClearRestoreFailoverLocationAction(object obj)
        {
            VirusVaultRestoreFailoverLocation = string.Empty;
        }

        /// <summary>
        /// Opens a folder picker starting at the desktop and stores the chosen folder as the
        /// restore location.
        /// </summary>
        public void ChangeFailoverPathAction(object parameter = null)
        {
            var folder = new OpenFolderDialog
            {
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop)
            };
            // ShowDialog returns a nullable bool, and only true counts as a choice, so cancelling
            // leaves the stored path unchanged.
            if (folder.ShowDialog()== true)
                VirusVaultRestoreFailoverLocation = folder.FolderName;
        }

        /// <summary>
        /// Restores default settings. It asks the antivirus service to turn real-time and web
        /// protection on, then saves a copy of the preferences with every advanced setting at its
        /// default.
        /// </summary>
        public void ResetSettingsAction(object parameter = null)
        {
            try
            {
                // The reset metric is sent before any service call, so it is recorded even if the
                // reset later fails.
                MetricGeezer.Send(p => p.OnBehaviourSupport(
                    type: "SettingsReset",
                    action: "Settings reset"));

                // The call's result is not awaited here, so this try/catch covers only what is
                // thrown before InvokeAsync returns. Failures inside the callback are handled by
                // the inner blocks or not at all.
                IpcClients.InvokeAsync<Antivirus.AntivirusClient>(async antivirusClient =>
                {
                    // Busy is set inside the callback, so it only turns on once the IPC client has
                    // been obtained.
                    IsResetBusy = true;
                    try
                    {
                        // The user will expect RealTime to turn on since that's the default state.
                        antivirusClient.SetRealTimeScanModeAsync(new RealTimeScanModeRequest() { IsActive = true });
                    }
                    catch (Exception exception)
                    {
                        Log.Exception(LogCat, exception, "antivirusClient.SetRealTimeScanMode");
                    }
                    try
                    {
                        // The user will expect WebShield to turn on since that's the default state.
                        antivirusClient.SetWebShieldModeAsync(new WebShieldModeRequest() { IsActive = true });
                    }
                    catch (Exception exception)
                    {
                        Log.Exception(LogCat, exception, "antivirusClient.SetWebShieldMode");
                    }
                    // The reset works on a clone, so the live preferences stay unchanged unless
                    // the save below succeeds.
                    var defaultedPreferences = ServiceState.UserPreferences.Advanced.Clone();
                    defaultedPreferences.EnableCloudScanningRealtime = true;
                    defaultedPreferences.EnableCloudScanningWebShield = true;
                    defaultedPreferences.EnableCloudScanningOnDemand = true;
                    defaultedPreferences.EnableRealTimeAtSystemStart = true;
                    defaultedPreferences.EnableWebShieldAtSystemStart = true;
                    // Faster scans take the default defined on AdvancedPreferences rather than a
                    // literal.
                    defaultedPreferences.FastOnDemandScans = AdvancedPreferences.FasterOnDemandScansByDefault;
                    defaultedPreferences.ScanExternalDrives = true;
                    defaultedPreferences.ScanArchivesOnAccess = false;
                    defaultedPreferences.ScanArchivesOnDemand = true;
                    defaultedPreferences.AdvancedLogging = false;
                    defaultedPreferences.AvFileTypesToScan = AvFileTypesToScan.Smart;
                    defaultedPreferences.VirusDetectedAction = VirusDetectedAction.Ask;
                    defaultedPreferences.VirusDefinitionsUpdatePeriod = DefinitionsUpdatePeriod.OneHour;
                    defaultedPreferences.ReleaseChannel = ReleaseChannel.Stable;
                    // The UI-on-start default depends on the account: paid accounts get Hide, and
                    // all others get Show.
                    defaultedPreferences.ShowUiOnStart = ServiceState.Account.IsPaid
                        ? UIOnStartType.Hide
                        : UIOnStartType.Show;

                    // The defaults replace the live preferences and are refreshed into the page
                    // only after the service confirms the save. On failure the page keeps its old
                    // values.
                    if (await SaveAdvancedSettingsAsync(defaultedPreferences))
                    {
                        ServiceState.UserPreferences.Advanced = defaultedPreferences;
                        Refresh();
                    }

                    // This line is reached whether or not the save succeeded, so the busy flag
                    // clears in both cases.
                    IsResetBusy = false;
                });
            }
            catch (Exception exception)
            {
                IsResetBusy = false;
                Log.Exception(LogCat, exception, "");
            }
        }

        /// <summary>
        /// Generates support logs through TroubleShootingDataHelper, passing the main window's
        /// notifications and a source label. It keeps IsGenerateBusy set while that runs.
        /// </summary>
        public async Task GenerateLogFilesAction(object parameter = null)
        {
            try
            {
                IsGenerateBusy = true;
                await TroubleShootingDataHelper.GenerateLogFilesAsync(_mainWindowViewModel.Notifications,"from advanced");
            }
            catch (Exception exception)
            {
                Log.Exception(LogCat, exception, "");
            }
            finally
            {
                // The busy flag is cleared through the dispatcher, so its change is raised on the
                // UI thread whichever thread the await resumed on.
                Application.Current.Dispatcher.SafeInvoke(() => { IsGenerateBusy = false; });
            }
        }

        /// <summary>
        /// Pulls the service state and stored preferences into the bound properties. It is the
        /// single place that sets the protection, cloud and warning values.
        /// </summary>
        private void Refresh()
        {
            // The antivirus state is read once on the calling thread, and that snapshot is used
            // inside the UI-thread callback.
            var avState = ServiceState.Antivirus.State;

            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                IsRealTimeProtectionEnabled = avState.IsRealtimeEnabled;
                IsWebShieldScanningEnabled = avState.IsWebshieldEnabled;
                // Cloud scanning counts as on if any of its three modes is on, but repair mode
                // forces it off.
                IsCloudScanningEnabled = (avState.IsCloudScanningRealtimeEnabled ||
                                          avState.IsCloudScanningWebShieldEnabled ||
                                          avState.IsCloudScanningOnDemandEnabled) &&
                                         !_mainWindowViewModel.IsInRepairMode;
                // For example, with real-time on and real-time cloud off, rtcCloudOff is true and
                // the real-time warning shows. With real-time off, rtcCloudOff is false whatever
                // the cloud flag is.
                var rtcCloudOff = avState.IsRealtimeEnabled && !avState.IsCloudScanningRealtimeEnabled;
                var wsCloudOff = avState.IsWebshieldEnabled && !avState.IsCloudScanningWebShieldEnabled;
                // This reads the properties just set above, so they must be assigned first. It is
                // true when either protection is off.
                var cloudRuleOverridden = !IsRealTimeProtectionEnabled ||
                                          !IsWebShieldScanningEnabled;
                ShowRealTimeWarningTooltip = rtcCloudOff;
                ShowWebShieldWarningTooltip = wsCloudOff;
                // For example, if real-time is off, web shield is on with its cloud flag on, and
                // on-demand cloud is on, then cloud counts as enabled and cloudRuleOverridden is
                // true, so the cloud warning shows. If cloud is disabled, the warning never shows.
                ShowCloudScanningWarningTooltip =
                    (rtcCloudOff || wsCloudOff || cloudRuleOverridden) && IsCloudScanningEnabled;
                // These setters raise their own notifications only when the value actually
                // changes.
                AutoEnableRealTimeProtection = ServiceState.UserPreferences.Advanced.EnableRealTimeAtSystemStart;
                AutoEnableWebShield = ServiceState.UserPreferences.Advanced.EnableWebShieldAtSystemStart;

                // Most settings properties read straight from ServiceState.UserPreferences and are
                // never assigned here, so their changes are raised explicitly to pick up new
                // stored values.
                OnPropertyChanged(
                    nameof(SecurityEnableCloudScanningToggleNarration),
                    nameof(ShowCloudScanningWarningTooltip),
                    nameof(ShowRealTimeWarningTooltip),
                    nameof(ShowWebShieldWarningTooltip),
                    nameof(SystemStartRealtimeToggleNarration),
                    nameof(SystemStartWebshieldToggleNarration),
                    nameof(ScanExternalDrivesToggleNarration),
                    nameof(IncludeArchivesOnDemand),
                    nameof(IncludeArchivesOnAccess),
                    nameof(SelectedAvFileTypesToScan),
                    nameof(SelectedVirusDetectedAction),
                    nameof(HasCustomFailoverLocation),
                    nameof(SelectedVirusDefinitionsUpdatePeriod),
                    nameof(LogFilesAdvancedToggleNarration),
                    nameof(SelectedReleaseChannel),
                    nameof(ShowUiOnStartToggleNarration),
                    nameof(ShowUiOnStart),
                    nameof(FasterOnDemandScans),
                    nameof(FasterOnDemandScansToggleNarration),
                    nameof(EnableScanExternalDrives),
                    nameof(IsAdvancedLoggingEnabled),
                    nameof(VirusVaultRestoreFailoverLocation),
                    nameof(CurrentFailoverLocation));
            });
        }

        /// <summary>
        /// Sends the advanced preferences to the app service and returns its Success flag. The flag
        /// is false if the call throws.
        /// </summary>
        private async Task<bool> SaveAdvancedSettingsAsync(AdvancedPreferences preferences = null)
        {
            // Stays false if the IPC call throws, so callers treat an exception and a refused save
            // alike.
            var success = false;
            try
            {
                success = (await IpcClients.InvokeAsync<SSApp.SSAppClient, SaveAdvancedSettingsRespone>(
                    async ssAppClient =>
                    {
                        // With no argument it sends the live preferences as they are when the
                        // callback runs. The Try methods instead pass a modified clone.
                        var pref = preferences ?? ServiceState.UserPreferences.Advanced;
                        var request = new SaveAdvancedSettingsRequest()
                        {
                            Preferences = pref
                        };

                        return await ssAppClient.SaveAdvancedSettingsAsync(request);
                    })).Success;
            }
            catch (Exception exception)
            {
                // Exceptions are logged and swallowed, so callers only ever see a bool.
                Log.Exception(LogCat, exception, "");
            }

            return success;
        }

        /// <summary>
        /// Asks the antivirus service to switch real-time scanning on or off. It returns true only
        /// when the service reports the requested state.
        /// </summary>
        public async Task<bool> TrySetRealtimeActiveState(bool newToggledState)
        {
            // The toggle is disabled before any check, so every exit path below must enable it
            // again.
            Application.Current.Dispatcher.SafeInvoke(() => IsRealTimeToggleEnabled = false);

            // The restriction check applies only when turning protection on.
            if (newToggledState && !UserEnvironment.CanPreformRestrictionCheck(this))
            {
                // This early return sits outside the try, so the finally block does not run, and
                // the toggle is re-enabled here instead.
                Application.Current.Dispatcher.SafeInvoke(() => IsRealTimeToggleEnabled = true);
                return false;
            }

            try
            {
                // Occurs when the user blocks the UAC prompt. Revert the UI.
                if (!newToggledState && !UserEnvironment.PerformAdminCheck("TrySetRealtimeActiveState"))
                {
                    Log.Info(LogCat,
                        $"{nameof(AdvancedViewModel)} User is not admin. Refusing to {nameof(TrySetRealtimeActiveState)}");
                    // Returning from inside the try still runs the finally block, which re-enables
                    // the toggle.
                    return false;
                }

                // This flag is set before the request, so it is set even if the call later fails.
                _mainWindowViewModel.Notifications.ShowRealtimeNotificationOnce = true;

                // The request carries a five-minute deadline measured from now in UTC.
                var setRealtimeScanMode = await IpcClients.InvokeAsync<Antivirus.AntivirusClient, RealTimeScanModeResponse>(
                    async antivirusClient => await antivirusClient.SetRealTimeScanModeAsync(
                        new RealTimeScanModeRequest()
                                                        {
                                                            IsActive = newToggledState
                                                        },
                        new CallOptions(deadline: DateTime.UtcNow.AddMinutes(5))));


                var action = newToggledState ? "On" : "Off";
                // Success means the state the service reports matches the requested one. The same
                // comparison is returned below.
                var props = new Dictionary<string, object>()
                {
                    { "Success", setRealtimeScanMode.IsActive == newToggledState },
                };

                // The old value is taken as the opposite of the new one rather than read from the
                // current state.
                MetricGeezer.Send(p => p.OnSettingChange(
                    MetricProduct,
                    action:  action,
                    setting_name: "RealTimeProtection",
                    new_value:  newToggledState ? "On" : "Off",
                    old_value:  !newToggledState ? "On" : "Off",
                    additionalProperties:   props));

                return setRealtimeScanMode.IsActive == newToggledState;
            }
            catch (Exception exception)
            {
                // Exceptions, including an expired deadline, are logged and fall through to return
                // false.
                Log.Exception(LogCat, exception, "SetRealtimeActiveState");
            }
            finally
            {
                Application.Current.Dispatcher.SafeInvoke(() => IsRealTimeToggleEnabled = true);
            }

            return false;
        }

        /// <summary>
        /// Saves the inverse of the shown AutoEnableWebShield value as
        /// EnableWebShieldAtSystemStart. There is no restriction check, and an admin check runs
        /// only when turning the setting off.
        /// </summary>
        private async Task<bool> TryAutoEnableWebShieldProtection(bool newToggledState)
        {
            Application.Current.Dispatcher.SafeInvoke(() => IsAutoEnableWebShieldToggleEnabled = false);

            try
            {
                // Occurs when the user blocks the UAC prompt. Revert the UI.
                if (!newToggledState && !UserEnvironment.PerformAdminCheck("TryAutoEnableWebShieldProtection"))
                {
                    Log.Info(LogCat,
                        $"{nameof(AdvancedViewModel)} User is not admin. Refusing to {nameof(TryAutoEnableWebShieldProtection)}");
                    return false;
                }

                // The change is made on a clone, so the live preferences change only after the
                // service accepts it.
                var preferences = ServiceState.UserPreferences.Advanced.Clone();
                // The new value comes from inverting the current AutoEnableWebShield, not from
                // newToggledState.
                preferences.EnableWebShieldAtSystemStart = !AutoEnableWebShield;
                var saveSuccessful = await SaveAdvancedSettingsAsync(preferences);

                if (saveSuccessful)
                {
                    // Only this one flag is copied into the live preferences. AutoEnableWebShield
                    // itself is updated by the next Refresh.
                    ServiceState.UserPreferences.Advanced.EnableWebShieldAtSystemStart = !AutoEnableWebShield;
                }

                var action = newToggledState ? "On" : "Off";
                var props = new Dictionary<string, object>()
                {
                    { "Success", saveSuccessful },
                };

                MetricGeezer.Send(p => p.OnSettingChange(
                    MetricProduct,
                    action:  action,
                    setting_name: "WebProtectionAtSystemStart",
                    new_value:  newToggledState ? "On" : "Off",
                    old_value:  !newToggledState ? "On" : "Off",
                    additionalProperties:   props));

                // The save result goes back to the toggle. The metric above records the same value
                // as Success.
                return saveSuccessful;
            }
            catch (Exception exception)
            {
                Log.Exception(LogCat, exception, "TryAutoEnableWebShieldProtection");
            }
            finally
            {
                Application.Current.Dispatcher.SafeInvoke(() => IsAutoEnableWebShieldToggleEnabled = true);
            }

            return false;
        }

        /// <summary>
        /// Mirrors TryAutoEnableWebShieldProtection for EnableRealTimeAtSystemStart. It inverts the
        /// shown AutoEnableRealTimeProtection value, saves a clone, and copies the flag into the
        /// live preferences on success.
        /// </summary>
        private async Task<bool> TryAutoEnableRealTimeProtection(bool newToggledState)
        {
            Application.Current.Dispatcher.SafeInvoke(() => IsAutoEnableRealTimeProtectionToggleEnabled = false);

            try
            {
                // Occurs when the user blocks the UAC prompt. Revert the UI.
                if (!newToggledState && !UserEnvironment.PerformAdminCheck("TryAutoEnableRealTimeProtection"))
                {
                    Log.Info(LogCat,
                        $"{nameof(AdvancedViewModel)} User is not admin. Refusing to {nameof(TryAutoEnableRealTimeProtection)}");
                    return false;
                }

                var preferences = ServiceState.UserPreferences.Advanced.Clone();
                preferences.EnableRealTimeAtSystemStart = !AutoEnableRealTimeProtection;
                var saveSuccessful = await SaveAdvancedSettingsAsync(preferences);

                if (saveSuccessful)
                {
                    // Only the flag is updated here. AutoEnableRealTimeProtection changes on the
                    // next Refresh.
                    ServiceState.UserPreferences.Advanced.EnableRealTimeAtSystemStart = !AutoEnableRealTimeProtection;
                }

                var action = newToggledState ? "On" : "Off";
                var props = new Dictionary<string, object>()
                {
                    { "Success", saveSuccessful },
                };

                MetricGeezer.Send(p => p.OnSettingChange(
                    MetricProduct,
                    action: action,
                    setting_name: "FullProtectionAtSystemStart",
                    new_value: newToggledState ? "On" : "Off",
                    old_value: !newToggledState ? "On" : "Off",
                    additionalProperties:  props));

                return saveSuccessful;
            }
            catch (Exception exception)
            {
                Log.Exception(LogCat, exception, "TryAutoEnableRealTimeProtection");
            }
            finally
            {
                Application.Current.Dispatcher.SafeInvoke(() => IsAutoEnableRealTimeProtectionToggleEnabled = true);
            }

            return false;
        }

        /// <summary>
        /// Asks the antivirus service to switch web shield on or off, with the same disable, check,
        /// call and restore sequence as TrySetRealtimeActiveState.
        /// </summary>
        public async Task<bool> TrySetWebShieldState(bool newToggledState)
        {
            Application.Current.Dispatcher.SafeInvoke(() => IsWebShieldScanningToggleEnabled = false);

            // The restriction check applies only when turning web protection on. This return is
            // outside the try, so the toggle is re-enabled here.
            if (newToggledState && !UserEnvironment.CanPreformRestrictionCheck(this))
            {
                Application.Current.Dispatcher.SafeInvoke(() => IsWebShieldScanningToggleEnabled = true);
                return false;
            }

            try
            {
                // Occurs when the user blocks the UAC prompt. Revert the UI.
                if (!newToggledState && !UserEnvironment.PerformAdminCheck("TrySetWebShieldState"))
                {
                    Log.Info(LogCat,
                        $"{nameof(AdvancedViewModel)} User is not admin. Refusing to {nameof(TrySetWebShieldState)}");
                    return false;
                }

                // This flag is set before the web shield request, matching the real-time path.
                _mainWindowViewModel.Notifications.ShowUrlScanningNotificationOnce = true;

                // The request carries a five-minute deadline. Success means the response's
                // IsActive equals the requested state.
                var setRealtimeScanMode = await IpcClients.InvokeAsync<Antivirus.AntivirusClient, WebShieldModeResponse>(
                    async antivirusClient => await antivirusClient.SetWebShieldModeAsync(
                        new WebShieldModeRequest()
                                                      {
                                                          IsActive = newToggledState
                                                      },
                        new CallOptions(deadline: DateTime.UtcNow.AddMinutes(5))));

                var action = newToggledState ? "On" : "Off";
                var props = new Dictionary<string, object>()
                {
                    { "Success", setRealtimeScanMode.IsActive == newToggledState },
                };

                MetricGeezer.Send(p => p.OnSettingChange(
                    MetricProduct,
                    action: action,
                    setting_name: "WebProtection",
                    new_value: newToggledState ? "On" : "Off",
                    old_value: !newToggledState ? "On" : "Off",
                    additionalProperties: props));

                return setRealtimeScanMode.IsActive == newToggledState;
            }
            catch (Exception exception)
            {
                Log.Exception(LogCat, exception, "SetWebShieldState");
            }
            finally
            {
                Application.Current.Dispatcher.SafeInvoke(() => IsWebShieldScanningToggleEnabled = true);
            }

            return false;
        }

        /// <summary>
        /// Switches cloud scanning for all three modes together by saving a modified clone of the
        /// preferences. It returns whether the app service accepted the save.
        /// </summary>
        public async Task<bool> TrySetCloudScanning(bool newToggledState)
        {
            // Unlike the real-time and web toggles there is no restriction check. Only an admin
            // check runs, and only when turning cloud scanning off.
            Application.Current.Dispatcher.SafeInvoke(() => IsCloudScanningToggleEnabled = false);

            try
            {
                // Occurs when the user blocks the UAC prompt. Revert the UI.
                if (!newToggledState && !UserEnvironment.PerformAdminCheck("TrySetCloudScanning"))
                {
                    Log.Info(LogCat,
                        $"{nameof(AdvancedViewModel)} User is not admin. Refusing to {nameof(TrySetCloudScanning)}");
                    return false;
                }

                // The new flags are the inverse of the current IsCloudScanningEnabled, not taken
                // from newToggledState.
                var preferences = ServiceState.UserPreferences.Advanced.Clone();
                // Turning cloud on sets the real-time and web modes only if the account allows
                // those protections. For example, if CanEnableRealtime is true and
                // CanEnableWebShield is false, the saved flags are true, false and true. Turning
                // cloud off clears all three.
                preferences.EnableCloudScanningRealtime = !IsCloudScanningEnabled && ServiceState.Account.CanEnableRealtime;
                preferences.EnableCloudScanningWebShield = !IsCloudScanningEnabled && ServiceState.Account.CanEnableWebShield;
                preferences.EnableCloudScanningOnDemand = !IsCloudScanningEnabled;

                var saveSuccessful = await SaveAdvancedSettingsAsync(preferences);

                if (saveSuccessful)
                {
                    // The saved cloud flags are copied into the local preferences after a
                    // successful save.
                    ServiceState.UserPreferences.Advanced.EnableCloudScanningRealtime = preferences.EnableCloudScanningRealtime;
                    ServiceState.UserPreferences.Advanced.EnableCloudScanningWebShield = preferences.EnableCloudScanningWebShield;
                    ServiceState.UserPreferences.Advanced.EnableCloudScanningOnDemand = preferences.EnableCloudScanningOnDemand;
                }

                // The metric's old value is again taken as the opposite of the requested state.
                var action = newToggledState ? "On" : "Off";
                var props = new Dictionary<string, object>()
                {
                    { "Success", saveSuccessful },
                };

                MetricGeezer.Send(p => p.OnSettingChange(
                    MetricProduct,
                    action: action,
                    setting_name: "CloudScanning",
                    new_value: newToggledState ? "On" : "Off",
                    old_value: !newToggledState ? "On" : "Off",
                    additionalProperties:   props));

                // IsCloudScanningEnabled is not set here. It changes only when the next Refresh
                // reads the service's state.
                return saveSuccessful;
            }
            catch (Exception exception)
            {
                Log.Exception(LogCat, exception, "TrySetCloudScanning");
            }
            finally
            {
                Application.Current.Dispatcher.SafeInvoke(() => IsCloudScanningToggleEnabled = true);
            }

            return false;
        }

        #endregion
    }
}
