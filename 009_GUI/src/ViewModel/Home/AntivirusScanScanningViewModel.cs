/*
 * Runs on-demand antivirus scans from the GUI and shows their progress in a three-segment progress
 * view: starting, scanning and loading results. Scan requests are built from user preferences,
 * from stored command-line or context-menu switches, or from a custom selection, and are sent
 * through the IPC clients. A new scan goes through StartScan into DoOnDemandScan, which reads the
 * start stream and, once the scan is reported as continued, calls ContinueOnDemandScan to follow
 * the state stream. ContinueMainUiScan enters that same follow step for a scan that is already
 * running. HandleOnDemandScanResults then finishes the view, notifies, sends analytics and raises
 * ScanCompleted. The scanner id and two segments are static, so every instance and the static
 * methods share them.
 */
using Google.Protobuf.WellKnownTypes;
using GUI.Controls;
using GUI.Model;
using GUI.Util;
using GUI.ViewModel.Navigation;
using GUI.ViewModel.Windows;
using HelperClient;
using Ipc.Protos.Antivirus;
using Ipc.Protos.SSApp;
using Grpc.Core;
using metric_geezer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using ami.loc.guib;
using Utilizr.Async;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.Win.Info;
using Utilizr.Win.Util;
using Utilizr.WPF;
using Utilizr.WPF.Attached;
using Utilizr.WPF.Extension;
using RelayCommand = Utilizr.WPF.RelayCommand;

namespace GUI.ViewModel.Home;

public class AntivirusScanScanningViewModel : ParentViewModel
{
    private readonly MainWindowViewModel _mainWindowViewModel;
    private readonly AntivirusScanViewModel _antivirusScanViewModel;

    /// <summary>
    /// Icon values for the segments. The scanning segment switches from the first to the second
    /// when detections arrive, and the results segment switches from the third to the fourth on
    /// detections or error.
    /// </summary>
    private static readonly string _avSegmentScanningNoMalwareImage = ami.loc.guib.AntivirusScanScanningViewModel.JL();
    private static readonly string _avSegmentScanningMalwareImage = ami.loc.guib.AntivirusScanScanningViewModel.Jl();
    private static readonly string _avSegmentDoneNoMalwareImage = ami.loc.guib.AntivirusScanScanningViewModel.aG();
    private static readonly string _avSegmentDoneMalwareOrErrorImage = ami.loc.guib.AntivirusScanScanningViewModel.JM();

    /// <summary>
    /// These are static, so the same two segment objects are used by every instance and by the
    /// static scan methods. Reset puts their icons back because a finished scan may have swapped
    /// them.
    /// </summary>
    private static readonly ScannerProgressBarSegment _scanningSegment;
    private static readonly ScannerProgressBarSegment _loadingResultsSegment;
    /// <summary>
    /// Id that pause, resume and stop requests address. It is set when a scan starts (StartScan) or
    /// is rejoined (ContinueOnDemandScan), and stays empty until then.
    /// </summary>
    private static string _activeScannerId;
    private static bool _isPaused;

    public event ScanStartingDelegate ScanStarting;
    public event ScanStartingDelegate ScanContinuing;
    public event ScanCompletedDelegate ScanCompleted;

    /// <summary>
    /// Tied to animation, not to the scan's real state: a paused scan has IsAnimating set false
    /// when the state stream is followed, so it reports false here.
    /// </summary>
    public bool IsScanning => ProgressViewModel.IsAnimating;

    public ProgressViewModel ProgressViewModel { get; }

    /// <summary>
    /// Runs once per process, so the shared scanning and results segments are created a single
    /// time.
    /// </summary>
    static AntivirusScanScanningViewModel()
    {
        _activeScannerId = string.Empty;
        _isPaused = false;

        _scanningSegment = CreateScanningProgressBarSegment();
        _loadingResultsSegment = CreateLoadingResultsProgressBarSegment();
    }

