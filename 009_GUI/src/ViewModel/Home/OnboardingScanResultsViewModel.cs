/*
 * Presents the outcome of an onboarding scan and walks the user through it. ProcessResults builds
 * one result view model per scan category from an OnboardingScanResult, orders them, sets the
 * headline, and shows the overview list. From there the user moves through three stages: the
 * overview, one actionable result at a time, and a fixed sequence of recommendation pages.
 * MarkOnboardingScanComplete ends the flow. The shared fields _uiState, _currentResultsViewModel
 * and _currentRecommendationViewModel record where the user is, and the dismiss light box uses
 * them to pick its wording. ProcessResults must run before any navigation command, because
 * GetNextScanner reads AntivirusResultsViewModel and ResultViewModels without null checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using AppMetricSdk.Model;
using GUI.Model;
using GUI.Util;
using GUI.View.LightBox;
using GUI.View.Notifications;
using GUI.Shapes;
using Ipc.Protos;
using metric_geezer;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Model;
using Utilizr.WPF.Util;
using Brand;
using GUI.View.Home;
using Utilizr.Extensions;


namespace GUI.ViewModel.Home
{
    /// <summary>
    /// Acts as the DataContext of the overview view and supplies the content shown beside it
    /// through ResultsUi, which switches between the summary, a single result view and a
    /// recommendation view.
    /// </summary>
    public class OnboardingScanResultsViewModel : ParentViewModel, IMultiScannerOverviewViewModel
    {
        #region Private members

        private SwishTextColour _swishColor;


        /// <summary>
        /// Tracks which of the three stages is on screen. ShowDismissLightBox uses it to choose its
        /// title, message and left button wording.
        /// </summary>
        private enum CurrentUiState
        {
            Overview,
            IndividualResult,
            Recommendation
        }
        private CurrentUiState _uiState;

        private List<IMultiScannerResultsViewModel> _resultViewModels;
        private IMultiScannerResultsViewModel _selectedResultViewModel;
        private MultiScannerOnboardAntivirusResultsViewModel _antivirusResultsViewModel;
        private MultiScannerJunkResultsViewModel _junkResultsViewModel;
        private MultiScannerTrackingCookieResultsViewModel _trackingCookiesResultsViewModel;
        private MultiScannerStartupProgramsResultsViewModel _startupProgramsResultsViewModel;
        private MultiScannerBrowserResultsViewModel _browserResultsViewModel;
        /// <summary>
        /// Holds the last actionable result opened through GoToSpecificResults. It is not cleared
        /// on returning to the overview, so the dismiss light box can still see the previously
        /// viewed result.
        /// </summary>
        private IMultiScannerActionableResultsViewModel _currentResultsViewModel;
        /// <summary>
        /// Null both before the recommendations start and after the last one has been passed.
        /// GoToNextRecommendations relies on this null to tell the first visit apart from
        /// advancing.
        /// </summary>
        private IOnboardingScanRecommendationsViewModel _currentRecommendationViewModel;
        /// <summary>
        /// Fixed at construction and walked in insertion order. It can be empty, in which case the
        /// recommendation stage completes at once.
        /// </summary>
        private readonly List<IOnboardingScanRecommendationsViewModel> _recommendationViewModels;
        /// <summary>
        /// Built once on first use and then reused, so every return to the overview shows the same
        /// view instance bound to this view model.
        /// </summary>
        private readonly LazyUI _summaryUi;
        private LazyUI _resultsUi;
        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly OnboardingScanViewModel _onboardingScanViewModel;
        /// <summary>
        /// Kept so the same notification instance passed to the tray balloon can also be handed to
        /// the separate results window.
        /// </summary>
        private GUI.View.Notifications.OnboardingScanComplete _onboardingScanComplete;
        private bool _isComplete;

        #endregion
        #region Ctor

        /// <summary>
        /// Recommendations are added only when the suite menu is enabled. The adblock page also
        /// needs its own brand flag, so the order is always the mobile download page, then the
        /// optional adblock page.
        /// </summary>
        public OnboardingScanResultsViewModel(MainWindowViewModel mainWindowViewModel, OnboardingScanViewModel onboardingScanViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
            _onboardingScanViewModel = onboardingScanViewModel;
            _recommendationViewModels = new();

            if (Loadable<Config>.Instance.IncludeSuiteMenu)
            {
                _recommendationViewModels.Add(new OnboardingScanDownloadMobileViewModel());
                if (Brand.Config.IncludeAdblockForZensaRel)
                {
                    _recommendationViewModels.Add(new OnboardingScanInstallAdblockViewModel(mainWindowViewModel));
                }
            }

            ViewSpecificResultsCommand = new RelayCommand(GoToSpecificResults);
            // Dismissing from the overview skips any remaining results and goes straight to the
            // recommendation sequence.
            DismissButtonCommand = new RelayCommand((obj) =>
            {
                MetricGeezer.Send((p) => p.OnBehaviourInteract("Navigation bar", "VIEW ON-BOARDING SCAN RESULTS", "Omni results dismiss notification"));
                GoToNextRecommendations();
            });
            ResolveButtonCommand = new RelayCommand(Resolve);

            // The overview view binds back to this instance, so its buttons reach the commands
            // defined here.
            _summaryUi = new LazyUI(() => new MultiScannerOverview { DataContext = this });

            foreach (var r in _recommendationViewModels)
            {
                // Both events of every recommendation advance to the next page. This means
                // "return" also moves forward rather than going back to the overview.
                r.GoToNextRecommendation += (vm) => GoToNextRecommendations();
                r.Return += (vm) => GoToNextRecommendations();
            }

            // Translatables resolve their text when read, so a language change only needs to raise
            // change notifications and ask the child view models to refresh their own strings.
            L.LocaleChanged += (s, e) =>
            {
                OnPropertyChanged(new[] { nameof(HeaderText), nameof(MessageText), nameof(DismissButtonText), nameof(ResolveButtonText) });
                ResultViewModels?.ForEach(p => { p?.InvalidateLocale(); p?.OverviewItem?.InvalidateLocale(); });
                _recommendationViewModels?.ForEach(p => p.InvalidateLocale());
            };
        }

        #endregion

        #region Public properties
        #region Overview Model

        public SwishTextColour SwishColour
        {
            get => _swishColor;
            set
            {
                if (_swishColor == value) return;
                _swishColor = value;
                OnPropertyChanged(nameof(SwishColour));
            }
        }

        /// <summary>
        /// Starts with a placeholder and is replaced in ProcessResults. Equals avoids raising a
        /// change notification when the same translatable is assigned again.
        /// </summary>
        private ITranslatable _headerText = L._I("Starting..."); public ITranslatable HeaderText { get => _headerText; set { if (Equals(_headerText, value)) return; _headerText = value; OnPropertyChanged(nameof(HeaderText)); } }
        /// <summary>
        /// The brand name is supplied through a lambda, so it is evaluated when the text is
        /// translated rather than once at construction.
        /// </summary>
        private ITranslatable _messageText = L._I("{0} is checking your device for hidden dangers.", () => L.Args(Loadable<Config>.Instance.BrandDisplayName)); public ITranslatable MessageText { get => _messageText; set { if (Equals(_messageText, value)) return; _messageText = value; OnPropertyChanged(nameof(MessageText)); } }

        public ITranslatable DismissButtonText { get; } = L._I("Dismiss");
        public bool IsResolveButtonEnabled => true;
        /// <summary>
        /// Always false, so the overview never shows a dismiss button bound to this property.
        /// </summary>
        public bool ShowingDismissButton { get; } = false;
        public ITranslatable ResolveButtonText { get; } = L._I("Resolve all issues");
        public ICommand DismissButtonCommand { get; }
        public ICommand ResolveButtonCommand { get; }

        /// <summary>
        /// Set once per ProcessResults call. The antivirus result is always first, followed by the
        /// sorted clean-up categories.
        /// </summary>
        public List<IMultiScannerResultsViewModel> ResultViewModels
        {
            get => _resultViewModels;
            private set
            {
                if (Equals(_resultViewModels, value)) return;
                _resultViewModels = value;
                OnPropertyChanged(nameof(ResultViewModels));
            }
        }

        public IMultiScannerResultsViewModel SelectedResultViewModel
        {
            get => _selectedResultViewModel;
            set
            {
                if (Equals(_selectedResultViewModel, value)) return;
                _selectedResultViewModel = value;
                OnPropertyChanged(nameof(SelectedResultViewModel));
            }
        }

        public ICommand ViewSpecificResultsCommand { get; }

        public MultiScannerOnboardAntivirusResultsViewModel AntivirusResultsViewModel
        {
            get => _antivirusResultsViewModel;
            private set
            {
                if (Equals(_antivirusResultsViewModel, value)) return;
                _antivirusResultsViewModel = value;
                OnPropertyChanged(nameof(AntivirusResultsViewModel));
            }
        }

        public MultiScannerJunkResultsViewModel JunkResultsViewModel
        {
            get => _junkResultsViewModel;
            private set
            {
                if (Equals(_junkResultsViewModel, value)) return;
                _junkResultsViewModel = value;
                OnPropertyChanged(nameof(JunkResultsViewModel));
            }
        }

        public MultiScannerTrackingCookieResultsViewModel TrackingCookiesResultsViewModel
        {
            get => _trackingCookiesResultsViewModel;
            private set
            {
                if (Equals(_trackingCookiesResultsViewModel, value)) return;
                _trackingCookiesResultsViewModel = value;
                OnPropertyChanged(nameof(TrackingCookiesResultsViewModel));
            }
        }

        public MultiScannerStartupProgramsResultsViewModel StartupProgramsResultsViewModel
        {
            get => _startupProgramsResultsViewModel;
            private set
            {
                if (Equals(_startupProgramsResultsViewModel, value)) return;
                _startupProgramsResultsViewModel = value;
                OnPropertyChanged(nameof(StartupProgramsResultsViewModel));
            }
        }

        public MultiScannerBrowserResultsViewModel BrowserResultsViewModel
        {
            get => _browserResultsViewModel;
            private set
            {
                if (Equals(_browserResultsViewModel, value)) return;
                _browserResultsViewModel = value;
                OnPropertyChanged(nameof(BrowserResultsViewModel));
            }
        }

        /// <summary>
        /// Raising the extra notification keeps any binding on that name in step with the content
        /// currently displayed.
        /// </summary>
        public LazyUI ResultsUi
        {
            get => _resultsUi;
            private set
            {
                if (Equals(_resultsUi, value)) return;
                _resultsUi = value;
                OnPropertyChanged(nameof(ResultsUi));
                OnPropertyChanged("IsResolveButtonVisible");
            }
        }
        /// <summary>
        /// Becomes true only through MarkOnboardingScanComplete and is never reset to false here.
        /// </summary>
        public bool IsComplete
        {
            get => _isComplete;
            private set
            {
                if (_isComplete == value)
                {
                	return;
                }

                _isComplete = value;
                OnPropertyChanged(nameof(IsComplete));
            }
        }

        #endregion

        #endregion

        #region Internal methods

        /// <summary>
        /// Runs the whole setup in order: create the category view models, order them, set the
        /// headline, then wire up navigation. The headline must come first because it counts issues
        /// before the antivirus result is inserted into the list.
        /// </summary>
        internal void ProcessResults(OnboardingScanResult results)
        {
        	MetricGeezer.Send((p) => p.OnBehaviourInteract("Navigation bar", "VIEW ON-BOARDING SCAN RESULTS", "Omni Results view shown"));
            #region Process result view models

            this.AntivirusResultsViewModel = new MultiScannerOnboardAntivirusResultsViewModel(_mainWindowViewModel, results.MalwareScan);

            // The clean-up factory methods can return null, for example when a category was not
            // scanned. Later steps filter out the nulls or check for them.
            this.JunkResultsViewModel = results.CleanUpResults.CreateJunkViewModel(_mainWindowViewModel, fromOnboardingScan: true);
            this.TrackingCookiesResultsViewModel = results.CleanUpResults.CreateTrackingCookiesViewModel(_mainWindowViewModel, fromOnboardingScan: true);
            this.StartupProgramsResultsViewModel = results.CleanUpResults.CreateStartupProgramsViewModel(_mainWindowViewModel, fromOnboardingScan: true);
            this.BrowserResultsViewModel = results.CleanUpResults.CreateBrowsersViewModel(_mainWindowViewModel, fromOnboardingScan: true);

            Log.Info(LogCat, "All result viewmodels processed");
            #endregion
            
            #region Get the list of scanners to show (and what order)
            
            // Only these three categories are sorted. Startup programs are added after sorting and
            // antivirus is added at the front later on.
            var baseList = new List<IMultiScannerResultsViewModel>()
            {
                this.JunkResultsViewModel,
                this.TrackingCookiesResultsViewModel,
                this.BrowserResultsViewModel
            };

            // Categories with results come first, then each group is ordered by PriorityIndex. For
            // example, Junk (no results, priority 0), Cookies (results, priority 2) and Browser
            // (results, priority 1) sort to Browser, Cookies, Junk.
            var itemsToDisplay = baseList
                .Where(p => p != null)
                .Select(p => p as IMultiScannerResultsViewModel)
                .OrderByDescending(p => p.OverviewItem.HasResults)
                .ThenBy(p => p.OverviewItem.PriorityIndex)
                .ToList();

            // Startup programs always go last, whether or not they have results. Continuing the
            // example, the list becomes Browser, Cookies, Junk, Startup.
            if (this.StartupProgramsResultsViewModel != null)
            {
                itemsToDisplay.Add(this.StartupProgramsResultsViewModel);
            }

            // Counts categories that have results, not individual items. Two categories holding 40
            // junk files and 3 cookies give 2.
            var totalCleanupIssues = itemsToDisplay
                .Where(p => p.OverviewItem.HasResults)
                .Count();
            
            #endregion

            #region Set headline stuff + fields
            
            // The colour depends on malware only, while the header branch below also counts
            // potentially unwanted programs. A scan with only such programs therefore gets a
            // threats header shown in green.
            this.SwishColour = results.MalwareScan.HasMalware ? SwishTextColour.Red : SwishTextColour.Green;
            
            // In the first text, {0} wraps the highlighted segment, {1} is the clean-up category
            // count and {2} is the malware count. With 3 threats and 2 categories it reads "3
            // threats and 2 issues found".
            if (results.MalwareScan.HasMalwareOrPua)
            {
                this.HeaderText = totalCleanupIssues > 0
                    ? L._I("{0}{2} threats{0} and {0}{1} issues{0} found", () => L.Args(SwishTextShape.DefaultSwitchCharacter, totalCleanupIssues, results.MalwareScan.MalwareCount))
                    : L._I("{0}Threats Found{0}", () => L.Args(SwishTextShape.DefaultSwitchCharacter));
            }
            else if (totalCleanupIssues > 0)
            {
                // The plural-aware lookup receives the count separately from the format arguments,
                // so the plural form can be chosen from totalCleanupIssues.
                this.HeaderText = L._IP(
                    "{0}No Threats, {1} Issues Found{0}",
                    "{0}No Threats, {1} Issues Found{0}",
                    () => totalCleanupIssues,
                    () => L.Args(SwishTextShape.DefaultSwitchCharacter, totalCleanupIssues)
                );
            }
            else
            {
                // Both the threat and issue counts show as zero here. The count delegate still
                // drives the plural selection.
                int none = 0;
                this.HeaderText = L._IP(
                    "{0}{1} Threats, {1} Issues Found{0}",
                    "{0}{1} Threats, {1} Issue Found{0}",
                    () => none,
                    () => L.Args(SwishTextShape.DefaultSwitchCharacter, none)
                );
            }
            
            Log.Info(LogCat, "Setup all fields to latest states");
            #endregion

            #region Finish

            // Antivirus is inserted only after the issue count is taken, so it never counts as a
            // clean-up issue, yet it still appears first in the list.
            itemsToDisplay.Insert(0, this.AntivirusResultsViewModel);
            this.ResultViewModels = itemsToDisplay;

            Log.Info(LogCat, "Doing overview items icons");

            // Only actionable result view models get a pending icon and navigation events. The
            // handlers are attached once per view model, and these view models are created fresh
            // on each ProcessResults call.
            foreach(var vm in this.ResultViewModels.OfType<IMultiScannerActionableResultsViewModel>())
            {
                vm.OverviewItem.ExclamationIcon = vm.OverviewItem.HasResults
                    ? MultiScannerItemExclamationType.Pending
                    : MultiScannerItemExclamationType.None;
                
                vm.ReturnToOverviewList += ResultViewModel_ReturnToOverviewList;
                vm.GoToNextScannerResults += ResultViewModel_GoToNextScannerResults;
                vm.ShowingReturnButton = true;
            }

            Log.Info(LogCat, "Finished overview items icons");
            Log.Info(LogCat, "Setting selected view model");
            // The selection is made before showing the overview, so the overview opens with the
            // unfinished antivirus result, or the first unfinished category, already highlighted.
            this.SelectedResultViewModel = this.GetNextScanner();
            
            Log.Info(LogCat, "Setting result UserControl");
            // Showing the overview also resets _uiState to Overview.
            this.ShowOverviewList();
            #endregion
            
            #region Extra Free User Scan Stuff

            // Users without an active paid account also get a tray balloon and the standalone
            // results window, both built around the same notification instance.
            if (!ServiceState.Account.IsPaidAndNotExpired)
            {
                this._onboardingScanComplete = new GUI.View.Notifications.OnboardingScanComplete(_mainWindowViewModel, results.MalwareScan.MalwareCount);
                _mainWindowViewModel.TrayIcon.ShowCustomBalloon(this._onboardingScanComplete, PopupAnimation.Slide);
                this._mainWindowViewModel.ShowOnboardingScanResultsWindow(results, null, this._onboardingScanComplete);
            }

            #endregion
            MetricGeezer.Send((p) => p.OnBehaviourInteract("Navigation bar", "VIEW ON-BOARDING SCAN RESULTS", "OnboardingScan view initialized"));
        }

        #endregion
        #region Event handlers

        /// <summary>
        /// Advancing from a result goes through DoNext, which skips the result being left.
        /// </summary>
        private void ResultViewModel_GoToNextScannerResults(IMultiScannerActionableResultsViewModel vm)
        {
            DoNext(vm);
        }

        /// <summary>
        /// The pending icon is cleared only when removal has finished, so a result the user left
        /// part-way still shows as pending in the overview.
        /// </summary>
        private void ResultViewModel_ReturnToOverviewList(IMultiScannerActionableResultsViewModel vm)
        {
            if (vm != null && vm.IsRemovingOrRemovedFinished)
            {
                vm.OverviewItem.ExclamationIcon = MultiScannerItemExclamationType.None;
            }

            SelectedResultViewModel = GetNextScanner();
            ShowOverviewList();
        }

        /// <summary>
        /// Get the "next" scanner view model in the list 
        /// </summary>
        /// <param name="lastResultsVm">Optional param. If supplied, will exclude this view model. This is helpful if you've just finished a result and want the next available unfinished one.</param>
        /// <returns></returns>
        private IMultiScannerResultsViewModel GetNextScanner(IMultiScannerActionableResultsViewModel lastResultsVm = null)
        {
            // An unfinished antivirus result always takes precedence. After that, the first
            // actionable result, other than lastResultsVm, that still has unremoved items is
            // chosen, in ResultViewModels order. Null means every result is done, and DoNext then
            // moves on to the recommendations.
            if (!this.AntivirusResultsViewModel.ActionCompleted)
            {
                //Always show AV first if it's unfinished
                return AntivirusResultsViewModel;
            }

            return ResultViewModels
                .OfType<IMultiScannerActionableResultsViewModel>()
                .Where(p => !p.HasFinishedRemovingOrNoResults && p != lastResultsVm)
                .FirstOrDefault();
        }

        /// <summary>
        /// Receives the command parameter from the overview. Anything that is not an actionable
        /// result view model falls back to showing the overview.
        /// </summary>
        private void GoToSpecificResults(object parameter)
        {
            var resultViewModel = parameter as IMultiScannerActionableResultsViewModel;
            
            if (resultViewModel == null)
            {
                Log.Info(LogCat, "Don't know how to handle param of type: " + parameter?.GetType().FullName);
                ResultsUi = _summaryUi;
                this._uiState = CurrentUiState.Overview;
                return ;
            }

            // The same query GetNextScanner runs, minus the antivirus precedence check. It only
            // decides the label of this result's Next button.
            var nextSpecific = ResultViewModels
                .OfType<IMultiScannerActionableResultsViewModel>()
                .Where(p => !p.HasFinishedRemovingOrNoResults && p != resultViewModel)
                .FirstOrDefault();
            // When no other unfinished result remains, the button reads "Next" if recommendations
            // follow, or "Overview" if none are configured. Otherwise it takes its text from the
            // next result.
            resultViewModel.NextText = nextSpecific == null
                ? _recommendationViewModels.Count > 0
                    ? L._I("Next")
                    : L._I("Overview")
                : nextSpecific.NextTextSource;
            // Displays the result's own view and records it, so the dismiss light box and DoNext
            // know which result is open.
            ResultsUi = resultViewModel.ResultsUi;
            _currentResultsViewModel = resultViewModel;
            _uiState = CurrentUiState.IndividualResult;

            if (resultViewModel != null)
            {
                MetricGeezer.Send((p) => p.OnBehaviourInteract(
                    "Navigation bar", 
                    "VIEW ON-BOARDING SCAN RESULTS", 
                    "Omni Results, viewing " + resultViewModel.AnalyticsUniqueName + " listview"));
            }
        }

        /// <summary>
        /// Static, so the upgrade login is opened at most once per process, even across several
        /// instances of this view model.
        /// </summary>
        private static bool loggedIntoSsUrlUPGRADE = false;
        /// <summary>
        /// Resolve all issues does not act on the results itself. It opens the upgrade page at most
        /// once for unpaid accounts, then moves to the next unfinished result or on to the
        /// recommendations.
        /// </summary>
        private void Resolve(object parameter)
        {
            // Checks IsPaid, while ProcessResults checks IsPaidAndNotExpired. An account that is
            // paid but expired therefore sees the free-user notification but never gets this
            // upgrade page.
            if (!ServiceState.Account.IsPaid && !loggedIntoSsUrlUPGRADE)
            {
                //why do a login here? this is an upgrade page, just want to prefil the email. This works whether they're logged in or not.
                loggedIntoSsUrlUPGRADE = true;
                // The task is discarded on purpose, so navigation continues without waiting for
                // the website call.
                _ = WebLinks.LoginToWebsiteAsync(
                    new WebAnalyticsInfo(false, SS_URL.UPGRADE, "VIEW ON-BOARDING SCAN RESULTS", "Upgrade in onboarding scan results"),
                    SS_URL_ORIGIN.ONBOARDING_RESOLVE,
                    SS_URL_ACTION.NONE);
            }
            MetricGeezer.Send((p) => p.OnBehaviourInteract("Navigation bar", "VIEW ON-BOARDING SCAN RESULTS", "Resolve in Omni results"));
            DoNext(null);
        }

        /// <summary>
        /// Shared step for advancing: a null view model means nothing is excluded. The result just
        /// left is skipped even if it is unfinished, so Next never reopens the same page.
        /// </summary>
        private void DoNext(IMultiScannerActionableResultsViewModel vm)
        {
            if (vm != null && vm.IsRemovingOrRemovedFinished)
            {
                vm.OverviewItem.ExclamationIcon = MultiScannerItemExclamationType.None;
            }

            // A null result here means every actionable result is finished or excluded, so the
            // flow moves on to the recommendations.
            var nextVm = GetNextScanner(vm);

            if (nextVm != null)
            {
                GoToSpecificResults(nextVm);
            }
            else
            {
                GoToNextRecommendations();
            }
        }

        #endregion

        /// <summary>
        /// The parameter lets this method be used as a command target. It is ignored.
        /// </summary>
        public void ShowOverviewList(object parameter = null)
        {
            ResultsUi = _summaryUi;
            _uiState = CurrentUiState.Overview;
        }

        /// <summary>
        /// Advances through _recommendationViewModels one page per call. When none remain, or the
        /// list is empty, the onboarding scan is marked complete.
        /// </summary>
        private void GoToNextRecommendations()
        {
            if (_currentRecommendationViewModel == null)
            {
                //First time here
                _uiState = CurrentUiState.Recommendation;
                MetricGeezer.Send((p) => p.OnBehaviourInteract("Navigation bar", "VIEW ON-BOARDING SCAN RESULTS", "View recommendations in omni results"));
                _currentRecommendationViewModel = _recommendationViewModels.FirstOrDefault();
            }
            else
            {
                //Get next VM
                var indx = _recommendationViewModels.IndexOf(_currentRecommendationViewModel);
                // With two pages, the first call shows index 0, the second shows index 1, and the
                // third finds no index 2, sets null and completes.
                if (indx > -1 && indx + 1 < _recommendationViewModels.Count)
                {
                    _currentRecommendationViewModel = _recommendationViewModels[indx + 1];
                }
                else
                {
                    _currentRecommendationViewModel = null;
                }
            }

            if (_currentRecommendationViewModel != null)
            {
                ResultsUi = _currentRecommendationViewModel.View;
                MetricGeezer.Send((p) => p.OnBehaviourInteract("Navigation bar", "VIEW ON-BOARDING SCAN RESULTS", "View recommendation in omni results viewing " + _currentRecommendationViewModel.AnalyticsUniqueName));
            }
            else
            {
                // Passes false because reaching the end of the recommendations counts as finishing
                // normally, not dismissing early.
                MarkOnboardingScanComplete(false);
            }
        }

        /// <summary>
        /// Ends the flow: it records the analytics event, re-enables navigation, returns to the
        /// home view, disposes every recommendation, and releases the waiting background worker.
        /// </summary>
        private void MarkOnboardingScanComplete(bool dismissedEarly)
        {
            IsComplete = true;

            var props = new Dictionary<string, object>()
            {
                { "dismissed_early", dismissedEarly }
            };

            MetricGeezer.Send((p) => p.OnBehaviourInteract("Navigation bar", "VIEW ON-BOARDING SCAN RESULTS", "Onboarding scan complete", "", props));

            // Navigation is re-enabled before switching views, so the home view opens with a
            // usable navigation bar.
            _mainWindowViewModel.IsNavigationBarEnabled = true;
            _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.HomeViewModel, _mainWindowViewModel.HomeViewModel.StatusFlyoutMenuViewModel);

            // Recommendations are disposed after the view switch, once their views are no longer
            // displayed.
            _recommendationViewModels?.ForEach(p => p.Dispose());

            // Signalling is the last step. A failure is logged rather than thrown, so it cannot
            // undo the completion already shown to the user.
            try
            {
                Log.Info(LogCat, "Signalling background worker that is should finish up");
                _onboardingScanViewModel.OnboardingScanWaitHandle.Set();
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e);
            }
        }

        /// <summary>
        /// Builds a confirmation whose wording depends on _uiState. It offers two outcomes:
        /// continuing through the remaining results, or ending the whole onboarding scan as
        /// dismissed early.
        /// </summary>
        public void ShowDismissLightBox()
        {
            // The title follows the stage: overview, individual result, or otherwise
            // recommendation.
            var lightboxTitle = _uiState == CurrentUiState.Overview
                ? L._I("Leave your security scan results?")
                : _uiState == CurrentUiState.IndividualResult
                    ? L._I("Leave the threats still found?")
                    : L._I("Dismiss the recommendations?");

            ITranslatable lightboxMessage;
            // Recommendation pages get a fixed message. The other stages combine two translated
            // paragraphs into one translatable, separated by a blank line.
            if (_uiState == CurrentUiState.Recommendation)
            {
                lightboxMessage = L._I("If you dismiss the recommendations, you'll always be able to find them by clicking the {0} menu and going to the {1} section.", () => L.Args(Loadable<Config>.Instance.BrandDisplayName, Loadable<Config>.Instance.AdblockBrandDisplayName));
            }
            else
            {
                // The other issues are the clean-up categories with results, as the header counts them.
                var otherIssues = ResultViewModels?.Count(p => p.OverviewItem.HasResults) ?? 0;
                var viewingOverviewMessage = L._I("Changed your mind about resolving {0} and {1}? That's ok.", () => L.Args("malware", L._IP("{0} other issue{1}", "{0} other issues", () => otherIssues, () => L.Args(otherIssues, string.Empty)).Translation));
                var viewingIndResultMessage = _uiState == CurrentUiState.IndividualResult ? L._I("You will always be able to find its results by clicking {0} and going to {1}.") : L._I("You will always be able to address these items by clicking {0} and going to {1}.");
                lightboxMessage = (viewingOverviewMessage.Translation + Environment.NewLine + Environment.NewLine + viewingIndResultMessage.Translation).WrapAsTranslatable();
            }

            // The left button wording is chosen by stage in the same way as the title.
            var leftButtonText = _uiState == CurrentUiState.Overview
                ? L._I("Cancel")
                : _uiState == CurrentUiState.IndividualResult
                    ? L._I("No")
                    : L._I("Continue");
            var rightButtonText = "Yes, dismiss";
            var checkBoxInfo = LightBoxInfo.Empty();
            
            var lb = new ConfirmLightBox(
                lightboxTitle, 
                lightboxMessage, 
                leftButtonText, 
                null, 
                L._I("dismiss"), 
                () =>
                {
                    // The analytics label defaults to "Overview" and is replaced by the open
                    // recommendation or, failing that, the last opened result.
                    var buttonClicked = OnboardingScanResultsViewModel.CurrentUiState.Overview.ToString();
                    if (_currentRecommendationViewModel != null)
                    {
                        buttonClicked = "recommendation " + _currentRecommendationViewModel.AnalyticsUniqueName;
                    }
                    else if (_currentResultsViewModel != null)
                    {
                        buttonClicked = _currentResultsViewModel.AnalyticsUniqueName;
                    }
                        
                    var props = new Dictionary<string, object>()
                        {
                            { "button_clicked", buttonClicked }
                        };
                    MetricGeezer.Send((p) => p.OnBehaviourInteract("Navigation bar", "VIEW ON-BOARDING SCAN RESULTS", "Dismissing", "", props));

                    // Marking the open result as finished makes GetNextScanner and later queries
                    // skip it, even though its items were not removed.
                    if (_uiState == CurrentUiState.IndividualResult && _currentResultsViewModel != null)
                    {
                        _currentResultsViewModel.HasFinishedRemoving = true;
                    }
                    
                    // Goes through DoNext with the current result, which may be null or a result
                    // left earlier. From the overview, this moves to the next unfinished result or
                    // on to the recommendations.
                    ResultViewModel_GoToNextScannerResults(_currentResultsViewModel);
                }, //success
                () => MarkOnboardingScanComplete(true), //Skip action
                checkBoxInfo,
                null, GUI.View.LightBox.ConfirmButtonColour.Green,
                rightButtonText
            );

            _mainWindowViewModel.CurrentLightBox = checkBoxInfo;
        }
    }
}
