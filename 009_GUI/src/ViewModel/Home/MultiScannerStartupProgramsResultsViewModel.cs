/*
 * Presents the startup-program results of a multi-scanner clean-up scan and lets the user toggle
 * each program's startup state. The constructor wraps each StartupProgram in a
 * StartupProgramWrapper whose callback starts ChangeState. ChangeState sends the toggle over IPC
 * and, on success, updates the program, the shared StartupProgramSummary counts and its Actioned
 * flag. Navigation goes out through the ReturnToOverviewList and GoToNextScannerResults events,
 * and both paths set HasFinishedRemoving. ShowUpsellWindow can open an upsell window with this
 * object as its data context, and the next and upgrade commands close that window if it exists.
 */
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;
using GUI.Model;
using GUI.Shapes;
using GUI.Util;
using GUI.View.Home;
using GUI.ViewModel.Windows;
using GUI.Windows;
using Ipc.Protos;
using Ipc.Protos.Antivirus;
using Ipc.Protos.StartupPrograms;
using metric_geezer;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using static GUI.Util.ServiceState;

namespace GUI.ViewModel.Home
{
    public class MultiScannerStartupProgramsResultsViewModel : ParentViewModel, IMultiScannerActionableResultsViewModel, IRestrictedViewModel
    {
        // The event to go back to overview list
        public event IMultiScannerActionableResultsViewModel.MultiScannerStateChangeDelegate ReturnToOverviewList;

        // The event to go to the next scanner
        public event IMultiScannerActionableResultsViewModel.MultiScannerStateChangeDelegate GoToNextScannerResults;
        #region IRestrictedViewModel
        /// <summary>
        /// All four tiers return true, so no account state blocks this view through these flags.
        /// </summary>
        public bool AllowedOnFree => true;
        public bool AllowedOnTrial => true;
        public bool AllowedOnExpiredTrial => true;
        public bool AllowedOnExpiredPaid => true;

        private bool _wasUpsellWindowActioned;
        /// <summary>
        /// Set only by UpsellUpgrade, so it records that the user pressed the upgrade button.
        /// </summary>
        public bool WasUpsellWindowActioned
        {
            get => _wasUpsellWindowActioned;
            private set
            {
                if (_wasUpsellWindowActioned == value) return;
                _wasUpsellWindowActioned = value;
                OnPropertyChanged(nameof(WasUpsellWindowActioned));
            }
        }
        #endregion  IRestrictedViewModel

        #region Properties
        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly string _scannerId;
        private readonly bool _fromOnboardingScan;

        /// <summary>
        /// The same summary object is exposed as OverviewItem, so the count and Actioned changes
        /// made in ChangeState are visible wherever that item is shown.
        /// </summary>
        private readonly StartupProgramSummary _overviewSummary;
        public IMultiScannerOverviewItem OverviewItem => _overviewSummary;

        /// <summary>
        /// With 3 enabled items, both keys, the count and the args (3, switch character) are passed
        /// to L._IP; with 0, the "no unwanted" keys are used with only the switch character.
        /// </summary>
        public ITranslatable HeaderText => _overviewSummary.NumberOfStartupEnabled != 0 ?
            L._IP(T.X0UnwantedPrograms, T.X1UnwantedStartItems, () => _overviewSummary.NumberOfStartupEnabled, () => L.Args(_overviewSummary.NumberOfStartupEnabled,SwishTextShape.DefaultSwitchCharacter)) :
            L._IP(T.NoUnwantedPrograms, T.NoUnwantedStartItems, () => _overviewSummary.NumberOfStartupEnabled, () => L.Args(SwishTextShape.DefaultSwitchCharacter));


        public ITranslatable MessageText => L._I(T.CleanUpScanSleekUninstaller);

        private bool _showingReturnButton = false;
        public bool ShowingReturnButton
        {
            get => _showingReturnButton;
            set
            {
                if (_showingReturnButton == value) return;
                _showingReturnButton = value;
                OnPropertyChanged(nameof(ShowingReturnButton));             
            }
        }

        public ITranslatable ResolveButtonText { get; } = L._I(T.RemoveHighlightedItems);
        public ICommand ResolveButtonCommand { get; }

        private ITranslatable _nextText;
        public ITranslatable NextText
        {
            get => _nextText;
            set
            {
                if (Equals(_nextText, value)) return;
                _nextText = value;
                OnPropertyChanged(nameof(NextText));
            }
        }
        public ITranslatable NextTextSource { get; } = L._I(T.Remove);

        public ICommand NextCommand { get; }
        /// <summary>
        /// Returns null during the onboarding scan, so no skip text is offered there.
        /// </summary>
        public ITranslatable BackText => _fromOnboardingScan ? null : L._I(T.SkipRemaining);
        public ICommand ReturnButtonCommand { get; }

        private double _cleanProgress;
        public double CleanProgress
        {
            get => _cleanProgress;
            set
            {
                if (_cleanProgress == value) return;
                _cleanProgress = value;
                OnPropertyChanged(nameof(CleanProgress));
            }
        }

        public ITranslatable CompletedProgressText { get; }