    public AntivirusScanScanningViewModel(MainWindowViewModel mainWindowViewModel, AntivirusScanViewModel antivirusViewModel)
    {
        _mainWindowViewModel = mainWindowViewModel;
        _antivirusScanViewModel = antivirusViewModel;

        // Segment order matters: each Next call moves from starting to scanning, then from
        // scanning to loading results.
        ProgressViewModel = new ProgressViewModel
        (
            [
                CreateScannersStartingProgressBarSegment(),
                _scanningSegment,
                _loadingResultsSegment,
            ],
            ScanSupportedActionButtons.StopPauseResume,
            showNextText: false,
            isNextTextClickable: false,
            nextTextCommand: null,
            singleEstimator: null
        );
        ProgressViewModel.NextText = L._I(ami.loc.guib.AntivirusScanScanningViewModel.CH());
        ProgressViewModel.IsNextTextClickable = true;
        // The clickable next text returns to the splash view. It is only made visible when a scan
        // ends in error; Reset hides it again.
        ProgressViewModel.NextTextCommand = new RelayCommand(_antivirusScanViewModel.ShowSplashView);
        // Records the new pause state and sends Pause or Resume for the active scanner id.
        // UpdateScanState logs its own failures, so this async handler does not throw.
        ProgressViewModel.PauseResumeChanged += async isNowPaused =>
        {
            _isPaused = isNowPaused;
            await UpdateScanState(isNowPaused ? ScanSupportedAction.Pause : ScanSupportedAction.Resume, _activeScannerId);
        };
        ProgressViewModel.StopRequested += async () =>
        {
            await UpdateScanState(ScanSupportedAction.Stop, _activeScannerId);
        };

        // Re-renders the progress texts whenever the UI language changes.
        L.LocaleChanged += (_, _) => ProgressViewModel.InvalidateLocale();

        Reset();
    }

    /// <summary>
    /// A fresh starting segment is built on every call, while the scanning and results segments
    /// stay shared statics.
    /// </summary>
    public static ScannerProgressBarSegment CreateScannersStartingProgressBarSegment()
    {
        return new(ami.loc.guib.AntivirusScanScanningViewModel.DZ(), null, ScannersOverallColour.Green, null, true, false);
    }
    public static ScannerProgressBarSegment CreateScanningProgressBarSegment()
    {
        return new(_avSegmentScanningNoMalwareImage, null, ScannersOverallColour.Green, null, true, true);
    }
    public static ScannerProgressBarSegment CreateLoadingResultsProgressBarSegment()
    {
        return new(_avSegmentDoneNoMalwareImage, null, ScannersOverallColour.Green, null, false, true);
    }

    /// <summary>
    /// Puts the progress view back to its pre-scan state. It is called at construction and on the
    /// dispatcher before each new scan, and it swaps in a new starting segment while reusing the
    /// two shared ones.
    /// </summary>
    public void Reset()
    {
        ProgressViewModel.TitleText = L._I(ami.loc.guib.AntivirusScanScanningViewModel.Jm());
        ProgressViewModel.ShowNextText = false;
        _scanningSegment.Icon = _avSegmentScanningNoMalwareImage;
        _loadingResultsSegment.Icon = _avSegmentDoneNoMalwareImage;
        ProgressViewModel.OverallProgressBarSegments = [
            CreateScannersStartingProgressBarSegment(),
            _scanningSegment,
            _loadingResultsSegment,
        ];
        ProgressViewModel.Reset(true);
    }

    /// <summary>
    /// Asks the scanner to pause, resume or stop. Any failure is logged with the scanner id and
    /// action and is not rethrown, so the UI handlers calling this keep running.
    /// </summary>
    public async Task UpdateScanState(ScanSupportedAction action, string scannerId)
    {
        try
        {
            await Util.IpcClients.InvokeAsync(async client =>
            {
                await client.ChangeOnDemandScanStateAsync(new ChangeOnDemandScanStateRequest
                {
                    Action = action,
                    ScannerId = scannerId,
                });
            });
        }
        catch (Exception e)
        {
            Log.Exception(e, $"{ami.loc.guib.AntivirusScanScanningViewModel.abe()}{scannerId}{ami.loc.guib.AntivirusScanScanningViewModel.abF()}{action}{ami.loc.guib.AntivirusScanScanningViewModel.J()}");
        }
    }

