/*
 * Holds the outcome of a finished cleanup scan and drives which results screen is shown.
 * ProcessResults turns a CleanUpResults into one view model per scanner category, sorts them and
 * shows a cached overview; it must run before Resolve, GetNextScanner or IsResolveButtonEnabled,
 * which read ResultViewModels. Actionable scanners raise events when their removal ends, and the
 * handlers either open the next pending scanner or return to the overview by swapping ResultsUi.
 * DisposeResults detaches those handlers and clears the per-category view models.
 */
using GUI.Model;
using GUI.View.Home;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Home
{
    /// <summary>
    /// Encapsulates cleanup scan results after it has completed.
    /// </summary>
    public class CleanUpScanResultsViewModel : ParentViewModel, IMultiScannerOverviewViewModel
    {
        /// <summary>
        /// Raised again from the LocaleChanged handler so bindings re-read the translated header.
        /// </summary>
        public Utilizr.Globalisation.ITranslatable HeaderText { get; } = L._I(Cleanup.S__S_Cleanup);

        private SwishTextColour _swishColour;
        public SwishTextColour SwishColour
        {
            get => _swishColour;
            set
            {
                if (_swishColour == value)
                    return;

                _swishColour = value;
                OnPropertyChanged(nameof(SwishColour));
            }
        }

        /// <summary>
        /// Follows the selected scanner's overview title and falls back to an empty translatable
        /// when nothing is selected or it has no overview item, so the binding never sees null.
        /// </summary>
        public ITranslatable MessageText => SelectedResultViewModel?.OverviewItem?.ParentTitle ?? string.Empty.WrapAsTranslatable();

        /// <summary>
        /// True while at least one actionable scanner still has results it has not finished
        /// removing; false when none are left or no actionable scanners exist.
        /// </summary>
        public bool IsResolveButtonEnabled => ResultViewModels.OfType<IMultiScannerActionableResultsViewModel>().Any(p => !p.HasFinishedRemovingOrNoResults);

        public ITranslatable DismissButtonText { get; } = L._I(Cleanup.Dismiss);

        public ICommand DismissButtonCommand { get; }

        public bool ShowingDismissButton { get; } = true;

        public ITranslatable ResolveButtonText { get; } = L._I(Cleanup.Resolve);

        public ICommand ResolveButtonCommand { get; }

        private List<IMultiScannerResultsViewModel> _resultViewModels;
        public List<IMultiScannerResultsViewModel> ResultViewModels
        {
            get => _resultViewModels;
            // Raises ResultsUi and HasResultViewModels rather than its own name, so views bound to
            // those are refreshed when the list is replaced.
            private set
            {
                if (Equals(_resultViewModels, value))
                    return;

                _resultViewModels = value;
                OnPropertyChanged(nameof(ResultsUi));
                OnPropertyChanged("HasResultViewModels");
            }
        }

        private IMultiScannerResultsViewModel _selectedResultViewModel;
        public IMultiScannerResultsViewModel SelectedResultViewModel
        {
            get => _selectedResultViewModel;
            // MessageText is derived from the selection, so it is raised here along with
            // IsLocalPart2VisibleToUser.
            set
            {
                if (Equals(_selectedResultViewModel, value))
                    return;

                _selectedResultViewModel = value;
                OnPropertyChanged(nameof(MessageText));
                OnPropertyChanged("IsLocalPart2VisibleToUser");
            }
        }

        public ICommand ViewSpecificResultsCommand { get; }

        private MultiScannerJunkResultsViewModel _junkResultsViewModel;
        public MultiScannerJunkResultsViewModel JunkResultsViewModel
        {
            get => _junkResultsViewModel;
            // Each per-category setter raises only its matching Has flag, which the overview uses
            // to decide whether that category is present.
            private set
            {
                if (Equals(_junkResultsViewModel, value))
                    return;

                _junkResultsViewModel = value;
                OnPropertyChanged("HasJunkResults");
            }
        }

        private MultiScannerTrackingCookieResultsViewModel _trackingCookiesResultsViewModel;
        public MultiScannerTrackingCookieResultsViewModel TrackingCookiesResultsViewModel
        {
            get => _trackingCookiesResultsViewModel;
            private set
            {
                if (Equals(_trackingCookiesResultsViewModel, value))
                    return;

                _trackingCookiesResultsViewModel = value;
                OnPropertyChanged("HasTrackingCookiesResults");
            }
        }

        private MultiScannerStartupProgramsResultsViewModel _startupProgramsResultsViewModel;
        public MultiScannerStartupProgramsResultsViewModel StartupProgramsResultsViewModel
        {
            get => _startupProgramsResultsViewModel;
            private set
            {
                if (Equals(_startupProgramsResultsViewModel, value))
                    return;

                _startupProgramsResultsViewModel = value;
                OnPropertyChanged("HasStartupProgramsResults");
            }
        }

        private MultiScannerBrowserResultsViewModel _browserResultsViewModel;
        public MultiScannerBrowserResultsViewModel BrowserResultsViewModel
        {
            get => _browserResultsViewModel;
            private set
            {
                if (Equals(_browserResultsViewModel, value))
                    return;

                _browserResultsViewModel = value;
                OnPropertyChanged("HasBrowserResults");
            }
        }

        private LazyUI _resultsUi;
        /// <summary>
        /// Holds whichever content is on screen: either the shared _summaryUi or one scanner's own
        /// ResultsUi. Swapping it also raises IsOverviewList.
        /// </summary>
        public LazyUI ResultsUi
        {
            get => _resultsUi;
            private set
            {
                if (Equals(_resultsUi, value))
                    return;

                _resultsUi = value;
                OnPropertyChanged(nameof(ResultsUi));
                OnPropertyChanged("IsOverviewList");
            }
        }

        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly CleanUpScanViewModel _cleanupScanViewModel;

        // Cached UI for the overview screen
        private readonly LazyUI _summaryUi;

        /// <summary>
        /// Initializes a new instance of the <see cref="CleanUpScanResultsViewModel"/> class.
        /// </summary>
        public CleanUpScanResultsViewModel(MainWindowViewModel mainWindowViewModel, CleanUpScanViewModel cleanupScanViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
            _cleanupScanViewModel = cleanupScanViewModel;

            DismissButtonCommand = new RelayCommand(_cleanupScanViewModel.DismissResults);
            ViewSpecificResultsCommand = new RelayCommand(GoToSpecificResults);
            ResolveButtonCommand = new RelayCommand(Resolve);
            // The overview view is built lazily with this object as its DataContext and reused by
            // every ShowOverviewList call.
            _summaryUi = new LazyUI(() => new MultiScannerOverview { DataContext = this });

            // On a language change the fixed texts are raised again, and each result view model
            // and its overview item are told to refresh; the null checks cover a change before
            // ProcessResults has filled the list.
            L.LocaleChanged += (s, e) =>
            {
                OnPropertyChanged(nameof(HeaderText));
                OnPropertyChanged(nameof(MessageText));
                OnPropertyChanged(nameof(DismissButtonText));
                OnPropertyChanged(nameof(ResolveButtonText));

                ResultViewModels?.ForEach(p =>
                {
                    p?.InvalidateLocale();
                    p?.OverviewItem?.InvalidateLocale();
                });
            };
        }

        internal void ProcessResults(CleanUpResults results)
        {
            // Any of these may return null; those categories are filtered out below.
            JunkResultsViewModel = results.CreateJunkViewModel(_mainWindowViewModel, false);
            TrackingCookiesResultsViewModel = results.CreateTrackingCookiesViewModel(_mainWindowViewModel, false);
            StartupProgramsResultsViewModel = results.CreateStartupProgramsViewModel(_mainWindowViewModel, false);
            BrowserResultsViewModel = results.CreateBrowsersViewModel(_mainWindowViewModel, false);

            var scanResults = new List<IMultiScannerResultsViewModel>()
            {
                JunkResultsViewModel,
                TrackingCookiesResultsViewModel,
                StartupProgramsResultsViewModel,
                BrowserResultsViewModel,
            }.Where(p => p != null);

            // Scanners with results come first, then ascending PriorityIndex. Example: junk
            // (results, priority 2), browser (results, 0), cookies (none, 1) ends up as browser,
            // junk, cookies.
            ResultViewModels = scanResults
                .OrderByDescending(p => p.OverviewItem.HasResults)
                .ThenBy(p => p.OverviewItem.PriorityIndex)
                .ToList();

            // Only actionable scanners get the navigation handlers and the return button; the
            // others are shown in the list only.
            foreach (var vm in ResultViewModels.OfType<IMultiScannerActionableResultsViewModel>())
            {
                vm.ReturnToOverviewList += ResultViewModel_ReturnToOverviewList;
                vm.GoToNextScannerResults += ResultViewModel_GoToNextScannerResults;
                vm.ShowingReturnButton = true;
            }

            // Preselects the first pending scanner so the overview highlights it.
            SelectedResultViewModel = GetNextScanner();

            // Show the overview screen so the user can see everything
            ShowOverviewList();
        }

        /// <summary>
        /// Called after the current scanner has completed its removal.
        /// </summary>
        private void ResultViewModel_GoToNextScannerResults(IMultiScannerActionableResultsViewModel vm)
        {
            // The sender is ignored; the next pending scanner is looked up afresh, and a null
            // result makes GoToSpecificResults fall back to the overview.
            GoToSpecificResults(GetNextScanner());
        }

        /// <summary>
        /// Called after the current scanner has completed its removal and the user clicks the "return" button.
        /// </summary>
        private void ResultViewModel_ReturnToOverviewList(IMultiScannerActionableResultsViewModel vm)
        {
            // Set the next scanner to be selected so it shows up in the summary screen as such
            SelectedResultViewModel = GetNextScanner();

            // Always lands on the overview, even when another scanner is still pending.
            ShowOverviewList();
        }

        private IMultiScannerActionableResultsViewModel GetNextScanner()
        {
            // Picks the first actionable scanner, in the sorted order, that still has results left
            // to remove; null when none remain.
            var nextToBeRemoved = ResultViewModels
                .OfType<IMultiScannerActionableResultsViewModel>()
                .Where(p => !p.HasFinishedRemovingOrNoResults)
                .FirstOrDefault();

            // Uses HasFinishedRemoving, not the OrNoResults variant. All returns true on an empty
            // sequence, so with no actionable scanners this branch also runs. It changes the
            // selection and the screen as a side effect, which callers then build on.
            if (ResultViewModels.OfType<IMultiScannerActionableResultsViewModel>().All(x => x.HasFinishedRemoving))
            {
                // Done with everything, return the user to the overview list
                SelectedResultViewModel = nextToBeRemoved;
                ShowOverviewList();
            }

            return nextToBeRemoved;
        }

        private void GoToSpecificResults(object parameter)
        {
            // A null or non-actionable parameter, such as from ViewSpecificResultsCommand, sends
            // the user back to the overview.
            var resultViewModel = parameter as IMultiScannerActionableResultsViewModel;

            if (resultViewModel == null)
            {
                // Return to the list
                ShowOverviewList();
                return;
            }

            // Define the "Next" text so it shows up while we're right here looking at the current scanner.
            var nextItem = ResultViewModels
                .OfType<IMultiScannerActionableResultsViewModel>()
                .Where(p => !p.HasFinishedRemovingOrNoResults)
                .Where(p => p != resultViewModel)
                .FirstOrDefault();

            // With nothing left, the next text becomes the translated ScanResults_AllFinished
            // string.
            resultViewModel.NextText = nextItem == null ? L._I("ScanResults_AllFinished") : nextItem.NextTextSource;
            // Switching to the scanner's own UI raises IsOverviewList through the ResultsUi
            // setter.
            ResultsUi = resultViewModel.ResultsUi;
        }

        private void Resolve(object parameter)
        {
            // Opens the first pending scanner, or the overview when GetNextScanner finds none.
            GoToSpecificResults(GetNextScanner());
        }

        public void ShowOverviewList(object parameter = null)
        {
            // The parameter is ignored; the cached overview is reused rather than rebuilt.
            ResultsUi = _summaryUi;
        }

        public void DisposeResults()
        {
            // Handlers are removed from the same actionable instances they were added to in
            // ProcessResults, so those view models no longer call back into this object.
            ResultViewModels?.ForEach(p =>
            {
                if (p is IMultiScannerActionableResultsViewModel actionable)
                {
                    actionable.ReturnToOverviewList -= ResultViewModel_ReturnToOverviewList;
                    actionable.GoToNextScannerResults -= ResultViewModel_GoToNextScannerResults;
                }
            });

            // Clearing these raises each Has flag. ResultViewModels and ResultsUi keep their
            // current values.
            JunkResultsViewModel = null;
            TrackingCookiesResultsViewModel = null;
            StartupProgramsResultsViewModel = null;
            BrowserResultsViewModel = null;
        }
    }
}
