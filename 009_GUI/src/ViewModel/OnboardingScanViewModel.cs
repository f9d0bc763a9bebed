/*
 * Runs the onboarding scan screen. It keeps two lazily built views, one for scan progress and one
 * for results, and `UiState` picks which one `CurrentView` shows. `StartScan` switches to the
 * scanning view and awaits `DoScan` on the scanning view model. It then hands the results to the
 * results view model on the UI dispatcher and switches to the results view. Both child view models
 * get this instance as their parent, and `KeepWindowOpen` uses the current state to decide whether
 * a close should be held back.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GUI.Controls;
using GUI.Model;
using GUI.View.Home;
using GUI.ViewModel.Home;
using Microsoft.Win32;
using Newtonsoft.Json;
using Utilizr;
using Utilizr.Logging;
using Utilizr.Win;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;
using Application = System.Windows.Application;

namespace GUI.ViewModel
{
    public class OnboardingScanViewModel : ParentViewModel
    {
        public enum OnboardingScanState
        {
            Scanning,
            Results
        }

        public OnboardingScanState UiState
        {
            get => _uiState;
            set
            {
                if (_uiState == value)
                    return;
                _uiState = value;
                // `CurrentView` is derived from `UiState`, so raising its change here is what
                // makes bindings swap the displayed view.
                OnPropertyChanged(nameof(UiState));
                OnPropertyChanged(nameof(CurrentView));
            }
        }
        private OnboardingScanState _uiState;

        private readonly LazyUI _scanningUi;
        private readonly LazyUI _resultsUi;

        private readonly MainWindowViewModel _mainWindowViewModel;

        public LazyUI CurrentView
        {
            get
            {
                switch (UiState)
                {
                    case OnboardingScanState.Results:
                        return _resultsUi;
                    case OnboardingScanState.Scanning:
                    // Any unrecognised state falls back to the scanning view.
                    default:
                        return _scanningUi;
                }
            }
        }

        public OnboardingScanScanningViewModel ScanningViewModel{ get; }
        public OnboardingScanResultsViewModel ResultsViewModel{ get; }

        public bool IsComplete => ResultsViewModel.IsComplete;

        public ManualResetEvent OnboardingScanWaitHandle { get; }

        public OnboardingScanViewModel(MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
            // Created unsignalled, and nothing in this class signals it.
            OnboardingScanWaitHandle = new ManualResetEvent(false);

            ScanningViewModel = new OnboardingScanScanningViewModel(_mainWindowViewModel, this);
            ResultsViewModel = new OnboardingScanResultsViewModel(_mainWindowViewModel, this);

            _scanningUi = new LazyUI(() => new Controls.Progress { DataContext = ScanningViewModel });
            _resultsUi = new LazyUI(() => new OnboardingScanResults{ DataContext = ResultsViewModel });
        }

        /// <summary>
        /// The null-conditional chain makes this a no-op if the progress view model has not been
        /// created.
        /// </summary>
        public void InvalidateLocale() => ScanningViewModel?.ProgressViewModel?.InvalidateLocale();

        public async Task StartScan()
        {
            UiState = OnboardingScanState.Scanning;

            var results = await ScanningViewModel.DoScan();

            // The results are processed and the state is switched on the UI dispatcher, because
            // the results view model feeds bound UI.
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                ResultsViewModel.ProcessResults(results);
                UiState = OnboardingScanState.Results;
            });
        }

        /// <summary>
        /// Returns true only in the Results state when `IsComplete` is false, and shows the dismiss
        /// light box first; during scanning, or once complete, the window may close.
        /// </summary>
        public bool KeepWindowOpen()
        {
            if (UiState == OnboardingScanState.Scanning)
                return false;

            if (IsComplete)
                return false;

            ResultsViewModel.ShowDismissLightBox();

            return true;
        }
    }
}
