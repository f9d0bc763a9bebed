/*
 * Backs the splash screen shown before a clean-up scan, exposing localised texts and two commands.
 * Start Scan does three things: it asks the service over IPC to trigger a verify-link email
 * notification, it starts the owning CleanUpScanViewModel's scan, and it sends a behaviour metric.
 * Scan Schedule switches the main window to the settings view's scan-schedule flyout.
 */
using System;
using System.Windows.Input;
using GUI.Controls;
using GUI.Model;
using GUI.Util;
using Ipc.Protos.SSApp;
using Utilizr.Globalisation;
using Utilizr.WPF;

namespace GUI.ViewModel.Home
{
    public class CleanUpScanSplashViewModel : ParentViewModel
    {
        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly CleanUpScanViewModel _cleanUpScanViewModel;

        public ITranslatable Title { get; } = L._I(Strings.uFRotuHP7hRsTAFBt6b2F()); //Protect Your Computer
        public ITranslatable Message { get; } = L._I(Strings.ugdOyhHqnIsJtoU5XPGEo()); //Your computer or laptop holds files that could be putting your data at risk. Run a quick scan of your local drives and we will let you know what we find.
        public ITranslatable ScanScheduleButtonText { get; } = L._I(Strings.uKVMvYcAwCXHD()); //Scan Schedule
        public ITranslatable StartScanButtonText { get; } = L._I(Strings.uTg1GVNeOv7LD()); //Start Scan

        public ICommand ScanScheduleCommand { get; }
        public ICommand StartScanCommand { get; }

        public CleanUpScanSplashViewModel(MainWindowViewModel mainWindowViewModel, CleanUpScanViewModel cleanUpScanViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
            _cleanUpScanViewModel = cleanUpScanViewModel;
            StartScanCommand = new RelayCommand(StartScan);
            ScanScheduleCommand = new RelayCommand(ShowScanSchedule);

            // The same ITranslatable instances are announced again, so that bindings re-read their
            // translation in the new locale.
            L.LocaleChanged += (s, e) => OnPropertyChanged(nameof(Title), nameof(Message), nameof(ScanScheduleButtonText), nameof(StartScanButtonText));
        }

        #region Private helper functions

        private void StartScan(object parameter = null)
        {
            // The returned task is discarded, so the scan starts without waiting for this IPC
            // call, and any failure in the call is not observed here.
            _ = IpcClients.InvokeAsync<SSApp.SSAppClient>(async ssAppClient => await ssAppClient.TriggerVerifyLinkEmailNotificationAsync(new Google.Protobuf.WellKnownTypes.Empty()));

            // Fire and forget.
            _cleanUpScanViewModel.StartScan();

            // The scan task is not awaited, so this metric is sent as soon as the scan has been
            // started, not when it finishes.
            metric_geezer.MetricGeezer.Send(p => p.OnBehaviourInteract(
                Strings.uC1EIMWu9X(),
                Strings.usGkodHiI(),
                Strings.u9lBNE8ttKXXeG5dqs6NSjfu1i23G7to6B8FiNLgWkDM4MrU5XiSWDfDjIaBrR0QVjMD3FKzlNoX3UN(),
                Strings.StartScanMetricValue()));
        }

        private void ShowScanSchedule(object parameter = null)
        {
            _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.SettingsViewModel, _mainWindowViewModel.SettingsViewModel.ScanScheduleFlyoutMenuViewModel);
        }

        #endregion
    }
}
