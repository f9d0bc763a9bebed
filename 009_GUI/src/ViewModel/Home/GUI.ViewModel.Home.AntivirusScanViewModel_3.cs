/*
 * Coordinates the antivirus screen as three lazily built views (splash, scanning progress and
 * results) and switches CurrentView between them as scan events arrive. Scan requests from the
 * splash screen, the CLI handle loop and other callers all pass through to the scanning view
 * model. That view model is created once and wired so that starting or continuing a scan shows
 * progress, and completing one builds a fresh results view model. BeforeUiShown and
 * BeforeUiRemoved, driven by the flyout's view lifetime, attach and detach service events that
 * refresh the splash screen's schedule and custom-scan state. Repair mode swaps the flyout's view
 * for another.
 */
using GUI.Util;
using GUI.ViewModel.Navigation;
using Ipc.Protos.Antivirus;
using Ipc.Protos.SSApp;
using System;
using System.Windows;
using System.Windows.Threading;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Attached;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Home;

public class AntivirusScanViewModel : ParentViewModel, IAntivirusScanViewModel, IAvEngineDependantViewModel, IRestrictedViewModel
{
    /// <summary>
    /// Created on first access, either by the splash view's factory or by the service event
    /// handlers below.
    /// </summary>
    public AntivirusScanSplashViewModel SplashViewModel => _splashViewModel ??= new AntivirusScanSplashViewModel(_mainWindowViewModel, this);
    public AntivirusScanScanningViewModel ScanningViewModel
    {
        get
        {
            // The null check means the scanning view model and its event handlers are set up only
            // once, on the dispatcher.
            if (_scanningViewModel == null)
            {
                Application.Current.Dispatcher.SafeInvoke(
                   () =>
                   {
                       _scanningViewModel = new AntivirusScanScanningViewModel(_mainWindowViewModel, this);
                       // Starting and continuing a scan both switch to the progress view.
                       _scanningViewModel.ScanStarting += (OnDemandScanType scanType) =>
                       {
                           Application.Current.Dispatcher.SafeInvoke(
                              () =>
                              {
                                  CurrentView = _scanningView;
                              },
                              DispatcherPriority.Normal
                           );
                       };
                       _scanningViewModel.ScanContinuing += (OnDemandScanType scanType) =>
                       {
                           Application.Current.Dispatcher.SafeInvoke(
                              () =>
                              {
                                  CurrentView = _scanningView;
                              },
                              DispatcherPriority.Normal
                           );
                       };
                       _scanningViewModel.ScanCompleted += (OnDemandScanProgressSummary results) =>
                       {
                           Application.Current.Dispatcher.SafeInvoke(
                              () =>
                              {
                                  // Each completed scan gets a new results view model. The results
                                  // view's DataContext is set directly because its lazy factory
                                  // only assigned the results view model that existed when the
                                  // view was first built.
                                  ResultsViewModel = new AntivirusScanResultsViewModel(_mainWindowViewModel, this, results);
                                  ((View.Home.AntivirusScanResults)_resultsView.Value).DataContext = ResultsViewModel;

                                  // When the results ask to hold the scan view, the results are
                                  // prepared but the progress view stays shown and the scanning
                                  // view model is not reset.
                                  if (results.HoldingScanView)
                                  {
                                      return;
                                  }

                                  CurrentView = _resultsView;
                                  // The scanning view model is reset only after the results view
                                  // has replaced it as the current view.
                                  _scanningViewModel.Reset();
                              },
                              DispatcherPriority.Normal
                           );
                       };
                   },
                   DispatcherPriority.Normal
                );
            }
            return _scanningViewModel;
        }
    }
    public AntivirusScanResultsViewModel ResultsViewModel
    {
        get
        {
            return _resultsViewModel;
        }
        // Private, so only scan completion replaces the results. The equality check avoids raising
        // change notifications for the same instance.
        private set
        {
            if (Equals(_resultsViewModel, value))
            {
                return;
            }
            _resultsViewModel = value;
            OnPropertyChanged(nameof(ResultsViewModel));
        }
    }

    private AntivirusScanSplashViewModel _splashViewModel;
    private AntivirusScanScanningViewModel _scanningViewModel;
    private AntivirusScanResultsViewModel _resultsViewModel;
    private LazyUI _currentView;
    private readonly LazyUI _splashView;
    private readonly LazyUI _scanningView;
    private readonly LazyUI _resultsView;
    private readonly MainWindowViewModel _mainWindowViewModel;

    public LazyUI CurrentView
    {
        get
        {
            return _currentView;
        }
        set
        {
            // Setting the same view again raises no notification, so repeated scan events do not
            // re-notify.
            if (Equals(_currentView, value))
            {
                return;
            }

            _currentView = value;
            OnPropertyChanged(nameof(CurrentView));
        }
    }

    /// <summary>
    /// Reading this creates the scanning view model if it does not exist yet.
    /// </summary>
    public bool IsScanning { get { return ScanningViewModel.IsScanning; } }
    public AntivirusScanFlyoutMenuViewModel FlyoutMenuViewModel { get; }
    /// <summary>
    /// The screen is permitted in the free, trial, expired trial and expired paid states.
    /// </summary>
    public bool AllowedOnFree { get; } = true;
    public bool AllowedOnTrial { get; } = true;
    public bool AllowedOnExpiredTrial { get; } = true;
    public bool AllowedOnExpiredPaid { get; } = true;

