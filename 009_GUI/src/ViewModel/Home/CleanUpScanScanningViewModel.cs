/*
 * Runs the clean-up scan shown on the home screen. StartScan builds a progress view model whose
 * segments depend on the user's clean-up preferences, then runs each enabled scanner in turn on a
 * background task and collects the findings into one CleanUpResults. Each scanner talks to a
 * service over a gRPC server stream and follows the same steps: reset its slice of the results,
 * assign a fresh scanner id, consume the stream, and on an exception log it and record an error
 * summary if none arrived. The junk, startup-program and web-browser scanners are optional, while
 * the tracking-cookie scanner always runs. The order of segments built in GetScanningSegments must
 * match the order of Next calls in StartScan. Scheduled scans also raise notifications at start
 * and finish and report a completion timestamp to the app service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using AntivirusLibrary;
using Grpc.Core;
using GUI.Controls;
using GUI.Model;
using GUI.Util;
using Ipc.Protos.Browser;
using Ipc.Protos.JunkCleaner;
using Ipc.Protos.SSApp;
using Ipc.Protos.StartupPrograms;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;
using Browser = Ipc.Protos.Browser.Browser;

namespace GUI.ViewModel.Home
{
    /// <summary>
    /// View model for the scanning phase of a clean-up scan. It owns the progress display and the
    /// per-scanner progress estimators, and it returns the collected results to its caller through
    /// the task from StartScan.
    /// </summary>
    public class CleanUpScanScanningViewModel : ParentViewModel
    {
        /// <summary>
        /// Used to raise scan notifications and to open the threat callback window when a tracking
        /// cookie is found.
        /// </summary>
        private readonly MainWindowViewModel _mainWindowViewModel;

        /// <summary>
        /// Replaced with a new instance on every StartScan, so views bound to ProgressViewModel
        /// pick up a fresh segment list for each scan.
        /// </summary>
        private ProgressViewModel progressViewModel;
        public ProgressViewModel ProgressViewModel
        {
            get { return progressViewModel; }
            set
            {
                // Equality check avoids raising change notifications when the same instance is
                // assigned again.
                if (Equals(progressViewModel, value)) return;
                progressViewModel = value;
                OnPropertyChanged(nameof(ProgressViewModel));
                // IsScanning is derived from the progress view model, so it must be re-raised
                // whenever that model is swapped.
                OnPropertyChanged(nameof(IsScanning));
            }
        }

        /// <summary>
        /// Is false before the first scan, when no progress view model exists yet, because a null
        /// IsAnimating does not compare equal to true.
        /// </summary>
        public bool IsScanning => ProgressViewModel?.IsAnimating == true;

        /// <summary>
        /// One estimator per scanner, created once and passed to every segment built for that
        /// scanner, so the same estimator object is reused across scans.
        /// </summary>
        private readonly ScanProgressEstimator _junkEstimator;
        private readonly ScanProgressEstimator _trackingCookiesEstimator;
        private readonly ScanProgressEstimator _startupProgramsEstimator;
        private readonly ScanProgressEstimator _browserCleanupEstimator;

        /// <summary>
        /// Raised on the UI dispatcher from OnScanStarting, after the progress view model has been
        /// created and started.
        /// </summary>
        public event EventHandler<EventArgs> ScanStarting;
        /// <summary>
        /// Limits the threat callback window to the first tracking cookie found in a scan.
        /// DoTrackingCookieSegment clears it at the start of each cookie scan.
        /// </summary>
        private bool _trackingCookieShownForScan;

        public CleanUpScanScanningViewModel(MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
            // The junk estimator is given twice the segment value used for the three other
            // scanners.
            _junkEstimator = new ScanProgressEstimator(new Utilizr.Util.ProgressEstimatorSegment(60000));
            _trackingCookiesEstimator = new ScanProgressEstimator(new Utilizr.Util.ProgressEstimatorSegment(30000)); 
            _startupProgramsEstimator = new ScanProgressEstimator(new Utilizr.Util.ProgressEstimatorSegment(30000)); 
            _browserCleanupEstimator = new ScanProgressEstimator(new Utilizr.Util.ProgressEstimatorSegment(30000)); 
            // Re-localises the current progress texts when the UI language changes; does nothing
            // if no scan has been started.
            L.LocaleChanged += (_,_) => ProgressViewModel?.InvalidateLocale();
            
        }

        /// <summary>
        /// Resets the current progress display. Has no effect before the first scan, when
        /// ProgressViewModel is null.
        /// </summary>
        public void Reset()
        {
            ProgressViewModel?.Reset(true);
        }

        /// <summary>
        /// The returned task runs on the thread pool and completes with the collected results after
        /// the final pause and the Finish call. The three flags from GetScanningSegments decide
        /// which optional scanners run, so the Next calls below line up with the segments that were
        /// built.
        /// </summary>
        public Task<CleanUpResults> StartScan(bool isScheduledScan)
        {
            List<ScannerProgressBarSegment> progressBarSegments =
                GetScanningSegments(out bool scanJunk, out bool scanStartup, out bool scanBrowsers);

            ProgressViewModel = new ProgressViewModel(progressBarSegments, ScanSupportedActionButtons.None, showNextText: true, isNextTextClickable: false){
                TitleText = L._I( // Scan in progress
                    LKeyWindowsWindows11_9.Key_b9ad51a147ee4211,
                    null)
            };
            
            // Started before OnScanStarting so that ScanStarting handlers already see an animating
            // progress model and IsScanning is true.
            ProgressViewModel.Start();
            OnScanStarting(isScheduledScan);            
            return Task.Run(async Task<CleanUpResults> () =>
            {
                CleanUpResults result = new CleanUpResults();
                // Marks the start of the scan in the results before any scanner runs.
                result.RecordStart();
                // Simulate doing some initialisation on each of the scanners
                ProgressViewModel.NextText = scanJunk ? L._I( // Preparing Junk Scanner
                    LKeyWindowsGuiOther.Key_4ae41dee97e946c0,
                    null) : L._I( // Preparing Tracking Cookie Scanner
                    LKeyWindowsGuiOther.Key_21706d06fdb44aab,
                    null);
                // At this point the current item is the leading overall-progress segment, which is
                // shown as full during the 1500 ms preparation pause.
                ProgressViewModel.OverallProgressBarCurrentItem.ScanProgress = 1;
                await Task.Delay(1500);

                if (scanJunk)
                {
                    // Advances from the overall segment to the junk segment, which only exists
                    // when junk scanning is enabled.
                    ProgressViewModel.Next(false);
                    ProgressViewModel.NextText = L._I( // Preparing Tracking Cookie Scanner
                        LKeyWindowsGuiOther.Key_21706d06fdb44aab,
                        null);
                    // DoJunkScanSegment is static, so the log category is passed explicitly, and
                    // it uses no instance state.
                    await DoJunkScanSegment(result, LogCat);
                }
                // Advances to the tracking-cookie segment, coming either from the junk segment or
                // straight from the overall segment when junk scanning is off.
                ProgressViewModel.Next(scanJunk);
                // The next text always names the step after the tracking-cookie scan. For example,
                // with startup scanning off and browser scanning on, it shows the web browser
                // preparing text; with both off, it shows finalising.
                ProgressViewModel.NextText = scanStartup ? 
                        L._I( // Preparing Startup Program Scanner
                        LKeyWindowsGuiOther.Key_fec67850faf4467e,
                        null) :
                        (scanBrowsers ? L._I( // Preparing Web Browser Scanner
                        LKeyWindowsGuiOther.Key_6b7c6ce37aaa42d1,
                        null) : 
                            L._I( // Finalising
                        LKeyWindowsGuiOther.Key_b5dbc7701d4447a0,
                        null));
                
                // Runs on every scan regardless of preferences, matching the tracking-cookie
                // segment that GetScanningSegments always adds.
                await DoTrackingCookieSegment(result, LogCat);
                
                if (scanStartup)
                {
                    // Each optional scanner advances the display only when it runs, mirroring the
                    // conditional segment adds in GetScanningSegments.
                    ProgressViewModel.Next();
                    ProgressViewModel.NextText = scanBrowsers ? L._I( // Preparing Web Browser Scanner
                        LKeyWindowsGuiOther.Key_6b7c6ce37aaa42d1,
                        null): 
                        L._I( // Finalising
                        LKeyWindowsGuiOther.Key_b5dbc7701d4447a0,
                        null);
                    await DoStartupProgramsScan(result, LogCat);
                }
                if (scanBrowsers)
                {
                    ProgressViewModel.Next();
                    ProgressViewModel.NextText = L._I( // Finalising
                        LKeyWindowsGuiOther.Key_b5dbc7701d4447a0,
                        null);
                    await DoBrowserScan(result, LogCat);
                }

                // Moves to the final scan-complete segment, which has no bar, and marks its
                // progress as full before the closing pause.
                ProgressViewModel.Next();
                ProgressViewModel.OverallProgressBarCurrentItem.ScanProgress = 1;
                ProgressViewModel.MessageText = L._I( // Scan done
                    LKeyWindowsWindows11_9.Key_80c4014b89bd410a,
                    null);
                await Task.Delay(1500);
                // Finish runs after the done message has been visible for 1500 ms; results are
                // recorded as finished only after that.
                ProgressViewModel.Finish(false);
                // Stamps the finish time and whether this was a scheduled scan before the result
                // is returned.
                result.RecordFinish(isScheduledScan);

                // Only scheduled scans report the completion time to the app service and raise the
                // finished notification; manual scans just return the result.
                if (isScheduledScan)
                {
                    try
                    {
                        Log.Info(LogCat, LGenerated
                            .Key_266E7F20CF7F4A9F__IPCClients_InvokeAsync_S__GetScheduleFromAppAsync_RespToString__ret);
                        // The timestamp request is started without being awaited, so returning the
                        // scan result does not wait for the app service to reply. The timestamp is
                        // sent as Unix time in UTC.
                        IpcClients.InvokeAsync<SSApp.SSAppClient>(async (appClient) =>
                        {
                            await appClient.SetScheduledScanDoneTimestampAsync(new SetScheduledScanDoneRequest()
                            {
                                ScanType = ScheduleScanType.CleanUpScan,
                                ScanCompleteUtc = DateTime.UtcNow.ToUnixTimestamp()
                            });
                        });
                    }
                    catch (Exception e)
                    {
                        Log.Exception(LogCat, e);
                    }

                    // Notifications touch UI state, so they are marshalled to the application
                    // dispatcher from this background task.
                    Application.Current.Dispatcher.SafeInvoke(() =>
                    {
                        _mainWindowViewModel.Notifications.CleanUpScanFinished(isScheduledScan);
                    });
                }

                // The same results object that every scanner segment filled in is returned to the
                // caller of StartScan.
                return result;
            });
        }

        /// <summary>
        /// Builds the ordered segment list and reports which optional scanners are enabled. The
        /// list always begins with an overall-progress segment, followed by the enabled scanners in
        /// the fixed order junk, tracking cookies, startup programs, web browser, and ends with a
        /// scan-complete segment. For example, junk on, startup off and browser on gives five
        /// segments: overall, junk, cookies, browser, complete.
        /// </summary>
        private List<ScannerProgressBarSegment> GetScanningSegments(out bool includeJunk, out bool includeStartup, out bool includeWebBrowser)
        {
            var segments = new List<ScannerProgressBarSegment>
            {
                new(
                    icon: L._I( // Overall Progress
                        LKeyWindowsWindows11_9.Key_c76dc76fdde54fd5,
                        null).Translation,
                    null,
                    ScannersOverallColour.Blue,
                    messageText: null,
                    hasBar: true,
                    canUseProgressAsOverviewPercentage: false)
            };
        
            // Preferences are read once here, so changing them mid-scan does not alter a scan that
            // has already started.
            var cleanUpScanPreferences = ServiceState.UserPreferences.CleanUpScan;
            includeJunk = cleanUpScanPreferences.IncludeJunkScanner;
            if (includeJunk)
            {
                segments.Add(CreateJunkScannerScannerProgressBarSegment());
            }

            // The tracking-cookie segment is added unconditionally because StartScan always runs
            // that scanner.
            segments.Add(CreateTrackingCookiesScannerScannerProgressBarSegment());

            includeStartup = cleanUpScanPreferences.IncludeStartupScanner;
            if (includeStartup)
            {
                segments.Add(CreateStartupProgramsScannerScannerProgressBarSegment());
            }

            includeWebBrowser = cleanUpScanPreferences.IncludeWebBrowserScanner;
            if (includeWebBrowser)
            {
                segments.Add(CreateBrowserCleanupScannerProgressBarSegment());
            }

            // The closing segment has no bar but may serve as the overview percentage, unlike the
            // opening overall segment, which has a bar but may not.
            segments.Add(new ScannerProgressBarSegment(
                    icon: L._I( // Scan Complete
                        LKeyWindowsWindows11_9.Key_c4ef94c5ec214c93,
                        null).Translation,
                    null,
                ScannersOverallColour.Blue,
                messageText: null,
                hasBar: false,
                canUseProgressAsOverviewPercentage: true)
            );
            return segments;
        }

        /// <summary>
        /// Each call creates a new segment, but all of them share the same junk estimator instance.
        /// </summary>
        public ScannerProgressBarSegment CreateJunkScannerScannerProgressBarSegment() => new (
            icon: L._I( // Junk Scanner
                LKeyWindowsGuiOther.Key_634ac3562fc74e99,
                null).Translation,
            estimator: _junkEstimator,
            activeColour: ScannersOverallColour.Blue,
            messageText: L._I(
            LKeyWindowsGuiOther.Key_d91db6d0ee164ff7,
            null),
            true,
            true);
        
        /// <summary>
        /// Segment for the always-run tracking-cookie scanner, tied to its own shared estimator.
        /// </summary>
        public ScannerProgressBarSegment CreateTrackingCookiesScannerScannerProgressBarSegment() => new (
            icon: L._I( // Tracking Cookies Scanner
                LKey.Key_8BB1532A1732445B_ScanSnooperProgressTitle,
                null).Translation,
            estimator: _trackingCookiesEstimator,
            activeColour: ScannersOverallColour.Blue,
            messageText: L._I(
            LKeyWindowsGuiOther.Key_5bf2a2067b014a16,
            null),
            true,
            true);

        /// <summary>
        /// Segment for the optional startup-program scanner, tied to its own shared estimator.
        /// </summary>
        public ScannerProgressBarSegment CreateStartupProgramsScannerScannerProgressBarSegment() => new (
            icon: L._I( // Startup Programs Scanner
                LKeyWindowsGuiOther.Key_8e6aaa4c7ec142b4,
                null).Translation,
            estimator: _startupProgramsEstimator,
            activeColour: ScannersOverallColour.Blue,
            messageText: L._I(
            LKeyWindowsGuiOther.Key_470607e5c03e46d1,
            null),
            true,
            true);
        
        /// <summary>
        /// Segment for the optional web-browser scanner, tied to its own shared estimator.
        /// </summary>
        public ScannerProgressBarSegment CreateBrowserCleanupScannerProgressBarSegment() => new (
            icon: L._I( // Web Browser Cleanup
                LKeyWindowsGuiOther.Key_a3eb092b953c4a7c,
                null).Translation,
            estimator: _browserCleanupEstimator,
            activeColour: ScannersOverallColour.Blue,
            messageText: L._I(
            LKeyWindowsGuiOther.Key_30491839d51a4198,
            null),
            true,
            true);
        
        /// <summary>
        /// Sends a single streaming request to the junk cleaner service and records every found
        /// file and the final summary in the results. Failures are logged and turned into an error
        /// summary rather than thrown, so StartScan goes on to the next scanner.
        /// </summary>
        public static async Task DoJunkScanSegment(CleanUpResults results, string logCat)
        {
            // Junk scanner - one shot request that does it all
            Log.Info(logCat, LOldCommon.Key_030a1f63863b400aMessage__Junk_scanner__This_might_take_a_while_as_System_IO_scans_folders);
        
            // Map all possible types into the wrapper, may have empty found files if we don't hit any.
            results.JunkCleanerFound = new();
            // A fresh id is generated for each run and sent with the request, tying this run's
            // results to the scan the service performs.
            results.JunkScannerId = Guid.NewGuid().ToString();
            // Pre-creates one wrapper per junk category so every reportable category exists in the
            // results, even those with no files found.
            foreach (JunkCleanerType type in Enum.GetValues<JunkCleanerType>())
            {
                // Undefied and Other get no wrapper, so they never appear in the junk results.
                if (type is JunkCleanerType.Undefied or JunkCleanerType.Other)
                    continue;
                
                results.JunkCleanerFound[type] = new JunkCategoryWrapper(type);
            }
        
            // The request carries the current user's folders, SID and thread count.
            StartJunkCleanerRequest junkRequest = new StartJunkCleanerRequest()
            {
                ScannerId = results.JunkScannerId,
                UserContext = new JunkCleanerUser()
                {
                    HomeDrive = UserEnvironment.UserHomeDrive,
                    HomeProfile = UserEnvironment.UserHomeProfilePath,
                    LocalAppData = UserEnvironment.UserLocalAppData,
                    TemporaryFolder = UserEnvironment.UserTempPath,
                    UserSid = UserEnvironment.UserSID,
                    WinDir = UserEnvironment.UserWindirPath,
                    ThreadCount = UserEnvironment.ScanThreadCount
                }
            };
            try
            {
                await IpcClients.InvokeAsync<JunkCleaner.JunkCleanerClient>(async (junkCleanerClient) =>
                {
                    var call = junkCleanerClient.StartScan(junkRequest);
                    // Reads updates until the service completes the stream; any other update kinds
                    // are ignored.
                    await foreach (JunkCleanerScanProgressUpdate update in call.ResponseStream.ReadAllAsync())
                    {
                        switch (update.UpdateCase)
                        {
                            case JunkCleanerScanProgressUpdate.UpdateOneofCase.FileFound:
                                // Indexes the pre-built dictionary directly, so every found file
                                // must carry a category mapped above. Otherwise the lookup throws
                                // and the catch below ends the segment.
                                results.JunkCleanerFound[update.FileFound.File.CleanerType].Files.Add(update.FileFound);
                                break;
                            case JunkCleanerScanProgressUpdate.UpdateOneofCase.Summary:
                                results.JunkCleanerSummary = update.Summary;
                                break;
                        }
                    }
                });
            }
            catch (Exception e)
            {
                // Keeps a summary that already arrived before the failure; only substitutes an
                // error summary when none was received.
                results.JunkCleanerSummary ??= new JunkCleanerScanSummary() { Error = true };
                Log.Exception(logCat, e, LOldCommon.Key_3d364b5eab9d491e__Error_occurred_running_junk_scan);
            }
        }
        
        /// <summary>
        /// Streams tracking cookies from the browser cleaner service, grouping them by browser. It
        /// is an instance method because it opens the threat callback window and uses the per-scan
        /// flag.
        /// </summary>
        public async Task DoTrackingCookieSegment(CleanUpResults results, string logCat)
        {
            Log.Info(logCat, LOldCommon.Key_9eb43f6c02534d55__Starting_tracking_cookie_scan);
            // Cleared here so a new scan can show the threat callback window again.
            _trackingCookieShownForScan = false;
            // Replaces any cookies left in the results from an earlier run before collecting new
            // ones.
            results.TrackingCookies = new();
            results.TrackingCookieScannerId = Guid.NewGuid().ToString();
        
            StartTrackingCookieRequest request = new StartTrackingCookieRequest()
            {
                ScannerId = results.TrackingCookieScannerId,
                UserSid = UserEnvironment.UserSID
            };
            
            try
            {
                
                await IpcClients.InvokeAsync<BrowserCleaner.BrowserCleanerClient>(async (browserCleanerClient) =>
                {
                    var call = browserCleanerClient.StartTrackingCookieScan(request);
                    await foreach (TrackingCookieProgressUpdate update in call.ResponseStream.ReadAllAsync())
                    {
                        switch (update.UpdateCase)
                        {
                            // Found
                            case TrackingCookieProgressUpdate.UpdateOneofCase.CookieFound:
                                // Cookies are grouped per browser, and a wrapper is created the
                                // first time a browser appears in the stream.
                                Browser key = update.CookieFound.Browser;
                                if (!results.TrackingCookies.ContainsKey(key))
                                {
                                    results.TrackingCookies[key] = new TrackingCookieWrapper(key);
                                }
                                results.TrackingCookies[key].TrackingCookies.Add(update.CookieFound);
                                // License isn't paid up - show the threat callback window (kind of like virus threats)
                                if (ServiceState.Account.IsFreeScanTrial && !_trackingCookieShownForScan)
                                {
                                    // Only the first cookie found in a scan is shown, and only
                                    // when the account is on the free scan trial. Later cookies in
                                    // the same scan are still recorded but open no window.
                                    _mainWindowViewModel.ShowThreatCallbackWindow([
                                        new DetectedFile()
                                        {
                                            FilePath = update.CookieFound.FilePath,
                                            MalwareName = update.CookieFound.Name,
                                            IsTrackingCookie = true
                                        }
                                    ]);
                                    _trackingCookieShownForScan = true;
                                }
                                
                                break;
                            case TrackingCookieProgressUpdate.UpdateOneofCase.Summary:
                                results.TrackingCookieSummary = update.Summary;
                                break;
                        }
                    }

                });
            }
            catch (Exception e)
            {
                // As with the other scanners, an error summary replaces only a missing summary,
                // and the exception is logged rather than thrown.
                results.TrackingCookieSummary ??= new TrackingCookieProgressSummary() { Error = true };
                Log.Exception(logCat, e);
            }
        }
        
        /// <summary>
        /// Streams startup programs from the startup-programs service into a flat list and records
        /// the final summary, with the same error handling as the other scanners.
        /// </summary>
        public async Task DoStartupProgramsScan(CleanUpResults results, string logCat)
        {
            Log.Info(logCat, LOldCommon.Key_8ccd8c3def1b497b__Starting_Startup_Program_Scan);
            
            results.StartupProgramsFound = new ();
            results.StartupProgramScannerId = Guid.NewGuid().ToString();

            // Only the user's SID and local app data folder are sent for the startup-program scan.
            StartStartupProgramScanRequest request = new StartStartupProgramScanRequest
            {
                ScannerId = results.StartupProgramScannerId,
                UserContext = new StartupProgramUser
                {
                    UserSid = UserEnvironment.UserSID,
                    LocalAppData = UserEnvironment.UserLocalAppData
                },
            };

            try
            {
                await IpcClients.InvokeAsync<StartupPrograms.StartupProgramsClient>(async (client) =>
                {
                    var call = client.StartScan(request);
                    await foreach (StartupProgramProgressUpdate update in call.ResponseStream.ReadAllAsync())
                    {
                        switch (update.UpdateCase)
                        {
                            case StartupProgramProgressUpdate.UpdateOneofCase.Found:
                                // Each found program gets its icon resolved from its icon data
                                // path, with the standard startup tool image passed as the
                                // fallback.
                                update.Found.Icon =
                                    IconExtractor.GetInstallerIcon(update.Found.IconDataPath, ResourceHelper.GetImageUri(LocationsList.Path2_StandardFiles_FilesFolderName_Images_ToolStartup64pngFullPath,null));
                                results.StartupProgramsFound.Add(update.Found);
                                break;
                            case StartupProgramProgressUpdate.UpdateOneofCase.Summary:
                                results.StartupProgramSummary = update.Summary;
                                break;
                        }
                    }
                });
            }
            catch (Exception e)
            {
                // Failure leaves whatever programs were already added in the list and substitutes
                // an error summary only if none arrived.
                results.StartupProgramSummary ??= new StartupProgramSummary() { Error = true };
                Log.Exception(logCat, e);
            }
        }
        
        /// <summary>
        /// Streams per-browser, per-category progress from the browser cleaner service and merges
        /// it into one BrowserItem per browser.
        /// </summary>
        public async Task DoBrowserScan(CleanUpResults results, string logCat)
        {
            Log.Info(logCat, LOldCommon.Key_dae9152489f64779__Starting_web_browser_clean);
            
            results.Browsers = new ();
            results.BrowsersScannerId = Guid.NewGuid().ToString();

            StartBrowserScanRequest request = new StartBrowserScanRequest
            {
                ScannerId = results.BrowsersScannerId,
                UserSid = UserEnvironment.UserSID,
            };
            
            try
            {
                // Items are built in a local dictionary and copied into results.Browsers only
                // after the stream ends. If the call throws, results.Browsers stays empty even
                // when some updates had arrived.
                var browsersFound = new Dictionary<Ipc.Protos.Browser.Browser, BrowserItem>();
                await IpcClients.InvokeAsync<BrowserCleaner.BrowserCleanerClient>(async (browserCleanerClient) =>
                {
                    var call = browserCleanerClient.StartBrowserScan(request);
                    await foreach (BrowserScanProgressUpdate update in call.ResponseStream.ReadAllAsync())
                    {
                        switch (update.UpdateCase)
                        {
                            case BrowserScanProgressUpdate.UpdateOneofCase.CategoryProgress:
                                // A browser's item is created on its first update of any category.
                                if (!browsersFound.ContainsKey(update.CategoryProgress.Browser))
                                {
                                    browsersFound[update.CategoryProgress.Browser] = new BrowserItem()
                                    {
                                        WebBrowser = update.CategoryProgress.Browser 
                                    };
                                }

                                // Every category follows the same pattern: create the category and
                                // its wrapper on first use, append the update's entries, and add
                                // its count. For example, two History updates with counts 3 and 4
                                // for one browser produce a single History category with Count 7
                                // and both sets of entries. Categories not listed here are
                                // ignored.
                                switch (update.CategoryProgress.Category)
                                {
                                    case BrowserCategory.History:
                                        // Each category object records its browser and category
                                        // from the first update that created it.
                                        browsersFound[update.CategoryProgress.Browser].HistoryCategory ??=
                                            new BrowserItemCategory()
                                            {
                                                Browser = update.CategoryProgress.Browser,
                                                Category = update.CategoryProgress.Category
                                            };
                                        
                                        browsersFound[update.CategoryProgress.Browser].HistoryCategory.HistoryWrapper ??=
                                            new HistoryInfoWrapper();
                                        browsersFound[update.CategoryProgress.Browser].HistoryCategory.HistoryWrapper
                                            .Entries.Add(update.CategoryProgress.HistoryWrapper.Entries);
                                        browsersFound[update.CategoryProgress.Browser].HistoryCategory.Count +=
                                            update.CategoryProgress.Count;
                                        break;
                                    case BrowserCategory.Cookies:
                                        browsersFound[update.CategoryProgress.Browser].CookiesCategory ??=
                                            new BrowserItemCategory()
                                            {
                                                Browser = update.CategoryProgress.Browser,
                                                Category = update.CategoryProgress.Category
                                            };
                                        
                                        browsersFound[update.CategoryProgress.Browser].CookiesCategory.CookiesWrapper ??=
                                            new CookieInfoWrapper();
                                        browsersFound[update.CategoryProgress.Browser].CookiesCategory.CookiesWrapper
                                            .Cookies.Add(update.CategoryProgress.CookiesWrapper.Cookies);
                                        browsersFound[update.CategoryProgress.Browser].CookiesCategory.Count +=
                                            update.CategoryProgress.Count;
                                        break;
                                    case BrowserCategory.Downloads:
                                        browsersFound[update.CategoryProgress.Browser].DownloadCategory ??=
                                            new BrowserItemCategory()
                                            {
                                                Browser = update.CategoryProgress.Browser,
                                                Category = update.CategoryProgress.Category
                                            };
                                        browsersFound[update.CategoryProgress.Browser].DownloadCategory.DownloadsWrapper ??=
                                            new DownloadWrapper();
                                        browsersFound[update.CategoryProgress.Browser].DownloadCategory.DownloadsWrapper
                                            .Downloads.Add(update.CategoryProgress.DownloadsWrapper.Downloads);
                                        browsersFound[update.CategoryProgress.Browser].DownloadCategory.Count +=
                                            update.CategoryProgress.Count;
                                        break;
                                    case BrowserCategory.CachedItems:
                                        browsersFound[update.CategoryProgress.Browser].CacheCategory ??=
                                            new BrowserItemCategory()
                                            {
                                                Browser = update.CategoryProgress.Browser,
                                                Category = update.CategoryProgress.Category
                                            };
                                        browsersFound[update.CategoryProgress.Browser].CacheCategory.CacheWrapper ??=
                                            new CacheWrapper();
                                        browsersFound[update.CategoryProgress.Browser].CacheCategory.CacheWrapper
                                            .Cache.Add(update.CategoryProgress.CacheWrapper.Cache);
                                        browsersFound[update.CategoryProgress.Browser].CacheCategory.Count +=
                                            update.CategoryProgress.Count;
                                        break;
                                    case BrowserCategory.SavedLogins:
                                        browsersFound[update.CategoryProgress.Browser].LoginsCategory ??=
                                            new BrowserItemCategory()
                                            {
                                                Browser = update.CategoryProgress.Browser,
                                                Category = update.CategoryProgress.Category
                                            };
                                        browsersFound[update.CategoryProgress.Browser].LoginsCategory.LoginsWrapper ??=
                                            new LoginInfoWrapper();
                                        browsersFound[update.CategoryProgress.Browser].LoginsCategory.LoginsWrapper
                                            .Logins.Add(update.CategoryProgress.LoginsWrapper.Logins);
                                        browsersFound[update.CategoryProgress.Browser].LoginsCategory.Count +=
                                            update.CategoryProgress.Count;
                                        break;
                                }

                                break;
                            case BrowserScanProgressUpdate.UpdateOneofCase.Summary:
                                results.BrowserSummary = update.Summary;
                                break;
                        }
                    }
                    // Runs only after the stream completes normally; values come out in dictionary
                    // order, with one item per browser.
                    results.Browsers.AddRange(browsersFound.Values);
                });
            }
            catch (Exception e)
            {
                // On failure, an error summary is stored only if the service had not already sent
                // one.
                results.BrowserSummary ??= new BrowserScanProgressSummary() { Error = true };
                Log.Exception(logCat, e);
            }
        }

        /// <summary>
        /// Raises the start notification for scheduled scans, then raises ScanStarting on the UI
        /// dispatcher so handlers can update the UI even though callers may be on another thread.
        /// </summary>
        protected virtual void OnScanStarting(bool isScheduled)
        {
            if (isScheduled)
            {
                // Manual scans raise no start notification, only the ScanStarting event below.
                _mainWindowViewModel.Notifications.CleanUpScanStarted(isScheduled);
            }

            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                ScanStarting?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
