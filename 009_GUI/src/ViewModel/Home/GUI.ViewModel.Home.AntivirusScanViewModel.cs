/*
 * Backs the antivirus start screen. It offers quick, full-system and custom scan options, shows
 * when the next scheduled full-system scan will run, and sends the user into settings to schedule
 * or configure scans. Scan requests are handed to the owning AntivirusScanViewModel. That view
 * model also calls InvalidateNextScan and InvalidateCustomScanConfigured when preferences or
 * schedule events change, so bindings re-read the computed properties. Every computed property
 * reads ServiceState on each get rather than caching.
 */
using GUI.Model;
using GUI.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Attached;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;
using dW = GUI.Localisation.W;
using kW = GUI.Localisation.W;

namespace GUI.ViewModel.Home;

public class AntivirusScanSplashViewModel : ParentViewModel
{
    public bool CanShowNextTimestamp
    {
        get
        {
            // True only when scheduling is switched on and the scheduled full-system scan has
            // valid targets. NextScanTimestamp and ScheduledScanSettings both branch on this.
            return ServiceState.UserPreferences.ScanSchedule.IsEnabled
                && ServiceState.ScheduledFullSystemScan.HasValidTargets;
        }
    }
    public ITranslatable NextScanTimestamp
    {
        get
        {
            if (CanShowNextTimestamp)
            {
                var dt = ServiceState.ScheduledFullSystemScan.NextScanDateTime;
                var dayName = dt.ToString(kW.e, L.CurrentLanguageCulture);
                var monthName = dt.ToString(kW.f, L.CurrentLanguageCulture);
                // Leading zeros are stripped from the day part, so a formatted "07" becomes "7"
                // while "10" is left as it is.
                var day = dt.ToString(kW.g, L.CurrentLanguageCulture).TrimStart('0');
                var time = dt.ToString(kW.h, L.CurrentLanguageCulture);
                // The four parts are formatted separately with the current language culture and
                // passed as arguments to one localised string.
                return L._(kW.i, () => L.Args(dayName, monthName, day, time));
            }
            return L._(kW.t);
        }
    }
    public ITranslatable ScheduledScanSettings
    {
        get
        {
            if (!CanShowNextTimestamp)
            {
                return L._(kW.u);
            }
            return L._(kW.v);
        }
    }
    public ITranslatable Title { get; } = L._(dW.w);
    public ITranslatable Message { get; } = L._(kW.w);
    public ITranslatable NextScanTitle { get; } = L._(kW.j);
    public List<AvStartScanOption> AvailableScans { get; }
    public bool HasConfiguredCustomScan
    {
        get
        {
            // Only the first saved custom scan is considered. It counts as configured when it
            // lists at least one file or folder, the same test RunSelectedScan applies.
            var details = ServiceState.UserPreferences.CustomScans.Saved.FirstOrDefault();
            if (details is null)
            {
                return false;
            }
            return details.Files.Count > 0 || details.Folders.Count > 0;
        }
    }
    public ICommand ScheduleScanCommand { get; }
    public ICommand RunScanOptionCommand { get; }
    public ICommand SettingsCommand { get; }
    public ITranslatable NarratorDescriptionCustomScanSettings { get; } = L._(kW.x);
    private readonly MainWindowViewModel _mainWindowViewModel;
    private readonly AntivirusScanViewModel _antivirusScanViewModel;

