/*
 * Runs the clean-up scan as three stages (splash, scanning and results), with ViewState choosing
 * which lazily built view CurrentView returns. Each child view model is created on first access
 * and then reused. StartScan awaits the scan, hands its results to the results view model and
 * switches to Results. DismissResults returns to Splash and clears both the scanning state and the
 * results.
 */
using System;
using System.Threading.Tasks;
using GUI.Model;
using GUI.Util;
using Trinet.Core.IO.Ntfs;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using LazyUI = Utilizr.WPF.Util.LazyUI;

namespace GUI.ViewModel.Home
{
    public class CleanUpScanViewModel : ParentViewModel
    {
        #region Variables
        private CleanUpScanSplashViewModel _cleanUpScanSplashViewModel;
        private CleanUpScanScanningViewModel _scanningViewModel;
        private CleanUpScanResultsViewModel _resultsViewModel;
        private CleanUpScanViewModel.CleanUpScanViewState _viewState;

        public CleanUpScanSplashViewModel SplashViewModel => _cleanUpScanSplashViewModel ??= new CleanUpScanSplashViewModel(_mainWindowViewModel, this);

        public CleanUpScanScanningViewModel ScanningViewModel
        {
            get
            {
                if (_scanningViewModel is null)
                {
                    _scanningViewModel = new CleanUpScanScanningViewModel(_mainWindowViewModel);
                    // The handler is attached inside the null check, so it is wired exactly once,
                    // when the scanning view model is first created. From then on, every scan
                    // start moves the state to Scanning.
                    _scanningViewModel.ScanStarting += (s, e) => ViewState = CleanUpScanViewState.Scanning;
                }

                return _scanningViewModel;
            }
        }

        public CleanUpScanResultsViewModel ResultsViewModel => _resultsViewModel ??= new CleanUpScanResultsViewModel(_mainWindowViewModel, this);

        public bool IsScanning => ScanningViewModel.IsScanning;

        public CleanUpScanViewModel.CleanUpScanViewState ViewState
        {
            get
            {
                return _viewState;
            }
            set
            {
                if (_viewState == value)
                {
                    return;
                }

                _viewState = value;
                // CurrentView is derived from ViewState, so it must be announced too, or the
                // displayed view would not switch.
                OnPropertyChanged(nameof(ViewState), nameof(CurrentView));
            }
        }

        private readonly LazyUI _splashUI;
        private readonly LazyUI _scanningUI;
        private readonly LazyUI _resultsUI;

        private readonly MainWindowViewModel _mainWindowViewModel;

        public LazyUI CurrentView
        {
            get
            {
                switch (ViewState)
                {
                    case CleanUpScanViewState.Scanning:
                        return _scanningUI;
                    case CleanUpScanViewState.Results:
                        return _resultsUI;
                    // Splash, and any value outside the enum, shows the splash view.
                    default:
                        return _splashUI;
                }
            }
        }
        #endregion

        public CleanUpScanViewModel(MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
            // Each factory reads its child view model only when its view is built. A child view
            // model therefore need not exist until its stage is shown.
            _splashUI = new LazyUI(() => new View.Home.CleanUpScanSplash() { DataContext = SplashViewModel });
            _scanningUI = new LazyUI(() => new Controls.Progress { DataContext = ScanningViewModel });
            _resultsUI = new LazyUI(() => new View.Home.CleanUpScanResults { DataContext = ResultsViewModel });
        }

        public async Task StartScan(bool isScheduled = false)
        {
            // The Scanning state is set by the ScanStarting handler, not here; this await lasts
            // for the whole scan.
            var results = await ScanningViewModel.StartScan(isScheduled);

            ResultsViewModel.ProcessResults(results);

            ViewState = CleanUpScanViewState.Results;
        }

        public void DismissResults(object obj = null)
        {
            ViewState = CleanUpScanViewState.Splash;
            ScanningViewModel.Reset();
            ResultsViewModel.DisposeResults();
        }

        public enum CleanUpScanViewState
        {
            Splash,
            Scanning,
            Results
        }
    }
}
