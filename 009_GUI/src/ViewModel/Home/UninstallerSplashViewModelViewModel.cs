/*
 * Backs the uninstaller's splash screen, whose translated title, message and button text are
 * re-announced when the locale changes. The button's command sends an IPC notification request
 * without awaiting it, switches the parent view model to its scanning view, starts the parent's
 * scan on a thread-pool task and records a telemetry interaction.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using GUI.Util;
using Ipc.Protos.SSApp;
using Utilizr.Globalisation;
using metric_geezer;
using Utilizr.WPF;

namespace GUI.ViewModel.Home
{
    // A ViewModel that represents all aspects of the splash view
    public class UninstallerSplashViewModelViewModel : ParentViewModel
    {
        private readonly UninstallerViewModel _uninstallerViewModel;
        public ICommand StartScanningCommand { get; }
        public ITranslatable Title { get; } = I._("Stay Safe!");
        public ITranslatable Message { get; } = I._("Find and remove apps using our secure tool.");
        public ITranslatable ButtonText { get; } = I._("Find Apps");

        public UninstallerSplashViewModelViewModel(UninstallerViewModel uninstallerViewModel)
        {
            StartScanningCommand = new RelayCommand(DoScanForApplication);
            _uninstallerViewModel = uninstallerViewModel;

            // Raises change notifications for all three texts so bound labels pick up the new
            // translation.
            L.LocaleChanged += (s, e) => {
                OnPropertyChanged([nameof(Title), nameof(Message), nameof(ButtonText)]);
            };
        }

        private void DoScanForApplication(object parameter = null)
        {
            // Not awaited, so the view switch and scan start below do not wait for this call.
            IpcClients.InvokeAsync<SSApp.SSAppClient>(async ssAppClient => {
                await ssAppClient.TriggerVerifyLinkEmailNotificationAsync(new Google.Protobuf.WellKnownTypes.Empty());
            });

            _uninstallerViewModel.UpdateView(ScanUiView.Scanning);
            // The cast to Action discards any task StartScan returns, so Task.Run does not track
            // the scan's completion.
            Task.Run((System.Action)(() => _uninstallerViewModel.StartScan()));
            MetricGeezer.Send(p => p.OnBehaviourInteract(Telemetry.Analytics.appUninstaller, Telemetry.Analytics.searchApps, Telemetry.Analytics.pageUninstaller));
        }
    }
}
