/*
 * Provides the antivirus entry in the navigation flyout and owns the AntivirusScanViewModel,
 * creating both it and its view lazily. Showing or releasing the view subscribes or unsubscribes
 * the scan view model's service events. A background loop waits on a shared custom-scan handle.
 * When the handle is signalled, the loop starts a command-line custom scan on the UI thread,
 * provided no scan is running and the app is ready.
 */
using GUI.Util;
using GUI.ViewModel.Navigation;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;
using dW = GUI.Localisation.W;
using kW = GUI.Localisation.W;

namespace GUI.ViewModel.Home;

public class AntivirusScanFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
{
    public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }
    /// <summary>
    /// Created on first access and given this menu view model, which it uses to swap the entry's
    /// view in repair mode.
    /// </summary>
    public AntivirusScanViewModel AntivirusScanViewModel => _antivirusScanViewModel ??= new AntivirusScanViewModel(_mainWindowViewModel, this);
    public AntivirusScanViewModel _antivirusScanViewModel;
    public LazyUI AvContainerView { get; }
    private readonly MainWindowViewModel _mainWindowViewModel;
    public AntivirusScanFlyoutMenuViewModel(MainWindowViewModel mainWindowViewModel)
    {
        _mainWindowViewModel = mainWindowViewModel;
        // The view is built only when first needed. onUiInit and onUiRelease tie the scan view
        // model's event subscriptions to the view's lifetime.
        AvContainerView = new LazyUI(
           lazyUiInit: () => new View.Home.AntivirusScan()
           {
               DataContext = AntivirusScanViewModel
           },
           onUiInit: (UIElement) => { AntivirusScanViewModel.BeforeUiShown(); },
           onUiRelease: () => { AntivirusScanViewModel.BeforeUiRemoved(); }
        );
        NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
           RevisitParams.FeatureType.HomeUIAntivirus,
           AppMetric.MpEvents.BehaviourListValues.Malware,
           BrandIcon.scan,
           L._(dW.w),
           AvContainerView
        );
        StartWaitingOnCustomScanEventHandle();
    }

    private void StartWaitingOnCustomScanEventHandle()
    {
        try
        {
            // A long-running task is used because the loop below blocks its thread indefinitely.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    while (true)
                    {
                        // Blocks with a timeout of -1 until the custom-scan handle is signalled,
                        // and each signal triggers one pass of the loop.
                        Mutexes.CustomScan.SafeWaitOne(-1);
                        Application.Current.Dispatcher.SafeInvoke(() =>
                        {
                            // Requests that arrive while a scan is running or before the app is
                            // ready are logged and dropped, not queued.
                            if (AntivirusScanViewModel.ScanningViewModel.IsScanning)
                            {
                                Log.Info(LogCat, "Custom scan initiated from CLI, but a scan was already in progress.");
                            }
                            else if (!_mainWindowViewModel.IsAppReady)
                            {
                                Log.Info(LogCat, "Custom scan in CLI, but app is not ready yet.");
                            }
                            else
                            {
                                try
                                {
                                    AntivirusScanViewModel.RunCliCustomScan();
                                }
                                catch (Exception e)
                                {
                                    Log.Exception(LogCat, e, "CLI mutex error");
                                }
                            }
                        }, DispatcherPriority.Normal);
                    }
                }
                catch (Exception e)
                {
                    // An exception that escapes the wait ends the loop, after which no further
                    // custom scan signals are handled.
                    Log.Exception(LogCat, e);
                }
            }, TaskCreationOptions.LongRunning);
        }
        catch (Exception e)
        {
            Log.Exception(LogCat, e, "Exception occurred while waiting for custom scan event");
        }
    }
}