    public AntivirusScanSplashViewModel(MainWindowViewModel mainWindowViewModel, AntivirusScanViewModel antivirusViewModel)
    {
        var _ = InputTracker.LastInputWasKeyboard;
        _mainWindowViewModel = mainWindowViewModel;
        _antivirusScanViewModel = antivirusViewModel;
        // Each option is refreshed in the locale change handler below.
        AvailableScans = new List<AvStartScanOption> {
           new AvStartScanOption(Ipc.Protos.Antivirus.OnDemandScanType.Quick),
           new AvStartScanOption(Ipc.Protos.Antivirus.OnDemandScanType.System),
           new AvStartScanOption(Ipc.Protos.Antivirus.OnDemandScanType.CustomUi),
        };
        RunScanOptionCommand = new RelayCommand(RunSelectedScan);
        ScheduleScanCommand = new RelayCommand(ScheduleScan);
        SettingsCommand = new RelayCommand(
           (obj) =>
           {
               ShowConfigureCustomScan();
           }
        );
        // Only the localised properties are re-announced on a language change, because
        // HasConfiguredCustomScan and CanShowNextTimestamp do not depend on the language.
        L.LocaleChanged += (s, e) =>
        {
            OnPropertyChanged(
               nameof(NextScanTimestamp),
               nameof(Title),
               nameof(Message),
               nameof(ScheduledScanSettings),
               nameof(NextScanTitle),
               nameof(NarratorDescriptionCustomScanSettings)
            );
            AvailableScans.ForEach(p => p.InvalidateLocale());
        };
    }
    public void InvalidateNextScan()
    {
        OnPropertyChanged(nameof(NextScanTimestamp), nameof(ScheduledScanSettings));
    }
    public void InvalidateCustomScanConfigured()
    {
        OnPropertyChanged(nameof(HasConfiguredCustomScan));
    }
    private void RunSelectedScan(object obj)
    {
        // The command parameter must be a scan type, and any other value, including null, makes
        // the command do nothing.
        if (obj is not Ipc.Protos.Antivirus.OnDemandScanType type)
        {
            return;
        }
        if (type == Ipc.Protos.Antivirus.OnDemandScanType.CustomUi)
        {
            var scan = ServiceState.UserPreferences.CustomScans.Saved.FirstOrDefault();
            // A custom scan runs only if a saved selection exists with at least one file or
            // folder. Otherwise the user is sent to configure one and the empty attempt is
            // recorded as a metric.
            if (scan is not null && (scan.Files.Any() || scan.Folders.Any()))
            {
                _antivirusScanViewModel.RunUiCustomScan(scan, AvAnalyticsSource.MainUi);
                return;
            }
            ShowConfigureCustomScan();
            metric_geezer.MetricGeezer.Send(p => p.OnBehaviourInteract(AppMetric.MpEvents.BehaviourListValues.Malware, AppMetric.MpEvents.BehaviourListValues.MalwareScan, AppMetric.MpEvents.BehaviourListValues.Click, "Start scan button clicked, but no custom scan paths saved"));
        }
        else
        {
            // Quick and system scans start without a start-scan notification and are attributed to
            // the main UI.
            _antivirusScanViewModel.RunScan(type, false, AvAnalyticsSource.MainUi);
        }
    }
    private void ScheduleScan(object obj)
    {
        // The command parameter is ignored, and this opens the scan schedule flyout within
        // settings.
        _mainWindowViewModel.UpdateView(
           true,
           _mainWindowViewModel.SettingsViewModel,
           _mainWindowViewModel.SettingsViewModel.ScanScheduleFlyoutMenuViewModel
        );
    }
    private void ShowConfigureCustomScan()
    {
        // The custom scan screen is told to show a return button before navigation, and the UI
        // state records that custom scan setup has been opened.
        _mainWindowViewModel.SettingsViewModel.CustomScanFlyoutMenuViewModel.CustomScanViewModel.ShowReturnButton = true;
        ServiceState.UIState.WasCustomScanSetOnce = true;
        try
        {
            // The save request with no scan is sent on a background task that is not awaited, so
            // the navigation below proceeds without waiting for it.
            Task.Run(async () =>
            {
                // Make sure no scan settings are carried over to the custom scan window itself.
                await IpcClients.InvokeAsync(async (Ipc.Protos.SSApp.SSApp.SSAppClient ssApp) => await ssApp.SaveCustomScanAsync(new Ipc.Protos.SSApp.SaveCustomScanRequest
                {
                    NewOrEditedScan = null
                }));
            });
        }
        catch (Exception e)
        {
            Log.Exception(LogCat, e);
        }
        // The custom scan entry is made visible in the flyout menu before the view switches to it.
        _mainWindowViewModel.SettingsViewModel.CustomScanFlyoutMenuViewModel.NavigationBarMenuItem.ShowInFlyoutMenu = true;
        _mainWindowViewModel.UpdateView(
           true,
           _mainWindowViewModel.SettingsViewModel,
           _mainWindowViewModel.SettingsViewModel.CustomScanFlyoutMenuViewModel
        );
    }
}
