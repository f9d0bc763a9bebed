/*
 * Wraps an on-demand malware scan's progress summary as an onboarding antivirus overview item and
 * exposes it, with localisable texts, to a multi-scanner results view. The view model only reports
 * results and does not assign any action of its own, and InvalidateLocale re-notifies the text
 * bindings after a language change.
 */
using Utilizr.Globalisation;
using Utilizr.WPF;
using GUI.Util;
using Ipc.Protos;
using Ipc.Protos.Antivirus;
using System.Windows.Input;
using GUI.Model;
using Ipc.Protos.StartupPrograms;
using GUI.Windows;
using GUI.View.Home;
using Utilizr.WPF.Util;
using Utilizr.Logging;

namespace GUI.ViewModel.Home
{
    public class MultiScannerOnboardAntivirusResultsViewModel : ParentViewModel, IMultiScannerSummaryResultsViewModel
    {
        private readonly MainWindowViewModel _mainWindowViewModel;

        public IMultiScannerOverviewItem OverviewItem { get; }
        public ICommand ActionCommand { get; }
        public ITranslatable ActionButtonText { get; }
        /// <summary>
        /// The reveal prompt appears only when the overview item reports results; otherwise it is
        /// null.
        /// </summary>
        public ITranslatable ActionCompletedText => OverviewItem.HasResults ? L._I(T.ClickToRevealMalwareResults) : null;
        /// <summary>
        /// Starts true, and the setter raises change notification only when the value actually
        /// changes.
        /// </summary>
        private bool _actionCompleted = true;
        public bool ActionCompleted
        {
            get => _actionCompleted;
            set
            {
                if (_actionCompleted == value) return;
                _actionCompleted = value;
                OnPropertyChanged(nameof(ActionCompleted));
            }
        }
        public ITranslatable ToolTipText { get; } = L._I(T.RealtimeBasedScanner);

        public MultiScannerOnboardAntivirusResultsViewModel(MainWindowViewModel mainViewModel, OnDemandScanProgressSummary malwareScan)
        {
            _mainWindowViewModel = mainViewModel;
            OverviewItem = new OnboardingScanAntivirusSummary(malwareScan);
        }

        public void InvalidateLocale()
        {
            // Only these two texts are re-notified, because ActionCompletedText is recomputed on
            // each read.
            OnPropertyChanged(nameof(ActionButtonText), nameof(ToolTipText));
        }
    }
}