    public AntivirusScanViewModel(MainWindowViewModel mainWindowViewModel, AntivirusScanFlyoutMenuViewModel antivirusScanFlyoutMenuViewModel)
    {
        _mainWindowViewModel = mainWindowViewModel;
        FlyoutMenuViewModel = antivirusScanFlyoutMenuViewModel;
        // None of the views is built until first shown, and the splash view is the initial one.
        _splashView = new LazyUI(() => new View.Home.AntivirusScanSplash { DataContext = SplashViewModel });
        _scanningView = new LazyUI(() => new Controls.Progress { DataContext = ScanningViewModel });
        _resultsView = new LazyUI(() => new View.Home.AntivirusScanResults { DataContext = ResultsViewModel });
        CurrentView = _splashView;
        // Only the results need refreshing here, since the splash view model subscribes to locale
        // changes itself.
        L.LocaleChanged += (s, e) =>
        {
            if (ResultsViewModel != null)
            {
                ResultsViewModel.InvalidateLocale();
            }
        };
    }

    /// <summary>
    /// The subscriptions here must mirror BeforeUiRemoved exactly so handlers do not accumulate
    /// across show and release cycles. The splash state is refreshed straight away because changes
    /// made while hidden were not observed.
    /// </summary>
    public void BeforeUiShown()
    {
        ServiceState.UserPreferencesUpdated += ServiceState_UserPreferencesUpdated;
        ServiceState.ScheduledQuickScanDue += ServiceState_AnyAvScanDue;
        ServiceState.ScheduledFullSystemScanDue += ServiceState_AnyAvScanDue;
        ServiceState.ScheduledAntivirusScanTargetInvalidated += ServiceState_ScheduledAntivirusScanTargetInvalidated;
        SplashViewModel?.InvalidateNextScan();
        SplashViewModel?.InvalidateCustomScanConfigured();
    }

    public void BeforeUiRemoved()
    {
        ServiceState.UserPreferencesUpdated -= ServiceState_UserPreferencesUpdated;
        ServiceState.ScheduledQuickScanDue -= ServiceState_AnyAvScanDue;
        ServiceState.ScheduledFullSystemScanDue -= ServiceState_AnyAvScanDue;
        ServiceState.ScheduledAntivirusScanTargetInvalidated -= ServiceState_ScheduledAntivirusScanTargetInvalidated;
    }

    private void ServiceState_ScheduledAntivirusScanTargetInvalidated(object sender, EventArgs e)
    {
        SplashViewModel?.InvalidateNextScan();
    }

    /// <summary>
    /// Quick and full-system due events share this handler. wasMissed is not used, and only the
    /// next-scan text is refreshed.
    /// </summary>
    private void ServiceState_AnyAvScanDue(bool wasMissed)
    {
        SplashViewModel?.InvalidateNextScan();
    }

    /// <summary>
    /// Preference changes can alter both the schedule and the saved custom scan, so both splash
    /// properties are refreshed.
    /// </summary>
    private void ServiceState_UserPreferencesUpdated(UserPreferences userPreferences)
    {
        SplashViewModel?.InvalidateNextScan();
        SplashViewModel?.InvalidateCustomScanConfigured();
    }

    public void RunCliCustomScan()
    {
        // Navigation to the antivirus flyout and bringing the window to the front are posted to
        // the dispatcher before the CLI custom scan is started.
        Application.Current.Dispatcher.SafeInvoke(
           () =>
           {
               _mainWindowViewModel.UpdateView(
                  true,
                  _mainWindowViewModel.HomeViewModel,
                  _mainWindowViewModel.HomeViewModel.AntivirusScanFlyoutMenuViewModel
               );
               _mainWindowViewModel.OpenWindowAndBringIntoFocus(
                  null,
                  true
               );
           },
           DispatcherPriority.Normal
        );
        ScanningViewModel.StartScanCliCustom();
    }

    public void RunUiCustomScan(CustomScanDetails customScan, string analyticsSource)
    {
        ScanningViewModel.StartScanUiCustom(customScan, analyticsSource);
    }

    public void RunScan(OnDemandScanType scanType, bool showStartScanNotification, string analyticsSource, bool isScheduledScan = false)
    {
        ScanningViewModel.StartScan(scanType, showStartScanNotification, analyticsSource, isScheduledScan);
    }
    /// <summary>
    /// Passes the scanner id through so the scanning view model can continue that main UI scan.
    /// </summary>
    public void ContinueScan(OnDemandScanType scanType, string scannerId)
    {
        ScanningViewModel.ContinueMainUiScan(scanType, scannerId);
    }
    /// <summary>
    /// The parameter is ignored.
    /// </summary>
    public void ShowSplashView(object parameter = null)
    {
        CurrentView = _splashView;
    }

    // repair mode stuff

    public void EnterRepairMode(LazyUI repairUi)
    {
        // Replaces the flyout entry's view with the repair UI. ExitRepairMode restores the usual
        // antivirus container view.
        FlyoutMenuViewModel.NavigationBarMenuItem.View = repairUi;
    }

    public void ExitRepairMode()
    {
        FlyoutMenuViewModel.NavigationBarMenuItem.View = FlyoutMenuViewModel.AvContainerView;
    }
}