        public LazyUI ResultsUi { get; }

        private bool _isRemoving = false;
        public bool IsRemoving
        {
            get => _isRemoving;
            set
            {
                if (_isRemoving == value) return;

                _isRemoving = value;
                OnPropertyChanged(nameof(IsRemoving)); 
                OnPropertyChanged("FirstButtonVisibility");
            }
        }

        private bool _hasFinishedRemoving = false;
        public bool HasFinishedRemoving
        {
            get => _hasFinishedRemoving;
            set
            {
                if (_hasFinishedRemoving == value) return;

                _hasFinishedRemoving = value;
                OnPropertyChanged(nameof(IsRemoving));
                OnPropertyChanged(nameof(IsRemovingOrRemovedFinished));
                OnPropertyChanged(nameof(HasFinishedRemovingOrNoResults));
            }
        }
        public bool IsRemovingOrRemovedFinished => IsRemoving || HasFinishedRemoving;
        /// <summary>
        /// Also true when the summary has no results, so an empty scan behaves like a finished one.
        /// </summary>
        public bool HasFinishedRemovingOrNoResults => HasFinishedRemoving || !OverviewItem.HasResults;

        public string AnalyticsUniqueName { get; } = T.StartupPrograms;
        #region Upsell
        public ITranslatable CompletedProgressUpsellText { get; }

