/*
 * Drives the home status tile: it turns the antivirus service's shared state, the account and
 * suite install state into the tile's protection summary, its three toggle rows, and a banner that
 * suggests one next step. Every summary property is computed on read from the same three
 * StatusProtectionItem entries. RecalculateState first updates those entries and then raises
 * change notifications so bindings re-read the computed values. Service and suite events only
 * trigger recalculation between BeforeUiShown and BeforeUiRemoved. Scheduled-scan, window and
 * locale handlers are attached once in the constructor and are not detached here. Enable actions
 * send a protection request over IPC, copy the reply back into the shared antivirus state and then
 * recalculate.
 */
using GUI.Controls;
using GUI.Model;
using GUI.Shapes;
using GUI.Util;
using GUI.ViewModel.Navigation;
using GUI.Windows;
using Ipc.Protos.Antivirus;
using Ipc.Protos.SSApp;
using metric_geezer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Antivirus = Ipc.Protos.Antivirus.Antivirus;
using AppMetricSdk.Model;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Home
{
    public class StatusViewModel : ParentViewModel, IStatusViewModel, IAvEngineDependantViewModel, IRestrictedViewModel
    {
        /// <summary>
        /// Backs AnimateCorner, which UpdateAnimation sets only through the dispatcher.
        /// </summary>
        private bool _animateCorner;
        /// <summary>
        /// Backs IsEnableButtonEnabled; it stays false after construction until the first
        /// RecalculateState that sees initialised antivirus state, or until an enable attempt
        /// finishes.
        /// </summary>
        private bool _isEnableButtonEnabled;
        private readonly StatusFlyoutMenuViewModel _flyoutMenuViewModel;
        private readonly MainWindowViewModel _mainWindowViewModel;

        /// <summary>
        /// The three rows are held as separate fields as well as in ProtectionItems, because
        /// ProtectionState checks realtime and Web Shield by name to decide which of them takes
        /// precedence.
        /// </summary>
        private readonly StatusProtectionItem _realtimeEntry;
        private readonly StatusProtectionItem _webShieldEntry;
        private readonly StatusProtectionItem _cloudScanningEntry;

        /// <summary>
        /// Only the trial flag is initialised; the free, expired-trial and expired-paid flags keep
        /// the default false.
        /// </summary>
        public bool AllowedOnFree { get; }
        public bool AllowedOnExpiredTrial { get; }
        public bool AllowedOnExpiredPaid { get; }
        public bool AllowedOnTrial { get; } = true;
        public bool AnimateCorner
        {
            get => _animateCorner;
            set
            {
                // The equality guard stops repeated UpdateAnimation calls from raising change
                // notifications that would restart a bound animation.
                if (_animateCorner == value)
                {
                    return;
                }
                _animateCorner = value;
                OnPropertyChanged(nameof(AnimateCorner));
            }
        }

        /// <summary>
        /// The button is hidden only when everything is enabled and the account is paid. A free
        /// account with all protections on still sees it.
        /// </summary>
        public bool ShowEnableButton => ProtectionState != ProtectionState.EverythingEnabled || !ServiceState.Account.IsPaid;

        public bool IsEnableButtonEnabled
        {
            get => _isEnableButtonEnabled;
            set
            {
                if (_isEnableButtonEnabled == value)
                {
                    return;
                }

                // Set false around each enable attempt so it cannot be clicked twice, and set true
                // again when the attempt completes.
                _isEnableButtonEnabled = value;
                OnPropertyChanged(nameof(IsEnableButtonEnabled));
            }
        }

        /// <summary>
        /// Arrows are shown only while at least one row is still in the Unknown state.
        /// </summary>
        public bool ShowArrows => ProtectionState == ProtectionState.Unknown;

        /// <summary>
        /// Checks run in a fixed order and the first match wins: any Unknown row, then realtime
        /// disabled or expired, then Web Shield disabled or expired, then any partially enabled row
        /// or cloud scanning disabled. For example, if realtime and Web Shield are both Disabled
        /// the result is RealtimeDisabled, and if both are Enabled but cloud scanning is Disabled
        /// it is CloudScanningDisabled.
        /// </summary>
        public ProtectionState ProtectionState
        {
            get
            {
                if (ProtectionItems.Any(p => p.EnableState == StatusProtectionItemState.Unknown))
                {
                    return ProtectionState.Unknown;
                }
                else if (_realtimeEntry.EnableState == StatusProtectionItemState.Disabled || _realtimeEntry.EnableState == StatusProtectionItemState.Expired)
                {
                    return ProtectionState.RealtimeDisabled;
                }
                else if (_webShieldEntry.EnableState == StatusProtectionItemState.Disabled || _webShieldEntry.EnableState == StatusProtectionItemState.Expired)
                {
                    return ProtectionState.WebShieldDisabled;
                }
                else if (ProtectionItems.Any(p => p.EnableState == StatusProtectionItemState.PartiallyEnabled) || _cloudScanningEntry.EnableState == StatusProtectionItemState.Disabled)
                {
                    // A partially enabled realtime or Web Shield row is also reported as
                    // CloudScanningDisabled, because rows in that state still have their main
                    // protection on.
                    return ProtectionState.CloudScanningDisabled;
                }
                else
                {
                    return ProtectionState.EverythingEnabled;
                }
            }
        }

        /// <summary>
        /// Maps the state to a colour. Unknown gives grey, then an expired account gives red
        /// whatever the rows show, everything enabled gives green, and any other state gives
        /// orange.
        /// </summary>
        public PulseButtonColour StatusColour
        {
            get
            {
                if (ProtectionState == ProtectionState.Unknown)
                {
                    return PulseButtonColour.Grey;
                }
                // Expiry is checked after Unknown, so an expired account still shows grey until
                // its state has been fetched.
                if (ServiceState.Account.IsExpired)
                {
                    return PulseButtonColour.Red;
                }

                return ProtectionState == ProtectionState.EverythingEnabled ? PulseButtonColour.Green : PulseButtonColour.Orange;
            }
        }

        /// <summary>
        /// Follows the same branch order as StatusColour: Neutral, NotProtected, Protected or
        /// AtRisk.
        /// </summary>
        public string Icon
        {
            get
            {
                if (ProtectionState == ProtectionState.Unknown)
                {
                    return "Home/Neutral.png";
                }
                if (ServiceState.Account.IsExpired)
                {
                    return "Home/NotProtected.png";
                }

                return ProtectionState == ProtectionState.EverythingEnabled ? "Home/Protected.png" : "Home/AtRisk.png";
            }
        }

        /// <summary>
        /// Unknown and EverythingEnabled both return the same protected text. Expiry is checked
        /// before the specific disabled states, so an expired account always gets the "is Off"
        /// title.
        /// </summary>
        public ITranslatable Title
        {
            get
            {
                if (ProtectionState == ProtectionState.Unknown)
                {
                    return L._I("You're Protectedyy", () => L.Args(Brand.Config.Instance.BrandDisplayName));
                }
                if (ServiceState.Account.IsExpired)
                {
                    return L._I("{0} is Offyy", () => L.Args(Brand.Config.Instance.BrandDisplayName, SwishTextShape.DefaultSwitchCharacter));
                }

                if (ProtectionState == ProtectionState.RealtimeDisabled)
                {
                    return L._I(LText.Status.RealTimeProtectionDisabled, () => L.Args(Brand.Config.Instance.BrandDisplayName, SwishTextShape.DefaultSwitchCharacter));
                }

                if (ProtectionState == ProtectionState.WebShieldDisabled)
                {
                    return L._I("Hugely reduced protection fromyy {0}", () => L.Args(SwishTextShape.DefaultSwitchCharacter));
                }

                if (ProtectionState == ProtectionState.CloudScanningDisabled)
                {
                    return L._I("Webshield and Real-time is turned off.", () => L.Args(SwishTextShape.DefaultSwitchCharacter));
                }

                return L._I("You're Protectedyy", () => L.Args(Brand.Config.Instance.BrandDisplayName));
            }
        }

        /// <summary>
        /// The larger 45 size applies only to the EverythingEnabled title; all other states use 35.
        /// </summary>
        public double TitleFontSize => ProtectionState == ProtectionState.EverythingEnabled ? 45 : 35;

        /// <summary>
        /// An expired account and a disabled realtime row share the same prompt. The Web Shield and
        /// cloud messages are reached only when neither of those applies.
        /// </summary>
        public ITranslatable Message
        {
            get
            {
                if (ProtectionState == ProtectionState.Unknown)
                {
                    return L._I("Fetching status…yy");
                }
                if (ServiceState.Account.IsExpired || ProtectionState == ProtectionState.RealtimeDisabled)
                {
                    return L._I("Protect yourself from viruses and more.yy");
                }

                if (ProtectionState == ProtectionState.WebShieldDisabled)
                {
                    return L._I("Web Shield browser extension is turned off.yy");
                }

                if (ProtectionState == ProtectionState.CloudScanningDisabled)
                {
                    return L._I("Cloud-powered detection is partially turned off.yy");
                }

                return L._I("You're running on our maximum security settingsyy");
            }
        }

        /// <summary>
        /// Doubles as a settings entry when everything is on; the command still goes through
        /// EnableProtectionCommand and does not branch on this text.
        /// </summary>
        public ITranslatable EnableButtonText => ProtectionState == ProtectionState.EverythingEnabled ? L._I("Settingsyy") : L._I("Turn On Maximum Protectionyy");

        public ICommand EnableButtonCommand { get; }
        public ICommand ProtectionItemRowClickedCommand { get; }
        /// <summary>
        /// Fixed at construction to the realtime, Web Shield and cloud entries. ProtectionState and
        /// the locale handler iterate over it.
        /// </summary>
        public List<StatusProtectionItem> ProtectionItems { get; }

        #region Banner
        /// <summary>
        /// Keyed only on BannerType. The default case covers AntivirusScan.
        /// </summary>
        public string BannerIcon
        {
            get
            {
                switch (BannerType)
                {
                    case BannerState.CompleteSetup:
                        return "Banner/CompleteYourSecuritySetup.png";
                    case BannerState.AdBlockBrowserExtension:
                        return "UI/Banner/AdBlockBrowser.png";
                    case BannerState.AntivirusMobile:
                        return "Banner/SecureMobilePhoneAlways.png";
                    case BannerState.BreachScan:
                        return "Banner/DangerEmailsFound1.png";
                    case BannerState.CleanupScan:
                        return "Banner/RunCleanupScanOnYourSystemLaunch.png";
                    default:
                        return "Banner/AntivirusFsScanning.png";
                }
            }
        }

        /// <summary>
        /// Several titles take brand arguments; the CompleteSetup and BreachScan titles are built
        /// without arguments.
        /// </summary>
        public ITranslatable BannerTitle
        {
            get
            {
                switch (BannerType)
                {
                    case BannerState.CompleteSetup:
                        return L._I("Finish Setting Up {0}yy");
                    case BannerState.AdBlockBrowserExtension:
                        return L._I("Put Your Browser on {0} Alertyy", () => L.Args(Brand.Config.Instance.AdblockBrandDisplayName));
                    case BannerState.AntivirusMobile:
                        return L._I("Secure Your Mobile File Systemyy", () => L.Args(Brand.Config.Instance.BrandDisplayName));
                    case BannerState.BreachScan:
                        return L._I("We Recommend You Runyy");
                    case BannerState.CleanupScan:
                        return L._I("Automate Clean Up Proceduresyy");
                    default:
                        return L._I("Your Next Scan Is Scheduled");
                }
            }
        }

        /// <summary>
        /// Only the default, scan-scheduling banner reads live service state; every other case
        /// returns fixed text.
        /// </summary>
        public ITranslatable BannerMessage
        {
            get
            {
                switch (BannerType)
                {
                    case BannerState.CompleteSetup:
                        return L._I("Prevent security issues with an update for all of your {0} products.yy");
                    case BannerState.AdBlockBrowserExtension:
                        return L._I("Works as the perfect companion to our antivirus softwarey.");
                    case BannerState.AntivirusMobile:
                        return L._I("Add additional security and antivirus protection to your device.");
                    case BannerState.BreachScan:
                        return L._I("This will scan your email addresses to see if they are compromised in a known data breach.");
                    case BannerState.CleanupScan:
                        return L._I("Halt phishing programs started by malware, clean out junk files and remove dangerous cookies during boot.");
                    default:
                        // The scheduled-scan wording needs a paid account, an enabled schedule and
                        // valid scheduled targets; if any of these is missing, the user is asked
                        // to turn on scheduling instead.
                        if(ServiceState.Account.IsPaid 
                            && ServiceState.UserPreferences.ScanSchedule.IsEnabled 
                            && ServiceState.ScheduledFullSystemScan.HasValidTargets) {
                            // Fills in the friendly scan-type name and the next run, formatted "d
                            // MMMM" in the current UI culture: the day number without padding,
                            // then the full month name.
                            return L._I("Next {0} in {1}yy", () => L.Args(
                                OnDemandScanTypeEx.ToFriendlyString(
                                    ServiceState.ScheduledFullSystemScan.GetOnDemandScanType(),
                                    true
                                ).Translation,
                                ServiceState.ScheduledFullSystemScan.NextScanDateTime.ToString(
                                    "d MMMM", L.CurrentLanguageCulture
                                )
                            ));
                        } else {
                            return L._I("Turn ON and schedule your next scanyy");
                        }
                }
            }
        }

        /// <summary>
        /// Button labels follow the same BannerState switch as the icon, title and message, so a
        /// new banner state needs a case in each of them and in BannerButtonClicked.
        /// </summary>
        public ITranslatable BannerButtonText
        {
            get
            {
                switch (BannerType)
                {
                    case BannerState.CompleteSetup:
                        return L._I("Finalise Setupyy");
                    case BannerState.AdBlockBrowserExtension:
                        return L._I("Enableyy");
                    case BannerState.AntivirusMobile:
                        return L._I("Let's Goyy");
                    case BannerState.BreachScan:
                        return L._I("Run New Checkyy");
                    case BannerState.CleanupScan:
                        return L._I("Run Cleanup Scanyy");
                    default:
                        return L._I("Run Now For Peace Of Mindyy");
                }
            }
        }

        public ICommand BannerButtonCommand { get; }

        /// <summary>
        /// Brands without the suite menu always get a zero badge. Otherwise the badge shows the
        /// number of suite installs still outstanding.
        /// </summary>
        public int BannerIconBadgeCount
        {
            get
            {
                if (!Brand.Config.Instance.IncludeSuiteMenu)
                {
                    return 0;
                }

                return SuiteState.InstallOutstanding;
            }
        }

        /// <summary>
        /// The two scan choices offered next to the banner button, each pairing an OnDemandScanType
        /// with its label.
        /// </summary>
        public List<StartScanButtonOption> StartAvScanOptions { get; }
        #endregion

        /// <summary>
        /// Wraps a settings toggle so the enable button is greyed out while the awaited setter
        /// runs; the setter's boolean result is passed through unchanged.
        /// </summary>
        public async Task<bool> TrySetState(Func<bool, Task<bool>> setter, bool param)
        {
            IsEnableButtonEnabled = false;
            bool success = await setter(param);
            IsEnableButtonEnabled = true;
            return success;
        }

        /// <summary>
        /// Picks one banner by priority: unfinished suite setup (suite-menu brands only), then no
        /// data breach scans on record (any brand), then a missing adblock extension, then no
        /// mobile install, otherwise the antivirus scan banner. For example, a brand without the
        /// suite menu that has breach scans recorded always gets AntivirusScan.
        /// </summary>
        public BannerState BannerType
        {
            get
            {
                if (!SuiteState.HasInstalledAll && Brand.Config.Instance.IncludeSuiteMenu)
                {
                    return BannerState.CompleteSetup;
                }
                else if (!ServiceState.UIState.DataBreachScans.Any())
                {
                    return BannerState.BreachScan;
                }
                else if (!SuiteState.AdblockExtension.IsInstalled && Brand.Config.Instance.IncludeSuiteMenu)
                {
                    return BannerState.AdBlockBrowserExtension;
                }
                else if (!ServiceState.Account.MobileInstalled && Brand.Config.Instance.IncludeSuiteMenu)
                {
                    return BannerState.AntivirusMobile;
                }
                else
                {
                    return BannerState.AntivirusScan;
                }
            }
        }

        /// <summary>
        /// Builds the rows, the scan options and the commands, then attaches handlers that live as
        /// long as the view model. Only the handlers in RegisterEvents are tied to the tile being
        /// shown.
        /// </summary>
        public StatusViewModel(MainWindowViewModel mainWindowViewModel, StatusFlyoutMenuViewModel flyoutMenuViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
            _flyoutMenuViewModel = flyoutMenuViewModel;
            // Each row's toggle action goes through TrySetState to the matching setter on the
            // advanced settings view model, always asking to turn the feature on.
            _realtimeEntry = new StatusProtectionItem(
                L._I(LText.Status.RealTimeProtectionTitle),
                L._I("Actively scans your computer for virusesyy"),
                GetRealTimePartiallyEnabledTooltip(),
                () => TrySetState(_mainWindowViewModel.SettingsViewModel.AdvancedFlyoutMenuViewModel.AdvancedViewModel.TrySetRealtimeActiveState, true)
            );
            _webShieldEntry = new StatusProtectionItem(
                L._I(LText.Status.WebShieldProtectionTitle),
                L._I("Avoid risky websites to keep your browser safeyy"),
                GetWebShieldPartiallyEnabledTooltip(),
                () => TrySetState(_mainWindowViewModel.SettingsViewModel.AdvancedFlyoutMenuViewModel.AdvancedViewModel.TrySetWebShieldState, true)
            );
            // The cloud row's description and tooltip depend on whether realtime and Web Shield
            // are on, so they are seeded from the current shared state here and rebuilt in each
            // RecalculateState.
            _cloudScanningEntry = new StatusProtectionItem(
                L._I("Lightning Fast Detectionyy"),
                GetCloudScanningDescription(ServiceState.Antivirus.State.IsRealtimeEnabled, ServiceState.Antivirus.State.IsWebshieldEnabled),
                GetCloudScanningPartiallyEnabledTooltip(ServiceState.Antivirus.State.IsRealtimeEnabled, ServiceState.Antivirus.State.IsWebshieldEnabled),
                () => TrySetState(_mainWindowViewModel.SettingsViewModel.AdvancedFlyoutMenuViewModel.AdvancedViewModel.TrySetCloudScanning, true),
                true,
                true,
                true,
                true
            );

            ProtectionItems = new List<StatusProtectionItem>()
            {
                _realtimeEntry,
                _webShieldEntry,
                _cloudScanningEntry
            };

            // Quick maps to OnDemandScanType.Quick and Full to OnDemandScanType.System.
            StartAvScanOptions = new List<StartScanButtonOption>()
            {
                new StartScanButtonOption(OnDemandScanType.Quick, L._I("Quick Scanyy")),
                new StartScanButtonOption(OnDemandScanType.System, L._I("Full Scanyy"))
            };

            // All three commands use the RelayCommand(object) overloads; the row and banner
            // handlers read their CommandParameter.
            EnableButtonCommand = new RelayCommand(EnableProtectionCommand);
            ProtectionItemRowClickedCommand = new RelayCommand(ProtectionItemRowClicked);
            BannerButtonCommand = new RelayCommand(BannerButtonClicked);

            // Re-raises the properties that return translated text so bindings fetch them in the
            // new language. Icons, colours and numbers do not depend on the locale and are left
            // out.
            L.LocaleChanged += delegate
            {
                OnPropertyChanged(
                    nameof(Title), 
                    nameof(Message), 
                    nameof(BannerTitle), 
                    nameof(BannerMessage), 
                    nameof(BannerButtonText),
                    nameof(EnableButtonText)
                );
                // The rows hold their own translatables, so each one is told to refresh
                // separately.
                ProtectionItems.ForEach(p => p.InvalidateLocale());
            };           

            // Minimising stops the corner animation and suite polling. Restoring to Normal
            // restarts the animation only if the status view is current. Other window states, such
            // as maximised, change nothing here.
            _mainWindowViewModel.WindowStateChanged += (newWindowState) =>
            {
                if (newWindowState == WindowState.Minimized)
                {
                    UpdateAnimation(false);
                    SuiteState.SuspendSuitePolling();
                }
                else if (newWindowState == WindowState.Normal)
                {
                    bool shouldBeAnimating = _mainWindowViewModel.CurrentView == _flyoutMenuViewModel.StatusView;
                    UpdateAnimation(shouldBeAnimating);
                    SuiteState.ResumeSuitePolling();
                }
            };

            // Hiding and showing the window does the same as minimising and restoring, but the
            // visibility flag and the current view decide the animation together.
            _mainWindowViewModel.WindowVisibilityChanged += (newIsVisibleState) =>
            {
                UpdateAnimation(newIsVisibleState && _mainWindowViewModel.CurrentView == _flyoutMenuViewModel.StatusView);

                if (newIsVisibleState)
                {
                    SuiteState.ResumeSuitePolling();
                }
                else
                {
                    SuiteState.SuspendSuitePolling();
                }
            };

            // Scheduled quick and full scans share one path. Clean-up scans go through the same
            // CanStartScheduledScan gate and then start directly.
            ServiceState.ScheduledQuickScanDue += (wasMissed) =>
            {
                DoScheduledAntivirusScanDue(ScheduleScanType.AntivirusScan, wasMissed);
            };
            ServiceState.ScheduledFullSystemScanDue += (wasMissed) =>
            {
                DoScheduledAntivirusScanDue(ScheduleScanType.FullSystemScan, wasMissed);
            };
            ServiceState.ScheduledCleanUpScanDue += (wasMissed) =>
            {
                if (!CanStartScheduledScan(ScheduleScanType.CleanUpScan)) return;
                _mainWindowViewModel.StartCleanupScan(false, true, true);
            };

            // Realtime and Web Shield changes are forwarded to notifications even while the tile
            // is not shown, because these handlers are never detached.
            ServiceState.RealtimeStateChanged += (bool isEnabled) =>
            {
                _mainWindowViewModel.Notifications.RealtimeStateChange(isEnabled);
            };

            ServiceState.WebShieldStateChanged += (bool isEnabled) =>
            {
                _mainWindowViewModel.Notifications.UrlScanningStateChange(isEnabled);
            };

        }

        /// <summary>
        /// Runs a due scheduled antivirus scan unless CanStartScheduledScan refuses. AntivirusScan
        /// becomes a Quick scan and every other schedule type a System scan; the scan is marked
        /// scheduled and its result is not shown.
        /// </summary>
        private void DoScheduledAntivirusScanDue(ScheduleScanType scanType, bool wasMissed)
        {
            if (!CanStartScheduledScan(scanType))
            {
                return;
            }

            _mainWindowViewModel.StartAntivirusScan(
                scanType == ScheduleScanType.AntivirusScan ? OnDemandScanType.Quick : OnDemandScanType.System,
                showResult: false,
                source: "Scheduled Scan",
                scheduled: true,
                true,
                true
            );
        }

        #region Home Tile Events
        /// <summary>
        /// Events are registered before the refresh and recalculation so that state updates
        /// arriving meanwhile also trigger a recalculation.
        /// </summary>
        public void BeforeUiShown()
        {
            RegisterEvents();
            // Only asks the service for the current enable state; the response is not read here.
            // The recalculation that follows uses whatever shared state is already cached.
            RefreshAvState();
            RecalculateState();
            UpdateAnimation(true);
        }

        /// <summary>
        /// The animation is stopped before unregistering, so no event handler can change the tile
        /// after it is removed.
        /// </summary>
        public void BeforeUiRemoved()
        {
            UpdateAnimation(false);
            UnregisterEvents();
        }

        /// <summary>
        /// Each subscription here must be matched in UnregisterEvents. Otherwise repeated
        /// show/remove cycles would stack handlers and recalculate several times for each event.
        /// </summary>
        private void RegisterEvents()
        {
            ServiceState.AntivirusEnableStateInvalidated += ServiceState_AntivirusEnableStateInvalidated;
            ServiceState.AccountUpdated += ServiceState_AccountUpdated;
            SuiteState.SuiteOverallStateChanged += SuiteState_SuiteOverallStateChanged;
            ServiceState.AccountExpired += Account_AccountExpired;
            ServiceState.UiStateUpdated += ServiceState_UiStateUpdated;
            ServiceState.UserPreferencesUpdated += ServiceState_UserPreferencesUpdated;
        }

        private void UnregisterEvents()
        {
            ServiceState.AntivirusEnableStateInvalidated -= ServiceState_AntivirusEnableStateInvalidated;
            ServiceState.AccountUpdated -= ServiceState_AccountUpdated;
            SuiteState.SuiteOverallStateChanged -= SuiteState_SuiteOverallStateChanged;
            ServiceState.AccountExpired -= Account_AccountExpired;
            ServiceState.UiStateUpdated -= ServiceState_UiStateUpdated;
            ServiceState.UserPreferencesUpdated -= ServiceState_UserPreferencesUpdated;
        }
        #endregion

        #region Events
        /// <summary>
        /// These handlers ignore their payloads; RecalculateState reads everything again from
        /// ServiceState and SuiteState.
        /// </summary>
        private void ServiceState_AntivirusEnableStateInvalidated(AntivirusEnableState state)
        {
            RecalculateState();
        }

        private void ServiceState_UserPreferencesUpdated(UserPreferences userPreferences)
        {
            RecalculateState();
        }

        private void ServiceState_UiStateUpdated(UIState uiState)
        {
            RecalculateState();
        }

        private void ServiceState_AccountUpdated(Ipc.Protos.SSApp.Account account)
        {
            RecalculateState();
        }

        private void SuiteState_SuiteOverallStateChanged()
        {
            RecalculateState();
        }

        /// <summary>
        /// On expiry, sends the service a protection request limited to what the account may still
        /// enable. On-demand cloud scanning is always requested. The reply is not copied back into
        /// the shared state here.
        /// </summary>
        private void Account_AccountExpired(Ipc.Protos.SSApp.Account account)
        {
            Log.Info(LogCat, "Account expired");
            try
            {
                // InvokeAsync is not awaited, so this catch only covers exceptions thrown while
                // the call is started; errors inside the async callback do not reach it.
                IpcClients.InvokeAsync<Antivirus.AntivirusClient>(async av =>
                {
                    await av.SetProtectionStateAsync(new ProtectionStateRequest()
                    {
                        IsCloudScanningEnabledOnDemand = true,
                        IsCloudScanningEnabledRealtime = ServiceState.Account.CanEnableRealtime,
                        IsCloudScanningEnabledWebShield = ServiceState.Account.CanEnableWebShield,
                        IsRealtimeEnabled = ServiceState.Account.CanEnableRealtime,
                        IsWebshieldEnabled = ServiceState.Account.CanEnableWebShield
                    });
                });
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex);
            }
        }
        #endregion

        /// <summary>
        /// Sends the current user's SID, or an empty string when none is known, so the request is
        /// always well formed.
        /// </summary>
        private void RefreshAvState()
        {
            try
            {
                IpcClients.InvokeAsync<Antivirus.AntivirusClient>(async av =>
                {
                    await av.GetAntivirusEnableStateAsync(new GetAntivirusStateRequest()
                    {
                        UserSid = UserEnvironment.UserSID ?? string.Empty
                    });
                });
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex);
            }
        }

        /// <summary>
        /// Runs on the UI dispatcher because it changes bound row state and raises change
        /// notifications. While the antivirus state is not initialised the rows are left unchanged,
        /// and only the log line and notifications run.
        /// </summary>
        private void RecalculateState()
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                var state = ServiceState.Antivirus.State;
                // Captured before the rows are updated, so the enable button is switched on only
                // when leaving Unknown, not on every recalculation.
                bool needsInitial = ProtectionState == ProtectionState.Unknown;
                if (state.Initialised)
                {
                    // Each row gets its own enabled flag, the account expiry flag, and the cloud
                    // flag for that component.
                    _realtimeEntry.SetCurrentState(
                        state.IsRealtimeEnabled, 
                        ServiceState.Account.IsExpired,
                        state.IsCloudScanningRealtimeEnabled
                    );
                    _webShieldEntry.SetCurrentState(
                        state.IsWebshieldEnabled, 
                        ServiceState.Account.IsExpired,
                        state.IsCloudScanningWebShieldEnabled
                    );
                    // The cloud row counts as on if any of the three cloud flags is on. Its third
                    // argument is true only when all five flags are on. For example, realtime with
                    // cloud on, Web Shield off and on-demand cloud on gives (true, expired,
                    // false).
                    _cloudScanningEntry.SetCurrentState(
                        state.IsCloudScanningRealtimeEnabled || state.IsCloudScanningWebShieldEnabled || state.IsCloudScanningOnDemandEnabled,
                        ServiceState.Account.IsExpired,
                        state.IsCloudScanningRealtimeEnabled && state.IsRealtimeEnabled && state.IsCloudScanningWebShieldEnabled && state.IsWebshieldEnabled && state.IsCloudScanningOnDemandEnabled
                    );

                    // Rebuilt on every pass because the cloud text depends on the realtime and Web
                    // Shield flags, which may have changed since construction.
                    _cloudScanningEntry.Description = GetCloudScanningDescription(state.IsRealtimeEnabled, state.IsWebshieldEnabled);
                    _cloudScanningEntry.PartialTooltipText = GetCloudScanningPartiallyEnabledTooltip(state.IsRealtimeEnabled, state.IsWebshieldEnabled);

                    if (needsInitial && state.Initialised)
                    {
                        IsEnableButtonEnabled = true;
                    }
                }
                Log.Info(LogCat, $"AV Initialized:{state.Initialised}, " +
                    $"RT:{state.IsRealtimeEnabled}, " +
                    $"WS:{state.IsWebshieldEnabled}, " +
                    $"cloudRt:{state.IsCloudScanningRealtimeEnabled}, " +
                    $"cloudWs:{state.IsCloudScanningWebShieldEnabled}, " +
                    $"cloudOd:{state.IsCloudScanningOnDemandEnabled}");
                // Every computed property derives from the rows, account or suite state, so all of
                // them are re-raised together; leaving one out would keep its binding stale.
                OnPropertyChanged(nameof(Title), nameof(Message), nameof(ProtectionItems), nameof(ProtectionState), nameof(ShowArrows), nameof(BannerMessage), nameof(BannerButtonText), nameof(StatusColour), nameof(Icon), nameof(EnableButtonText), nameof(TitleFontSize), nameof(ShowEnableButton), nameof(BannerTitle), nameof(BannerIcon), nameof(BannerIconBadgeCount));
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Disables the corner animation if it's starting but the app isn't using hardware rendering
        /// </summary>
        /// <param name="isAnimationRunning"></param>
        private void UpdateAnimation(bool isAnimationRunning)
        {
            // AnimateCorner is bound in the UI, so the change is marshalled to the dispatcher, and
            // so is the read of MainWindow.
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                // The corner animates only when it was asked to run and the hardware rendering
                // check returns exactly true; any other result keeps it off.
                AnimateCorner = isAnimationRunning && WpfSpec.IsUsingHardwareRendering(Application.Current.MainWindow) == true;
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Re-enable the given protection item
        /// </summary>
        /// <param name="parameter">StatusProtectionItem</param>
        private void ProtectionItemRowClicked(object parameter = null)
        {
            // The row itself is expected as the command parameter; any other parameter is ignored.
            if (!(parameter is StatusProtectionItem entry))
            {
                return;
            }

            // Only a Disabled row reacts to a click. Expired, partially enabled, Unknown and
            // enabled rows are left alone.
            if(entry.EnableState != StatusProtectionItemState.Disabled)
            {
                return;
            }

            // The restriction check runs before turning anything on, so a row blocked for the
            // current account tier is not switched on.
            if (UserEnvironment.CanPreformRestrictionCheck(entry))
            {
                entry.TurnOnComponent();
            }
        }
        
        /// <summary>
        /// Fired when the enable button is clicked
        /// </summary>
        /// <param name="parameter"></param>
        private void EnableProtectionCommand(object parameter = null)
        {
            // One analytics label is shared by all three web link paths below.
            var analyticsLabelString = "Turn On Maximum Protection";
            // Checked first, so an expired account always goes to renewal, even when the service
            // could still enable some protections.
            if (ServiceState.Account.IsExpired)
            {
                WebLinks.LoginToWebsite(
                    new WebAnalyticsInfo(
                        true, 
                        SS_URL.RENEWAL, 
                        _flyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName, 
                        analyticsLabelString
                    ),
                    SS_URL_ORIGIN.STATUS_VIEW,
                    SS_URL_ACTION.RENEWAL);
                return;
            }

            // Goes to the upsell path when realtime is off and the account may not enable it, or
            // Web Shield is off and the account may not enable it. For example, a free account
            // with realtime off and CanEnableRealtime false lands here.
            if ((!ServiceState.Antivirus.State.IsRealtimeEnabled && !ServiceState.Account.CanEnableRealtime) || (!ServiceState.Antivirus.State.IsWebshieldEnabled && !ServiceState.Account.CanEnableWebShield))
            {
                // The paywall window is tried first only for paid, unexpired accounts with a
                // non-antivirus original brand and no active upsell or complimentary access. If it
                // is shown, the upgrade link is skipped.
                if (
                    ServiceState.Account.IsPaidAndNotExpired 
                    && ServiceState.Account.IsOriginalBrandNotAntivirus 
                    && !ServiceState.Account.AntivirusUpsellActive
                    && !ServiceState.Account.HasComplimentaryAccessForNonTavAccount
                    && _mainWindowViewModel.ShowAutoRenewalPaywallWindow()
                )
                {
                    return;
                }
                WebLinks.LoginToWebsite(
                    new WebAnalyticsInfo(
                        true, 
                        SS_URL.UPGRADE, 
                        _flyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName,
                        analyticsLabelString
                    ), 
                SS_URL_ORIGIN.STATUS_VIEW, 
                SS_URL_ACTION.NONE);
                return;
            }

            // An evaluation trial with everything already on is sent to the renewal page instead
            // of sending another enable request.
            if (ProtectionState == ProtectionState.EverythingEnabled && ServiceState.Account.IsEvaluationTrial)
            {
                WebLinks.LoginToWebsite(
                    new WebAnalyticsInfo(
                        true,
                        SS_URL.RENEWAL,
                        _flyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName,
                        analyticsLabelString
                    ),
                    SS_URL_ORIGIN.STATUS_VIEW,
                    SS_URL_ACTION.NONE);
                return;
            }

            // Fired without awaiting, in parallel with the enable request below.
            IpcClients.InvokeAsync<SSApp.SSAppClient>(async ssAppClient =>
            {
                await ssAppClient.TriggerVerifyLinkEmailNotificationAsync(new Google.Protobuf.WellKnownTypes.Empty());
            });

            // Not awaited, so the command returns at once; EnableProtectionForAccount handles its
            // own errors and resets the UI itself.
            EnableProtectionForAccount();
        }

        /// <summary>
        /// Requests realtime, Web Shield and their cloud scanning exactly as far as the account
        /// allows, plus on-demand cloud scanning. Rows show an attempting state until the reply is
        /// handled.
        /// </summary>
        public async Task EnableProtectionForAccount()
        {
            ProtectionStateResponse result = null;
            try
            {
                // Disabled before the IPC call so the user cannot start a second request while
                // this one runs.
                IsEnableButtonEnabled = false;

                ProtectionItems.ForEach(o => o.IsAttemptingToEnable = true);

                result = await IpcClients.InvokeAsync<Antivirus.AntivirusClient, ProtectionStateResponse>(async av =>
                {
                    // Each component flag and its cloud flag follow the same account permission,
                    // so a component is never requested without its cloud scanning, or the
                    // reverse.
                    return await av.SetProtectionStateAsync(new ProtectionStateRequest()
                    {
                        IsCloudScanningEnabledOnDemand = true,
                        IsCloudScanningEnabledRealtime = ServiceState.Account.CanEnableRealtime,
                        IsCloudScanningEnabledWebShield = ServiceState.Account.CanEnableWebShield,
                        IsRealtimeEnabled = ServiceState.Account.CanEnableRealtime,
                        IsWebshieldEnabled = ServiceState.Account.CanEnableWebShield
                    });
                });
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex);
            }
            finally
            {
                // The reply is copied into the shared state before recalculating, so the rows show
                // the service's answer without waiting for another state event. If the call threw,
                // result stays null and the cached state is kept.
                if (result != null)
                {
                    ServiceState.Antivirus.State.IsRealtimeEnabled = result.RealtimeState;
                    ServiceState.Antivirus.State.IsCloudScanningRealtimeEnabled = result.CloudScanningRealtimeState;
                    ServiceState.Antivirus.State.IsWebshieldEnabled = result.WebShieldState;
                    ServiceState.Antivirus.State.IsCloudScanningWebShieldEnabled = result.CloudScanningWebShieldState;
                    ServiceState.Antivirus.State.IsCloudScanningOnDemandEnabled = result.CloudScanningOnDemandState;
                }
                // This reset runs whether the request succeeded or failed, so rows never stay in
                // the attempting state and the button always comes back.
                Application.Current.Dispatcher.SafeInvoke(() =>
                    {
                        ProtectionItems.ForEach(o => o.IsAttemptingToEnable = false);
                        RecalculateState();
                        IsEnableButtonEnabled = true;
                    }, DispatcherPriority.Normal
                );
            }
        }

        /// <summary>
        /// The cloud row's wording differs only when both realtime and Web Shield are on; any other
        /// combination gets the general text.
        /// </summary>
        private ITranslatable GetCloudScanningDescription(bool isRealtimeEnabled, bool isWebShieldEnable)
        {
            if(isRealtimeEnabled && isWebShieldEnable)
            {
                return L._I("We will scan almost instantly with detection in the cloudyy");
            }
            return L._I("This will allow us to give you faster scanning powered by the cloudyy");
        }

        public ITranslatable GetRealTimePartiallyEnabledTooltip()
        {
            return L._I("Actively scans your computer for virusesyy");
        }

        public ITranslatable GetWebShieldPartiallyEnabledTooltip()
        {
            return L._I("Avoid risky websites to keep your browser safeyy");
        }

        /// <summary>
        /// Names the protection that is off when exactly one of the two is on. When both are on or
        /// both are off, the general cloud text is returned.
        /// </summary>
        public ITranslatable GetCloudScanningPartiallyEnabledTooltip(bool isRealtimeEnabled, bool isWebShieldEnable)
        {
            if (isRealtimeEnabled && !isWebShieldEnable)
            {
                return L._I("Real-time scan is on but Web Shield is disabled. Click the toggle to turn on both protections and cloud-powered detection.yy");
            }
            else if (!isRealtimeEnabled && isWebShieldEnable)
            {
                return L._I("Web Shield is on but Real-time scan is disabled. Click the toggle to turn on both protections and cloud-powered detection.yy");
            }
            return L._I("Cloud-powered detection is disabled for Real-time scan and Web Shield. Turn them on clicking the toggle for an improved protectionyy");
        }

        /// <summary>
        /// Acts on BannerType as it is at click time, so a state change after the banner was drawn
        /// can send the click to a different action.
        /// </summary>
        private void BannerButtonClicked(object parameter = null)
        {
            switch (BannerType)
            {
                case BannerState.CompleteSetup:
                    _mainWindowViewModel.ShowCompleteSuiteSetup<INavigationBarDefaultFlyoutMenuItemViewEntry>(
                        true, 
                        _mainWindowViewModel.HomeViewModel, 
                        _flyoutMenuViewModel
                    );
                    break;
                // A StartScanButtonOption click passes its scan type as the parameter. Any other
                // parameter falls back to a System scan.
                case BannerState.AntivirusScan:
                    OnDemandScanType defaultScanType = OnDemandScanType.System;
                    if (parameter is OnDemandScanType param)
                    {
                        defaultScanType = param;
                    }
                    _mainWindowViewModel.HomeViewModel.AntivirusScanFlyoutMenuViewModel.AntivirusScanViewModel.RunScan(
                        defaultScanType,
                        false,
                        "Banner",
                        false);
                    // Switches to the antivirus scan view after starting the scan, so the user
                    // sees it running.
                    _mainWindowViewModel.UpdateView(
                        true, 
                        _mainWindowViewModel.HomeViewModel, 
                        _mainWindowViewModel.HomeViewModel.AntivirusScanFlyoutMenuViewModel);
                    MetricGeezer.Send(p => p.OnBehaviourInteract("Home", "AV", "Results", "Banner"));
                    break;
                case BannerState.AdBlockBrowserExtension:
                    WebLinks.LoginToWebsite(
                        new WebAnalyticsInfo(
                            true, 
                            SS_URL.TOTALADBLOCK_DASHBOARD, 
                            _flyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName, 
                            "Enable Web Adblocker"
                        ),
                        SS_URL_ORIGIN.STATUS_VIEW,
                        SS_URL_ACTION.NONE);
                    MetricGeezer.Send(p => p.OnBehaviourInteract("Home", "Adblocker", "Enable", "Banner"));
                    break;
                case BannerState.AntivirusMobile:
                    // Without a store view there is nowhere to navigate, so the click is dropped
                    // and no metric is sent.
                    if (_mainWindowViewModel.StoreViewModel == null)
                    {
                        return;
                    }
                    _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.StoreViewModel, _mainWindowViewModel.StoreViewModel.MobileAntivirusAppFlyoutMenuViewModel);
                    MetricGeezer.Send(p => p.OnBehaviourInteract("Home", "Store", "Enable", "Banner"));
                    break;
                case BannerState.BreachScan:
                    _mainWindowViewModel.UpdateView(
                        true, 
                        _mainWindowViewModel.HomeViewModel, 
                        _mainWindowViewModel.HomeViewModel.DataBreachFlyoutMenuViewModel);
                    MetricGeezer.Send(p => p.OnBehaviourInteract("Home", "DataBreach", "Dismiss", "Banner"));
                    break;
                case BannerState.CleanupScan:
                    _mainWindowViewModel.StartCleanupScan(
                        true,
                        true,
                        false
                    );
                    MetricGeezer.Send(p => p.OnBehaviourInteract("Home", "CleanUp", "Dismiss", "Banner"));
                    break;
            }
        }

        /// <summary>
        /// Refuses a scheduled scan when game mode is both enabled in preferences and currently
        /// active, when the onboarding scan is running, or when a scan of the same family is
        /// already running. Each refusal and each start is logged with the scan type.
        /// </summary>
        public bool CanStartScheduledScan(ScheduleScanType scanType)
        {
            if (ServiceState.UserPreferences.GameMode.EnableGameMode && ServiceState.IsInGameMode)
            {
                Log.Info(LogCat, $"AV Scheduler: {scanType} scan not started. Game mode is on.");
                return false;
            }

            if(_mainWindowViewModel.IsOnboardingScanInProgress)
            {
                Log.Info(LogCat, $"AV Scheduler: {scanType} scan not started. Onboarding scan is already running.");
                return false;
            }

            // Clean-up scans are checked only against the clean-up view; every other type is
            // checked against the antivirus scan view, so a clean-up scan can start while an
            // antivirus scan is running.
            if (scanType == ScheduleScanType.CleanUpScan)
            {
                if (_mainWindowViewModel.HomeViewModel.CleanUpScanFlyoutMenuViewModel.CleanUpScanViewModel.IsScanning)
                {
                    Log.Info(LogCat, $"AV Scheduler: {scanType} scan not started. CleanUpScan is already running.");
                    return false;
                }
            }
            else
            {
                if (_mainWindowViewModel.HomeViewModel.AntivirusScanFlyoutMenuViewModel.AntivirusScanViewModel.IsScanning)
                {
                    Log.Info(LogCat, $"AV Scheduler: {scanType} scan not started. AntivirusScan is already running.");
                    return false;
                }
            }
            Log.Info(LogCat, $"AV Scheduler: Starting {scanType} scan");
            return true;
        }

        /// <summary>
        /// Shows the given repair UI in place of the status view under this navigation item.
        /// </summary>
        public void EnterRepairMode(LazyUI repairUi)
        {
            _flyoutMenuViewModel.NavigationBarMenuItem.View = repairUi;
        }

        /// <summary>
        /// Restores the status view and then requests protection again, without awaiting, so
        /// components turned off during repair are switched back on as far as the account allows.
        /// </summary>
        public void ExitRepairMode()
        {
            _flyoutMenuViewModel.NavigationBarMenuItem.View = _flyoutMenuViewModel.StatusView;
            EnableProtectionForAccount();
        }
    }
}