    /// <summary>
    /// Builds a custom scan from switches stored by another launch and waits until their count
    /// settles. For example, 5 entries on the first read differ from the starting 0, so the pass
    /// skips copying; 5 again on the next read are copied and the loop ends. A count of 0 on the
    /// first read also matches and stops the loop at once.
    /// </summary>
    public Task StartScanCliCustom()
    {
        var numArgs = 0;
        var customScanDetails = new CustomScanDetails();
        var startedByWindowsExplorer = false;

        // retry looking for the args a few times
        // (might not be written yet, or the user may have cancelled too soon (ugh))
        for (var i = 0; i < 10; i++)
        {
            // Blocks the calling thread for 500 ms each pass. All of this runs synchronously
            // before a Task is returned, so up to ten passes can delay the caller by several
            // seconds.
            Sleeper.Sleep(500);
            var oldArgCount = numArgs;

            Util.ScanStoredSwitches.GlobalMutex.ExecuteSynchronized(() =>
            {
                Loadable<ScanStoredSwitches>.ReloadInstance();
                numArgs = Loadable<ScanStoredSwitches>.Instance.CustomScanFiles.Count +
                          Loadable<ScanStoredSwitches>.Instance.CustomScanFolders.Count;

                // check if we are still the same number of files
                // this would indicate we've finished reading them and can let the scan start
                if (numArgs != oldArgCount)
                { return;}

                // Copies files as stored. Folders are trimmed of a trailing suffix string and then
                // of trailing quote characters.
                customScanDetails.Files.AddRange(Loadable<ScanStoredSwitches>.Instance.CustomScanFiles?.ToList() ?? []);
                customScanDetails.Folders.AddRange(
                    Loadable<ScanStoredSwitches>.Instance.CustomScanFolders?.Select(p => p.TrimEnd(ami.loc.guib.AntivirusScanScanningViewModel.aBs()).TrimEnd('"'))
                        .ToList() ?? []
                );

                startedByWindowsExplorer = Loadable<ScanStoredSwitches>.Instance.CustomScanViaContextMenu;

                // && binds tighter than ||: archives are included when the stored switch asks for
                // them, or when the scan came from the context menu and the user's on-demand
                // archive preference is on.
                customScanDetails.IncludeArchive =
                    Loadable<ScanStoredSwitches>.Instance.CustomScanIncludeArchives ||
                    startedByWindowsExplorer && Util.ServiceState.UserPreferences.Advanced.ScanArchivesOnDemand;

                customScanDetails.DetectionAction = Util.ServiceState.UserPreferences.Advanced.VirusDetectedAction;
                customScanDetails.FilesToScan = Util.ServiceState.UserPreferences.Advanced.AvFileTypesToScan;

                customScanDetails.CustomScanName = startedByWindowsExplorer
                    ? ami.loc.guib.AntivirusScanScanningViewModel.aBt()
                    : ami.loc.guib.AntivirusScanScanningViewModel.aBT();

                // Clears the stored custom-scan switches once they have been copied; the returned
                // task is not awaited.
                Util.ScanStoredSwitches.ClearCustomScanAsync();
            }, 500, false);

            // our args have stopped changing, kill this loop
            if (numArgs == oldArgCount)
            { break;}
        }

        // handle scenario in which a user right clicks a folder on a removable drive, and that folder no longer exists
        try
        {
            // Removable drive names are lowercased so the check below can match paths without
            // regard to case.
            var removableDrives = DriveInfo.GetDrives()
                .Where(d => d.DriveType == DriveType.Removable)
                .Select(d => d.Name.ToLowerInvariant()).ToList();

            for (var i = 0; i < customScanDetails.Folders.Count; i++)
            {
                var drive = Path.GetPathRoot(customScanDetails.Folders[i]);

                if (drive == null)
                {
                    continue;
                }

                // Ensures the root ends with the same suffix before it is compared with the drive
                // names.
                if (!drive.EndsWith(ami.loc.guib.AntivirusScanScanningViewModel.iD()))
                {
                    drive += ami.loc.guib.AntivirusScanScanningViewModel.iD();
                }

                if (!removableDrives.Any(x => x.Contains(drive.ToLowerInvariant())))
                {
                    continue;
                }

                // Only the first folder on a removable drive is examined. If it exists, nothing
                // changes. If it is missing, it is replaced by its drive root, so a vanished
                // folder on a removable drive scans the whole drive instead.
                if (Directory.Exists(customScanDetails.Folders[i]))
                {
                    break;
                }

                customScanDetails.Folders[i] = drive;
                break;
            }
        }
        catch (Exception e)
        {
            // A failure here is logged and the scan still starts, with the folder list as it
            // stands.
            Log.Exception(LogCat, e, ami.loc.guib.AntivirusScanScanningViewModel.g());
        }

        // The id set here is replaced by a new one inside the private StartScan.
        return StartScan(new OnDemandScanRequest
        {
            ScannerId = Guid.NewGuid().ToString(),
            ScanType = startedByWindowsExplorer ? OnDemandScanType.CustomExplorerContextMenu : OnDemandScanType.CustomCommandLineArgs,
            PerformDefinitionUpdatesCheck = true,
            ExtraOptions = customScanDetails,
        }, true,
            startedByWindowsExplorer ? ami.loc.guib.AntivirusScanScanningViewModel.Jn()
            : ami.loc.guib.AntivirusScanScanningViewModel.JN());
    }