        public ITranslatable UpsellBannerPromptTitle { get; } = L._I(T.UpsellMoreStartupRecords);
        /// <summary>
        /// Computed on each read from the account's realtime capability, which is why
        /// InvalidateLocale re-notifies it.
        /// </summary>
        public ITranslatable UpsellBannerPromptMessage //Needs to update when service state changes
        {
            get
            {
                return ServiceState.Account.CanEnableRealtime ? L._I(T.DoMoreThanCleanAppAndRemove1, () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)) :
                                                                  L._I(T.DoMoreThanCleanApp1, () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));
            }
        }

        public ITranslatable UpsellBannerButtonText { get; } = L._I(T.UpgradeNow);
        public ICommand UpsellBannerCommand { get; }

        public ITranslatable UpsellBannerNextText { get; } = L._I(T.ViewMoreResults);
        public string UpsellBannerIcon { get; } = K.XamlImagePaths.OpenExistingResultsIconPath;
        #endregion

        public List<StartupProgramWrapper> StartupPrograms { get; }
        #endregion Properties

        public MultiScannerStartupProgramsResultsViewModel(MainWindowViewModel mainWindowViewModel, string scannerId, bool fromOnboardingScan, StartupProgramSummary summary, List<StartupProgram> startupPrograms)
        {
            _mainWindowViewModel = mainWindowViewModel;
            _scannerId = scannerId;
            _fromOnboardingScan = fromOnboardingScan;
            _overviewSummary = summary;

            // The callback starts ChangeState without awaiting it and returns false straight away,
            // so the wrapper never waits for the IPC result.
            StartupPrograms = startupPrograms.Select(p => new StartupProgramWrapper(p, startupProgram =>
            {
                ChangeState(startupProgram);
                return false;
            })).ToList();

            // The results view is created lazily and bound to this view model.
            ResultsUi = new LazyUI(() => new MultiScannerStartupProgramsResults() { DataContext = this });

            // Advances first, then closes the upsell window if ShowUpsellWindow created one;
            // before that the field is null and the close is skipped.
            NextCommand = new RelayCommand(obj =>
            {
                GoToNextScanner();
                _upsellWindow?.Close();
            });

            // Raises the return event before marking removal finished, so handlers still see
            // HasFinishedRemoving as it was.
            ReturnButtonCommand = new RelayCommand(obj =>
            {
                ReturnToOverviewList?.Invoke(this);
                HasFinishedRemoving = true;
            });
            UpsellBannerCommand = new RelayCommand(UpsellUpgrade);
        }

        public void InvalidateLocale()
        {
            OnPropertyChanged(
                nameof(ResolveButtonText),
                nameof(MessageText),
                nameof(HeaderText),
                nameof(NextText),
                nameof(UpsellBannerPromptTitle),
                nameof(UpsellBannerPromptMessage), 
                nameof(UpsellBannerButtonText), 
                nameof(UpsellBannerNextText),
                nameof(UpsellBannerIcon));
        }

        #region Tracking
        private bool _actionedAnalyticsTracked = false;
        private bool _attemptedToChangeAStartupProgramState = false;
        /// <summary>
        /// Sends at most one event per instance, and only when actioned is true; later calls return
        /// early once the flag is set.
        /// </summary>
        private void AnalyticsTrack(bool actioned)
        {
            if (_actionedAnalyticsTracked || !actioned) return;
            _actionedAnalyticsTracked = true;

            // The two flags are always opposites, recording whether the user was in the onboarding
            // scan or after it.
            var props = new Dictionary<string, object>()
            {
                { T.tDuringOnBoardingScan, _fromOnboardingScan },
                { T.tPostOnBoardingScan, !_fromOnboardingScan }
            };
            MetricGeezer.Send(p => p.OnBehaviourInteract(T.tCleanUpScan, T.StartupPrograms, T.sRemove, T.bDefined, props));
        }
        #endregion

        #region ChangeState
        private async Task ChangeState(StartupProgramWrapper wrapper)
        {
            // Toggles the current state: an enabled program is asked to be disabled, and a
            // disabled one re-enabled.
            var newState = !wrapper.StartupProgram.IsEnabled;
            // Set before the restriction check, so even a blocked attempt counts for analytics in
            // GoToNextScanner.
            _attemptedToChangeAStartupProgramState = true;

            // Only disabling is gated by the restriction check; re-enabling always proceeds to the
            // IPC call.
            if (!newState && !UserEnvironment.CanPreformRestrictionCheck(this))
            {
                Log.Info(LogCat, T.UserAttemptedToChangeStartupProgramStateButIsForbid);
                return;
            }

            wrapper.IsChangingState = true; //We dont want another click to do anything!
            StartupProgramChangeStateResponse response = null;

            try
            {
                // Any exception from the IPC call is logged and leaves response null, which the
                // checks below treat as failure.
                response = await GUI.Util.IpcClients.InvokeAsync(async (StartupPrograms.StartupProgramsClient startupProgramsClient) =>
                {
                    return await startupProgramsClient.ChangeStateAsync(new StartupProgramChangeStateRquest()
                    {
                        NewState = newState,
                        StartupProgram = wrapper.StartupProgram,
                        UserSid = UserEnvironment.UserSID
                    });
                });
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e);
            }

            // Cleared whether the call succeeded, failed or threw, so the wrapper accepts clicks
            // again.
            wrapper.IsChangingState = false;
            if (response?.SuccessfullyChanged == true)
            {
                wrapper.StartupProgram.IsEnabled = newState;
                _overviewSummary.Actioned = true;
                // Recounted from all wrappers rather than adjusted by one; for example, with 5
                // programs of which 2 are now disabled, EnabledCount becomes 3.
                _overviewSummary.EnabledCount = StartupPrograms.Count(p => p.StartupProgram.IsEnabled);
                OnPropertyChanged("FirstButtonVisibility"); //update SUL button visibility if all our disabled
            }

            // Raised even on failure, so bindings re-read IsEnabled and show the unchanged state.
            wrapper.StartupProgram.RaiseIsEnabledPropertyChanged();

            //If successfully disabled and rate us window available, show it
            if (response?.SuccessfullyChanged == true && !newState)
            {
                _mainWindowViewModel.ShowRateUsWindow(false, false, ReviewAppSource.DisableStartup);
            }
        }
        #endregion ChangeState

        #region Upsell
        private void UpsellUpgrade(object parameter = null)
        {
            WasUpsellWindowActioned = true;
            // During onboarding the fixed onboarding flow name is used; otherwise the source is
            // the clean-up scan flyout's analytics view name with the incomplete-scan suffix
            // appended.
            var analytics = (_fromOnboardingScan ? T.OnBoardingScanFlow : _mainWindowViewModel.HomeViewModel.CleanUpScanFlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName + T.lIncompleteScanFlow);
            WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(userInitiated: true,
                url: SS_URL.UPGRADE,
                source: analytics,
                view: T.r0,
                additionalProperties: null
            ), SS_URL_ORIGIN.CLEAN_UP_SCAN_STARTUP_PROGRAMS_FINISHED);

            // Closes the upsell window after starting the login-to-website upgrade, if the window
            // exists.
            _upsellWindow?.Close();
        }
        #endregion


        #region NextOrToNextScanner
        private void GoToNextScanner()
        {
            // Passes whether any toggle was attempted, so leaving without touching a program sends
            // no interaction event.
            AnalyticsTrack(_attemptedToChangeAStartupProgramState);
            HasFinishedRemoving = true;
            GoToNextScannerResults?.Invoke(this);
        }
        #endregion NextOrToNextScanner

        /// <summary>
        /// Null until ShowUpsellWindow creates it on the UI dispatcher; it is then reused by the
        /// close calls in NextCommand and UpsellUpgrade.
        /// </summary>
        private GUI.Windows.MultiScannerCompleteWindow _upsellWindow;
        /// <summary>
        /// Shows the upsell window and returns wehther should be shown
        /// </summary>
        public bool ShowUpsellWindow()
        {
            if (MultiScannerCompleteWindow.DISABLE_UPSELL_WINDOW) return false; //if we disable it during dev time

            // Paid, unexpired accounts get false and no window.
            if (ServiceState.Account.IsPaidAndNotExpired) return false; //paid user should not see upsell on upgrade.

            // The window is created and shown through the application dispatcher, because WPF
            // windows must be built on the UI thread.
            DispatcherEx.SafeInvoke(Application.Current.Dispatcher, () =>
            {
                _upsellWindow = new MultiScannerCompleteWindow() { DataContext = this };
                _mainWindowViewModel.ShowMultiScannerCompleteUpsellWindow(_upsellWindow, this);
            }, DispatcherPriority.Normal);

            // Returns true as soon as the dispatch is requested, and does not report whether the
            // window was actually shown.
            return true;
        }
    }
}
