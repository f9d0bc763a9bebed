/*
 * Drives the app-uninstaller scanning screen. StartScan streams installed applications from a
 * background service over gRPC, shows each name in a two-segment progress bar, hands the list to
 * the list view model and raises ScanCompleted. Uninstall sends the chosen items back to the
 * service and streams per-app removal states to build a summary message. Both paths begin with
 * Reset, which rebuilds the shared estimator, and each streamed update touches bound state only
 * through the WPF dispatcher. The Show More command resets the screen and returns the parent view
 * model to its splash view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AntivirusLibrary;
using Grpc.Core;
using GUI.Controls;
using GUI.Model;
using GUI.Util;
using Ipc.Protos.Applications;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Extension;

namespace GUI.ViewModel.Home
{
    // A ViewModel that reperesents all aspects of the application scan view
    public class UninstallerScanViewModel : ParentViewModel
    {
        private ProgressViewModel _progressViewModel;

        /// <summary>
        /// Drives the first progress-bar segment; Reset gives it one 60000 segment for a scan, and
        /// Uninstall replaces that with one 180000 segment per item so the bar advances per app.
        /// </summary>
        private readonly ScanProgressEstimator _progressEstimator;

        private readonly UninstallerViewModel _uninstallerViewModel;

        /// <summary>
        /// Filled item by item on the dispatcher during StartScan, then replaced by a copy sorted
        /// by DisplayName; the setter raises a change only when a different list is assigned, so
        /// in-place Add calls do not notify.
        /// </summary>
        private List<AppScanProgressItem> _uninstallerData;

        private readonly UninstallerListViewModel _uninstallerListViewModel;

        public event ScanCompletedDelegate ScanCompleted;

        public delegate void ScanCompletedDelegate(List<AppScanProgressItem> results);

        public ProgressViewModel ProgressViewModel
        {
            get => _progressViewModel;
            set
            {
                if (Equals(_progressViewModel, value))
                {
                    return;
                }
                _progressViewModel = value;
                OnPropertyChanged(nameof(ProgressViewModel));
            }
        }

        public List<AppScanProgressItem> UninstallerData
        {
            get => _uninstallerData;
            set
            {
                if (Equals(_uninstallerData, value))
                {
                    return;
                }

                _uninstallerData = value;
                OnPropertyChanged(nameof(UninstallerData));
            }
        }

        public ICommand NextCommand { get; }

        public UninstallerScanViewModel(UninstallerViewModel uninstallerViewModel, UninstallerListViewModel uninstallerListViewModel)
        {
            _uninstallerListViewModel = uninstallerListViewModel;
            _uninstallerViewModel = uninstallerViewModel;

            // Starts with no segments; Reset adds them before any run.
            _progressEstimator = new ScanProgressEstimator([]);

            // The scan segment is driven by the shared estimator; the second segment only shows
            // the 'Complete' label.
            ProgressViewModel = new ProgressViewModel([
                new ScannerProgressBarSegment(I._("Application Scan"), _progressEstimator, ScannersOverallColour.Blue, null, true), new ScannerProgressBarSegment(I._("Complete"), null, ScannersOverallColour.Blue, null),
            ], ScanSupportedActionButtons.None, false, false);

            NextCommand = new RelayCommand(Next);

            // Refreshes translated progress texts when the locale changes.
            L.LocaleChanged += (s, e) => {
                ProgressViewModel.InvalidateLocale();
            };
        }

        public async Task StartScan()
        {
            // Reset must run first so the estimator and bar start clean after any earlier scan or
            // uninstall.
            Reset();
            ProgressViewModel.TitleText = I._("Scanning for Apps...");
            UninstallerData = [];
            ProgressViewModel.Start();

            try
            {
                await IpcClients.InvokeAsync<ApplicationUninstaller.ApplicationUninstallerClient>(async appUninstallClient => {
                    var request = new StartScanRequest { UserSid = UserEnvironment.UserSID };
                    var response = appUninstallClient.StartScan(request);

                    // Each streamed message is one found application; its name and the list append
                    // go through the dispatcher because both are bound to the UI.
                    await foreach (var progress in response.ResponseStream.ReadAllAsync())
                    {
                        System.Windows.Application.Current.Dispatcher.SafeInvoke(() => {
                            ProgressViewModel.RawValue = progress.DisplayName;
                            UninstallerData.Add(progress);
                        });
                        // Pauses 100 ms after each app, so a scan finding 50 apps takes at least
                        // five seconds.
                        await Task.Delay(100);
                    }

                    // The list view model receives this unsorted list instance; the sorted copy
                    // made below is assigned only to this class's UninstallerData.
                    _uninstallerListViewModel.UninstallerData = UninstallerData;
                    // Removing the handler before adding it keeps each item subscribed at most
                    // once.
                    _uninstallerListViewModel.UninstallerData?.ForEach(p => p.IsSelectedChanged -= _uninstallerListViewModel.UninstallerData_IsSelectedChanged);
                    _uninstallerListViewModel.UninstallerData?.ForEach(p => p.IsSelectedChanged += _uninstallerListViewModel.UninstallerData_IsSelectedChanged);
                    UninstallerData = [.. UninstallerData.OrderBy(x => x.DisplayName)];
                    ProgressViewModel.Next(true);
                    ProgressViewModel.OverallProgressBarCurrentItem.ScanProgress = 1.0;
                    ProgressViewModel.MessageText = I._("Application check complete.");
                    // Keeps the completion message on screen for 1.5 seconds before finishing.
                    await Task.Delay(1500);
                    ProgressViewModel.Finish(false);
                });
            }
            catch (Exception ex)
            {
                // A failure of the service call or stream is only logged; the lines below still
                // run.
                Log.Exception(LogCat, ex, "Uninstaller Scan Failed (Service Unavailable)");
            }

            // Raised on success and failure alike, so listeners may receive a partial or empty
            // list.
            OnScanCompleted(UninstallerData);
            ProgressViewModel.Reset(false);
        }

        /// <summary>
        /// Async void: callers cannot await it; an exception from the IPC invoke itself is logged
        /// and the summary is still shown.
        /// </summary>
        public async void Uninstall(List<AppScanProgressItem> items)
        {
            Reset();
            ProgressViewModel.TitleText = I._("Removing Apps");

            // One request carries every chosen app; nullable registry path, size and install date
            // are sent as empty strings because protobuf string fields reject null.
            var request = new UninstallRequest();
            request.UserSid = UserEnvironment.UserSID;

            foreach (var item in items)
            {
                var uninstallInfo = new UninstallInfo
                {
                    UserSid = UserEnvironment.UserSID,
                    IsPackagedApp = item.IsPackagedApp,
                    UninstallString = item.UninstallString,
                    WholePath = item.WholePath,
                    TargetExe = item.TargetExe,
                    TargetArgs = item.TargetArgs,
                    DisplayName = item.DisplayName,
                    RegistryPath = item.RegistryPath ?? string.Empty,
                    Use32BitRegView = item.Use32BitRegView,
                    InstallSize = item.SizeSafe ?? string.Empty,
                    InstallDate = item.InstallDateSafe ?? string.Empty,
                    IsOurApp = item.IsOurApp
                };
                request.UninstallInfo.Add(uninstallInfo);
            }

            _progressEstimator.ClearSegments();
            // One segment per app, so 4 items give 4 segments of 180000 each.
            for (int i = 0; i < items.Count; i++)
            {
                _progressEstimator.AddSegments(new ProgressEstimatorSegment(180000));
            }
            ProgressViewModel.Start();

            // Updated inside dispatcher callbacks and read after the stream ends to build the
            // summary.
            int uninstallCount = 0;
            int uninstallFailureCount = 0;

            try
            {
            await IpcClients.InvokeAsync<ApplicationUninstaller.ApplicationUninstallerClient>(async appUninstallClient => {
                // Errors while streaming are caught here so the summary still appears; the outer
                // catch covers a failed IPC invoke.
                try
                {
                    var response = appUninstallClient.UninstallApp(request);

                    await foreach (var progress in response.ResponseStream.ReadAllAsync())
                    {
                        System.Windows.Application.Current.Dispatcher.SafeInvoke(() => {
                            ProgressViewModel.RawValue = progress.UninstallDisplayName;

                            if (progress.UpdateState == UninstallProgressState.Removed)
                            {
                                uninstallCount++;
                            }
                            else if (progress.UpdateState == UninstallProgressState.Failed)
                            {
                                uninstallFailureCount++;
                                Log.Error(LogCat, "Failed to uninstall: " + progress.UninstallDisplayName);
                            }
                        });

                        // Advances one segment per finished app except the last: with 3 items,
                        // outcomes totalling 1 and 2 call SegmentDone, while the third (3 is not
                        // below 3) does not, leaving the final step to the Next(true) and
                        // ScanProgress = 1.0 lines below.
                        if ((progress.UpdateState == UninstallProgressState.Removed || progress.UpdateState == UninstallProgressState.Failed) &&
                            uninstallCount + uninstallFailureCount < items.Count)
                        {
                            ProgressViewModel.OverallProgressBarCurrentItem?.Estimator?.SegmentDone();
                        }

                        // Pauses 500 ms after each progress message.
                        await Task.Delay(500);
                    }

                    ProgressViewModel.Next(true);
                }
                catch (Exception e)
                {
                    Log.Exception(LogCat, e, "Uninstall app task failed.");
                }
            });
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, "Uninstall failed (Service Unavailable)");
            }

            ProgressViewModel.Next(true);
            ProgressViewModel.OverallProgressBarCurrentItem.ScanProgress = 1.0;
            ProgressViewModel.TitleText = I._("Remove Apps Complete.");
            ProgressViewModel.OverallProgressBarCurrentItem.ActiveColour = ScannersOverallColour.Green;

            var appsRemovedText = L._IP("app removed", "apps removed", () => { return uninstallCount; }, () => { return L.Args(uninstallCount); });
            var appsRemainedInstalledText = L._IP("app was unable to be removed", "apps were unable to be removed", () => { return uninstallFailureCount; }, () => { return L.Args(uninstallFailureCount); });

            // Only successes show the removed text and only failures show the failure text; any
            // other mix, such as 2 removed and 1 failed, or 0 and 0 for an empty list, joins both
            // texts with a comma.
            if (uninstallCount > 0 && uninstallFailureCount < 1)
            {
                ProgressViewModel.MessageText = appsRemovedText;
            }
            else if (uninstallFailureCount > 0 && uninstallCount < 1)
            {
                ProgressViewModel.MessageText = appsRemainedInstalledText;
            }
            else
            {
                ProgressViewModel.MessageText = L._I("{%1}, {%2}", () => { return L.Args(appsRemovedText.Translation, appsRemainedInstalledText.Translation); });
            }

            ProgressViewModel.Finish(false);
            // Show More runs Next, which resets this screen and returns the parent to the splash
            // view.
            ProgressViewModel.NextTextCommand = NextCommand;
            ProgressViewModel.NextText = I._("Show More");
            ProgressViewModel.IsNextTextClickable = true;
            ProgressViewModel.ShowNextText = true;
        }

        /// <summary>
        /// Hides the next link and puts the estimator back to one 60000 segment at 0 percent before
        /// resetting the bar, clearing state left by the previous run.
        /// </summary>
        private void Reset()
        {
            ProgressViewModel.ShowNextText = false;
            _progressEstimator.Finished(false);
            _progressEstimator.ClearSegments();
            _progressEstimator.AddSegments(new ProgressEstimatorSegment(60000));
            _progressEstimator.Percent = 0.0;
            ProgressViewModel.Reset(true);
        }

        private void Next(object parameter = null)
        {
            Reset();
            _uninstallerViewModel.UpdateView(ScanUiView.Splash);
        }

        protected virtual void OnScanCompleted(List<AppScanProgressItem> results)
        {
            // Copying the event to a local first means a handler removed between the null check
            // and the call cannot cause a null dereference.
            var handler = ScanCompleted;
            handler?.Invoke(results);
        }
    }
}