    /// <summary>
    /// Passes the caller's details unchanged; user preferences are not applied here as they are in
    /// the scan-type overload.
    /// </summary>
    public Task StartScanUiCustom(CustomScanDetails customScanDetails, string analyticsSource)
    {
        return StartScan(new OnDemandScanRequest
        {
            ScannerId = Guid.NewGuid().ToString(),
            ScanType = OnDemandScanType.CustomUi,
            PerformDefinitionUpdatesCheck = true,
            ExtraOptions = customScanDetails
        }, true, analyticsSource);
    }

    // used for manual scan trigger, and by scheduled scans
    public Task StartScan(OnDemandScanType scanType, bool showStartScanNotification, string analyticsStartSource, bool isScheduledScan = false)
    {
        // Logged only for scheduled scans; manual starts go straight to building the request.
        if (isScheduledScan)
        { Log.Info(LogCat, $"{ami.loc.guib.AntivirusScanScanningViewModel.JO()}{scanType}"); }

        var request = new OnDemandScanRequest
        {
            ScannerId = Guid.NewGuid().ToString(),
            ScanType = scanType,
            PerformDefinitionUpdatesCheck = true,
            IsScheduledScan = isScheduledScan,
            ExtraOptions = CustomScanDetails.NewDefault()
        };

        // If reading preferences throws, the detection action falls back to Unknown. Any value
        // already assigned before the throw, or the NewDefault value, is kept for the other
        // options.
        try
        {
            request.ExtraOptions.DetectionAction = Util.ServiceState.UserPreferences.Advanced.VirusDetectedAction;
            request.ExtraOptions.IncludeArchive = Util.ServiceState.UserPreferences.Advanced.ScanArchivesOnDemand;
            request.ExtraOptions.FilesToScan = Util.ServiceState.UserPreferences.Advanced.AvFileTypesToScan;
        }
        catch (Exception e)
        {
            Log.Exception(LogCat, e, ami.loc.guib.AntivirusScanScanningViewModel.g());
            request.ExtraOptions.DetectionAction = VirusDetectedAction.Unknown;
        }

        return StartScan(request, showStartScanNotification, analyticsStartSource);
    }

    private async Task StartScan(OnDemandScanRequest scanRequest, bool showStartScanNotification, string analyticsScanSource, bool continuePreviousScan = false)
    {
        // Example: a scheduled start passes false for the notification. If the main window is
        // hidden, the notification is still shown, because nothing else would tell the user a scan
        // began.
        var forceNotification = !showStartScanNotification && !_mainWindowViewModel.IsMainWindowVisible;

        // A custom scan with no paths stops here, before analytics are sent, the ScanStarting
        // event is raised, or the view is reset.
        if (OnDemandScanTypeEx.IsCustomScan(scanRequest.ScanType) && scanRequest.AllExtraPaths.Count < 1)
        {
            Log.Info(ami.loc.guib.AntivirusScanScanningViewModel.abB());
            return;
        }

        // The same dictionary is passed on and extended when results are handled, so start and
        // finish analytics share scan type and scheduled flag.
        var props = new Dictionary<string, object>
        {
            [ami.loc.guib.AntivirusScanScanningViewModel.oa()] = $"{scanRequest.ScanType}".ToLowerInvariant(),
            [ami.loc.guib.AntivirusScanScanningViewModel.ob()] = scanRequest.IsScheduledScan,
        };

        MetricGeezer.Send(p => p.OnBehaviourInteract(
            ami.loc.guib.AntivirusScanScanningViewModel.ff(),
            ami.loc.guib.AntivirusScanScanningViewModel.aAC(),
            ami.loc.guib.AntivirusScanScanningViewModel.aBU(),
            analyticsScanSource,
            additionalProperties:props));

        OnScanStarting(scanRequest.ScanType);

        // A fresh id replaces the caller's one and becomes the static active id, so pause and stop
        // target this scan from now on.
        scanRequest.ScannerId = _activeScannerId = Guid.NewGuid().ToString();
        scanRequest.AnalyticsScanSource = analyticsScanSource;

        Log.Info(LogCat, $"{ami.loc.guib.AntivirusScanScanningViewModel.abb()}{scanRequest.ScanType.ToString().ToLowerInvariant()}{ami.loc.guib.AntivirusScanScanningViewModel.abC()}{scanRequest.ScannerId}{ami.loc.guib.AntivirusScanScanningViewModel.abc()}{scanRequest.IsScheduledScan}");
        Log.Debug(LogCat, $"{ami.loc.guib.AntivirusScanScanningViewModel.abD()}{Environment.NewLine}{ami.loc.guib.AntivirusScanScanningViewModel.abd()}{string.Join(',', scanRequest.ExtraOptions.Files)}{ami.loc.guib.AntivirusScanScanningViewModel.po()}{Environment.NewLine}{ami.loc.guib.AntivirusScanScanningViewModel.abE()}{string.Join(',', scanRequest.ExtraOptions.Folders)}{ami.loc.guib.AntivirusScanScanningViewModel.po()}{Environment.NewLine}{ami.loc.guib.AntivirusScanScanningViewModel.po()}");

        // Non-scheduled scans queue a fire-and-forget request that runs on a pool thread after a
        // 60-second sleep; its outcome is not observed.
        if (!scanRequest.IsScheduledScan)
        {
            _ = Task.Run(() =>
            {
                Thread.Sleep(60_000);
                _ = Util.IpcClients.InvokeAsync(async ssAppClient =>
                {
                    await ssAppClient.TriggerVerifyLinkEmailNotificationAsync(new Empty());
                });
            });
        }

        // Runs on the dispatcher because Reset and the notifications touch bound UI state.
        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            Reset();
            if (forceNotification || showStartScanNotification)
            {
                _mainWindowViewModel.Notifications.OnDemandScanStarted(scanRequest.ScanType, scanRequest.IsScheduledScan);
            }
        });

        // The whole scan runs inside Task.Run and is awaited, so the returned task completes only
        // after the results have been handled.
        await Task.Run(async () =>
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                ProgressViewModel.MessageText = L._I(ami.loc.guib.AntivirusScanScanningViewModel.aBu());
                ProgressViewModel.OverallProgressBarCurrentItem.ScanProgress = 0.0;
            });
            // The 1.5-second pause keeps the starting segment visible before Next moves the view
            // to the scanning segment.
            await Task.Delay(1500);
            ProgressViewModel.Start();
            ProgressViewModel.Next(animateCurrentFinished: false, clearCurrentMessage: true);
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                ProgressViewModel.RawValue= L.@_(ami.loc.guib.AntivirusScanScanningViewModel.wU());
            });

            var scanResults = await DoOnDemandScan(scanRequest, ProgressViewModel, _loadingResultsSegment, LogCat).ConfigureAwait(false);

            await HandleOnDemandScanResults(true, scanResults, ProgressViewModel, props).ConfigureAwait(false);
        });
    }

    private async Task HandleOnDemandScanResults(bool isSameGuiInstance, OnDemandScanProgressSummary results,
        ProgressViewModel progressViewModel, Dictionary<string, object>? additionalAnalyticsProperties = null)
    {
        // Advances from the scanning segment to the loading-results segment before the outcome is
        // shown.
        ProgressViewModel.Next(animateCurrentFinished: true, clearCurrentMessage: false);
        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            // An error turns the current segment red, shows the link back to the splash view, and
            // marks the results to hold the scan view. Any other status only sets the finished
            // message.
            if (results.ScanStatus == OnDemandScanStatus.Error)
            {
                progressViewModel.OverallProgressBarCurrentItem.ActiveColour = ScannersOverallColour.Red;
                progressViewModel.OverallProgressBarCurrentItem.Icon = _avSegmentDoneMalwareOrErrorImage;
                progressViewModel.MessageText = L._I(ami.loc.guib.AntivirusScanScanningViewModel.aBV());
                progressViewModel.ShowNextText = true;
                results.HoldingScanView = true;
            }
            else
            {
                progressViewModel.MessageText = L._I(ami.loc.guib.AntivirusScanScanningViewModel.aBv());
            }
        });
        progressViewModel.Finish(animateCurrentFinished: false, updatePercentValue: true);

        // Leaves the finished view on screen for 1.5 seconds before notifications and completion
        // handlers run.
        await Task.Delay(1500);

        // The dictionary is null when the scan was rejoined through ContinueMainUiScan, so the
        // keys are rebuilt from the results themselves.
        additionalAnalyticsProperties ??= new Dictionary<string, object>
        {
            [ami.loc.guib.AntivirusScanScanningViewModel.oa()] = $"{results.ScanType}".ToLowerInvariant(),
            [ami.loc.guib.AntivirusScanScanningViewModel.ob()] = results.IsScheduledScan,
        };

        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            _mainWindowViewModel.Notifications.OnDemandScanFinished(results.ScanType,
                results.ScannerDetectionAction, results.Detections.Count, results.IsScheduledScan);

            // Adds the detection count as text, and whether this GUI instance is the one that
            // started the scan (false on the rejoin path).
            additionalAnalyticsProperties[ami.loc.guib.AntivirusScanScanningViewModel.oB()] = $"{results.Detections.Count}";
            additionalAnalyticsProperties[ami.loc.guib.AntivirusScanScanningViewModel.aBW()] = isSameGuiInstance;

            MetricGeezer.Send(p => p.OnBehaviourInteract(
                ami.loc.guib.AntivirusScanScanningViewModel.ff(),
                ami.loc.guib.AntivirusScanScanningViewModel.aAC(),
                ami.loc.guib.AntivirusScanScanningViewModel.aBw(),
                results.AnalyticsScanSource, additionalAnalyticsProperties));
        });

        // Not awaited; completion handling carries on without waiting for it.
        VirusVaultViewModel.ServiceSetLastQuarantineNotificationTimestampAsync(LogCat);

        OnScanCompleted(results);

        // Detection of malware or PUA is what triggers the rating window, with the malware-scan
        // source.
        if (results.HasMalwareOrPua)
        {
            _mainWindowViewModel.ShowRateUsWindow(false, true, ReviewAppSource.MalwareScan);
        }
    }

    /// <summary>
    /// Starts the scan over IPC and returns its summary. Every path that does not receive a Results
    /// update returns the Error status set at the start.
    /// </summary>
    public static async Task<OnDemandScanProgressSummary> DoOnDemandScan(OnDemandScanRequest scanRequest, ProgressViewModel progressViewModel, ScannerProgressBarSegment loadingResultsSegment, string logCat)
    {
        var results = new OnDemandScanProgressSummary { ScanStatus = OnDemandScanStatus.Error };

        try
        {
            // A system scan gets extra user folders appended. If gathering them throws, the error
            // is logged and the scan proceeds with whatever was added before the throw.
            if (scanRequest.ScanType == OnDemandScanType.System)
            {
                scanRequest.ExtraOptions.Folders.Add(KnownFolders.SafeGetDownloadsFolder());
                scanRequest.ExtraOptions.Folders.Add(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                scanRequest.ExtraOptions.Folders.Add(Environment.GetFolderPath(Environment.SpecialFolder.Cookies));
                scanRequest.ExtraOptions.Folders.Add(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache));
                // The per-user shell folder read from the registry is added only when it exists on
                // disk.
                var hkcuDocs = RegistryHelper.GetUserExplorerShellFolder(ami.loc.guib.AntivirusScanScanningViewModel.Re());
                if (Directory.Exists(hkcuDocs))
                {
                    scanRequest.ExtraOptions.Folders.Add(hkcuDocs);
                }
            }
        }
        catch (Exception e)
        {
            Log.Exception(logCat, e, ami.loc.guib.AntivirusScanScanningViewModel.abA());
        }

        // Read from current preferences at start time, after any caller-set options.
        scanRequest.PerformFasterScanningWithMoreCpu = Util.ServiceState.UserPreferences.Advanced.FastOnDemandScans;
        try
        {
            await Util.IpcClients.InvokeAsync(async antivirusClient =>
            {
                var scanUpdates = antivirusClient.StartOnDemandScan(scanRequest);

                await foreach (var scanUpdate in scanUpdates.ResponseStream.ReadAllAsync())
                {
                    // Failed ends reading with the Error default, Started is only logged, and any
                    // state other than Continued is ignored. Continued hands over to
                    // ContinueOnDemandScan, and reading of the start stream resumes after that
                    // call returns.
                    if (scanUpdate.State == ScanStartingState.Failed)
                    {
                        Log.Error(logCat, ami.loc.guib.AntivirusScanScanningViewModel.aIA());
                        break;
                    }

                    if (scanUpdate.State == ScanStartingState.Started)
                    {
                        Log.Debug(logCat, $"{ami.loc.guib.AntivirusScanScanningViewModel.aIa()}{scanRequest.ScannerId}");
                        continue;
                    }

                    if (scanUpdate.State != ScanStartingState.Continued)
                    {
                        continue;
                    }

                    Log.Info(logCat, $"{ami.loc.guib.AntivirusScanScanningViewModel.aIB()}{scanUpdate.ScannerId}");

                    // A scheduled full scan marks the stored full-scan target as started so the
                    // schedule's target list is evaluated again.
                    if (scanRequest.IsScheduledScan && scanRequest.ScanType == OnDemandScanType.System)
                    {
                        ServiceState.ScheduledFullSystemScan.CurrentTargetScanStarted = true;
                        ServiceState.OnScheduleScanTargetsInvalidated();
                    }

                    // Replaces the default result with whatever the state stream yields; this may
                    // still be Error if no Results update arrived.
                    results = await ContinueOnDemandScan(scanRequest.ScannerId, scanRequest.ScanType, progressViewModel, logCat);

                    Log.Info(logCat, $"{ami.loc.guib.AntivirusScanScanningViewModel.aIb()}{scanRequest.ScannerId}{ami.loc.guib.AntivirusScanScanningViewModel.aIC()}{results.ScanStatus}{ami.loc.guib.AntivirusScanScanningViewModel.J()}");
                }
            });
        }
        catch (Exception e)
        {
            // If the start stream throws, the scan may already be running, so the code tries to
            // rejoin it by id through the state stream.
            Log.Exception(logCat, e, ami.loc.guib.AntivirusScanScanningViewModel.aba());
            results = await ContinueOnDemandScan(scanRequest.ScannerId, scanRequest.ScanType, progressViewModel, logCat);
        }

        return results;
    }

    /// <summary>
    /// Follows a running scan's state stream by id, updating the progress view on the dispatcher,
    /// until the stream ends or retries run out. When the view is not yet animating, as when
    /// joining a scan started elsewhere, it is started and moved to the scanning segment.
    /// </summary>
    public static async Task<OnDemandScanProgressSummary> ContinueOnDemandScan(string scannerId, OnDemandScanType scanType, ProgressViewModel progressViewModel, string logCat)
    {
        var results = new OnDemandScanProgressSummary { ScanStatus = OnDemandScanStatus.Error };

        if (!progressViewModel.IsAnimating)
        {
            progressViewModel.Start();
            progressViewModel.Next(animateCurrentFinished: true, clearCurrentMessage: false);
        }

        var reconnectAttempts = 0;
        // Each attempt waits 1.5 s first. After the nth RPC failure an extra (n - 1) × 1.5 s is
        // added, so the second try follows 1.5 s, the third 3 s and the tenth 15 s. The tenth
        // failure ends the loop.
        while (reconnectAttempts < 10)
        {
            await Task.Delay(1500);
            try
            {
                await Util.IpcClients.InvokeAsync(async antivirusClient =>
                {
                    // Updating the static id means pause, resume and stop address the scan being
                    // followed.
                    _activeScannerId = scannerId;
                    var scanUpdates = antivirusClient.GetScanStateStream(new GetScanStateStreamRequest
                    { ScannerId = _activeScannerId });

                    Log.Info(logCat, $"{ami.loc.guib.AntivirusScanScanningViewModel.aIc()}{_activeScannerId}{ami.loc.guib.AntivirusScanScanningViewModel.J()}");

                    // Both flags are reset on each reconnection, so the one-time recolouring and
                    // the state sync run again on a new stream.
                    var setContinuedProgress = true;
                    var firstMessage = false;

                    await foreach (var progress in scanUpdates.ResponseStream.ReadAllAsync())
                    {
                        Application.Current.Dispatcher.SafeInvoke(() =>
                        {
                            switch (progress.UpdateCase)
                            {
                                case OnDemandScanProgressUpdate.UpdateOneofCase.StartRemediationWait:
                                    progressViewModel.RawValue= L.@_(ami.loc.guib.AntivirusScanScanningViewModel.wU());
                                    break;
                                case OnDemandScanProgressUpdate.UpdateOneofCase.File:
                                    // Before the first message every file update is shown. After
                                    // it, file updates are skipped while the view is paused, so
                                    // the displayed file stops changing.
                                    if (!progressViewModel.IsPaused || !firstMessage)
                                    {
                                        progressViewModel.RawValue = progress.File.NextFile;
                                        progressViewModel.OverallProgressBarCurrentItem.ScanProgress = progress.Percentage;

                                        // The first file update that carries detections turns both
                                        // segments red once. The flag stops the recolouring from
                                        // repeating.
                                        if (setContinuedProgress && progress.DetectionCount > 0) // occurs on a scan continue
                                        {
                                            Log.Debug(logCat, $"{ami.loc.guib.AntivirusScanScanningViewModel.aBX()}{results.DetectedCount:N0}{ami.loc.guib.AntivirusScanScanningViewModel.aBY()}{results.MalwareCount:N0}{ami.loc.guib.AntivirusScanScanningViewModel.aBy()}{results.PuaCount:N0}{ami.loc.guib.AntivirusScanScanningViewModel.k()}");
                                            progressViewModel.OverallProgressBarCurrentItem.ActiveColour = ScannersOverallColour.Red;
                                            progressViewModel.OverallProgressBarCurrentItem.Icon = _avSegmentScanningMalwareImage;
                                            if (_loadingResultsSegment != null)
                                            {
                                                _loadingResultsSegment.ActiveColour = ScannersOverallColour.Red;
                                                _loadingResultsSegment.Icon = _avSegmentDoneMalwareOrErrorImage;
                                            }

                                            setContinuedProgress = false;
                                        }
                                    }
                                    break;
                                case OnDemandScanProgressUpdate.UpdateOneofCase.Results:
                                    // The final summary arrives as a Results update and replaces
                                    // the Error default.
                                    results = progress.Results;
                                    break;
                            }

                            // Pause state, animation and button enablement are taken from the
                            // first message only. Later pause changes come from the user's own
                            // pause and resume actions.
                            if (firstMessage)
                            {
                                return;
                            }

                            // A scan that is already paused, for instance one being rejoined,
                            // shows as paused and not animating, and the controls are enabled.
                            progressViewModel.IsPaused = progress.IsPaused;
                            progressViewModel.IsAnimating = !progress.IsPaused;
                            progressViewModel.IsStopEnabled = true;
                            progressViewModel.IsPauseResumeEnabled = true;
                            progressViewModel.FocusTrackPause = InputTracker.LastInputWasKeyboard;
                            firstMessage = true;
                        });
                    }

                    Log.Info(logCat, ami.loc.guib.AntivirusScanScanningViewModel.aID());
                });
            }
            catch (RpcException e)
            {
                Log.Exception(logCat, e, ami.loc.guib.AntivirusScanScanningViewModel.aBz());
                reconnectAttempts++;
                await Task.Delay((reconnectAttempts - 1) * 1500);
                continue;
            }
            catch (Exception e)
            {
                // Any other failure is logged and ends the loop without a retry, keeping the
                // results gathered so far.
                Log.Exception(logCat, e, ami.loc.guib.AntivirusScanScanningViewModel.aBZ());
            }

            // Reached after the stream ends normally or after a non-RPC failure; either way,
            // following stops.
            break;
        }

        return results;
    }

    /// <summary>
    /// Rejoins a scan already running. It raises ScanContinuing, shows the antivirus scan view,
    /// follows the stream, and handles the results as not started by this GUI instance.
    /// </summary>
    public async Task ContinueMainUiScan(OnDemandScanType scanType, string scannerId)
    {
        OnScanContinuing(scanType);
        _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.HomeViewModel, _mainWindowViewModel.HomeViewModel.AntivirusScanFlyoutMenuViewModel);

        var results = await ContinueOnDemandScan(scannerId, scanType, ProgressViewModel, LogCat).ConfigureAwait(false);

        await HandleOnDemandScanResults(false, results, ProgressViewModel);
    }

    protected virtual void OnScanStarting(OnDemandScanType scanType)
    {
        // A new scan starts unpaused, so the stored pause flag is cleared before listeners are
        // told.
        _isPaused = false;
        ScanStarting?.Invoke(scanType);
    }

    protected virtual void OnScanContinuing(OnDemandScanType scanType)
    {
        ScanContinuing?.Invoke(scanType);
    }

    protected virtual void OnScanCompleted(OnDemandScanProgressSummary results)
    {
        ScanCompleted?.Invoke(results);
    }

    public delegate void ScanCompletedDelegate(OnDemandScanProgressSummary results);

    public delegate void ScanStartingDelegate(OnDemandScanType scanType);
}
