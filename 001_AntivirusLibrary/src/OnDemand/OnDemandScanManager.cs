/*
 * Runs on-demand antivirus scans on background threads and tracks them in two concurrent
 * dictionaries keyed by scanner id: one for running scanners and one for scanners that finished
 * recently. StartScan builds each scanner through a caller-supplied factory, waits for definition
 * updates, attaches handlers and then blocks its thread until completion or disconnect releases
 * it. Completions and detections are passed on through the ScannerComplete and
 * ScannerDetectionFound events. Finished scanners are kept for about an hour so their results can
 * still be looked up, and each new StartScan call removes older ones first.
 */
using System.Collections.Concurrent;
using Ipc.Protos.Antivirus;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Logging.Loggers;
using Utilizr.Util;
using Utilizr.Win.Extensions;
using MibeRex;
using MibeRex.Common;
using ScanStatus = Ipc.Protos.Antivirus.OnDemandScanStatus;
using MalwareItem = MibeRex.Common.MalwareItem;

namespace AntivirusLibrary.OnDemand;

public class OnDemandScanManager
{
    /// <summary>
    /// Holds scanners from registration until the end of their StartScan thread, including the wait
    /// for definition updates, so they can be stopped, paused or resumed by id.
    /// </summary>
    private readonly ConcurrentDictionary<string, IOnDemandScanner> _activeScanners;
    /// <summary>
    /// Holds scanners after their scan thread ends; entries are removed by the next StartScan once
    /// FinishedUtc is more than an hour old.
    /// </summary>
    private readonly ConcurrentDictionary<string, IOnDemandScanner> _finishedScanners;

    private readonly QualeRaHelper.CheckingForUpdatesDelegate _checkingForUpdatedCallback;
    private readonly CreateScannerDelegate _createScannerCallback;

    private readonly Antivirus _antivirus;

    /// <summary>
    /// Read by StartScan when each scanner is built, so a change only affects scans started
    /// afterwards.
    /// </summary>
    public bool IsCloudScanningEnabled { get; private set; } = true;

    /// <summary>
    /// Factory for scanners; it receives the cloud-scanning flag as it was when the scan began,
    /// plus the engine client taken from the Antivirus instance.
    /// </summary>
    public delegate IOnDemandScanner CreateScannerDelegate(OnDemandScanRequest scanRequest, bool cloudScanningEnable, AVClient avEngineClient);

    public static Logger ThreatLogger { get; private set; }

    /// <summary>
    /// Null while verbose logging is off, so any code writing to it must check for null first.
    /// </summary>
    public static Logger TestersLogger { get; private set; }

    /// <summary>
    /// Runs once for the type before first use; _logCat is a constant, so it is already set here.
    /// </summary>
    static OnDemandScanManager()
    {
        ThreatLogger = Antivirus.CreateThreatsLogger(_logCat);
    }

    public OnDemandScanManager(Antivirus antivirus, Ipc.Protos.SSApp.UserPreferences userPreferences, QualeRaHelper.CheckingForUpdatesDelegate checkingForAvEngineUpdatedCallback, CreateScannerDelegate createCallback)
    {
        _antivirus = antivirus;
        _activeScanners = new ConcurrentDictionary<string, IOnDemandScanner>();
        _finishedScanners = new ConcurrentDictionary<string, IOnDemandScanner>();
        _checkingForUpdatedCallback = checkingForAvEngineUpdatedCallback;
        _createScannerCallback = createCallback;
    }

    /// <summary>
    /// Only asks running scanners to stop; it does not wait for them to finish or clear either
    /// dictionary.
    /// </summary>
    public void Dispose()
    {
        StopAllScans();
    }

    const string _logCat = "on-demand-scan-manager";

    public bool IsAnyScanRunningOrPaused()
    {
        // ToList takes a snapshot of the values before checking, so scanners added or removed
        // meanwhile do not affect this result.
        return _activeScanners.Values.ToList().Any(p => p.IsScanning || p.IsPaused);
    }

    public bool SetCloudScanMode(bool isActive, bool waitForUpdateToFinish)
    {
        IsCloudScanningEnabled = isActive;

        return true;
    }

    public List<string> GetActiveScannerIds()
    {
        if (_activeScanners == null)
            return new List<string>();

        // Only scanners reporting IsScanning are listed, so registered scanners that report false
        // are left out.
        return _activeScanners.Values
            .Where(s => s.IsScanning)
            .Select(s => s.ScannerId)
            .ToList();
    }

    public IOnDemandScanner GetActiveScanner(string scannerId)
    {
        // Matches on the ScannerId property of each value and returns null when none matches.
        return _activeScanners.Values.FirstOrDefault(s => s.ScannerId == scannerId);
    }

    public IOnDemandScanner GetFinishedScanner(string scannerId)
    {
        return _finishedScanners.Values.FirstOrDefault(p => p.ScannerId == scannerId);
    }

    public void SetVerboseLoggingState(bool isEnabled)
    {
        TestersLogger = isEnabled ? Antivirus.CreateTestersLogger(_logCat) : null;
    }

    /// <summary>
    /// Any action other than Stop, Resume or Pause is accepted without effect.
    /// </summary>
    public void UpdateScanState(string scannerId, ScanSupportedAction newState)
    {
        var activeScanner = GetActiveScanner(scannerId);

        if (activeScanner == null)
        {
            Log.Error(_logCat, $"Error trying to update on-demand scan state. Active on-demand scanner with scannerId {scannerId} not found.");
            return;
        }

        if (newState == ScanSupportedAction.Stop)
        {
            Log.Info(_logCat, $"Stopping on-demand scan state {scannerId}");
            activeScanner.Stop();
        }
        else if (newState == ScanSupportedAction.Resume)
        {
            Log.Info(_logCat, $"Resuming on-demand scan state {scannerId}");
            activeScanner.Resume();
        }
        else if (newState == ScanSupportedAction.Pause)
        {
            Log.Info(_logCat, $"Pausing on-demand scan state {scannerId}");
            activeScanner.Pause();
        }
    }

    public Task StartScan(OnDemandScanRequest request, OnDemandScannerStartingStateDelegate startingStateDelegate = null, OnDemandScannerStartFailureDelegate startFailureDelegate = null)
    {
        try
        {
            // A scanner with no FinishedUtc yields a null comparison, which is false, so it is
            // kept; one that finished at 10:00 is removed by a call made after 11:00.
            var oldFinishedScanners = _finishedScanners
                .Where(kvp => kvp.Value.FinishedUtc?.AddHours(1) < DateTime.UtcNow)
                .Select(kvp => kvp.Key)
                .ToList();
            foreach (var oldFinishScanner in oldFinishedScanners)
                _finishedScanners.Remove(oldFinishScanner, out _);
            Log.Info(_logCat, "Cleaned up old finished on-demand scanners");
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e);
        }

        // Errors from the cleanup above are logged and do not prevent the scan from starting.
        try
        {
            // LongRunning asks for a dedicated thread, because this delegate blocks on the
            // definition wait and on the reset event for the whole scan.
            return Task.Factory.StartNew(async () =>
            {
                try
                {
                    IOnDemandScanner scanner = null;
                    try
                    {
                        Log.Info(_logCat, ">>> StartScan() creating scanner");

                        scanner = _createScannerCallback(request, IsCloudScanningEnabled, _antivirus.AvClient);
                        // Registered before the definition wait so UpdateScanState can find and
                        // stop the scanner during that wait; an existing entry with the same id is
                        // replaced.
                        _activeScanners[scanner.ScannerId] = scanner;

                        Log.Info(_logCat, "<<< StartScan() scanner created");
                    }
                    catch (Exception e)
                    {
                        Log.Exception(_logCat, e, "ERROR failed creating native scanner instance");
                        // Rethrown to the outer catch, which logs it and reports the failure
                        // through startFailureDelegate.
                        throw;
                    }

                    // Blocks this thread until CleanUp sets it, which happens when completion is
                    // handled or when the wait fails.
                    var mre = new ManualResetEvent(false);

                    // Blocks until any pending definition update has finished, so the scan does
                    // not start while definitions are being updated.
                    _antivirus.WaitForAnyDefinitionUpdates(null, null, true, null).Wait();
                    Log.Info(_logCat, $"StartScan() starting scanner {request.ScannerId}, type: {request.ScanType}, scheduled: {request.IsScheduledScan}, extra paths: [{string.Join(", ", request.AllExtraPaths)}]");

                    void CleanUp()
                    {
                        try
                        {
                            mre.Set();
                        }
                        catch (Exception e0)
                        {
                            Log.Exception(_logCat, e0, "ERROR in on-demand scan manager cleanup");
                        }
                    }

                    // Shares its name with the instance method, so the call inside uses this. to
                    // reach the virtual version; the finally releases the waiting thread even if
                    // raising the event throws.
                    async Task OnScannerComplete(string scannerId, OnDemandScanRequest scanRequest, OnDemandScanProgressSummary results)
                    {
                        try
                        {
                            Log.Info(_logCat, $"OnDemandScanManager.StartScan() ### KUNLBM0822 OnScannerComplete({scannerId}) {results.ScanStatus}, detected count: {results.DetectedCount}, n.errors: {results.MalwareCount}, w.errors: {results.PuaCount}");
                            this.OnScannerComplete(scannerId, scanRequest, results);
                        }
                        catch (Exception e2)
                        {
                            Log.Exception(_logCat, e2);
                        }
                        finally
                        {
                            CleanUp();
                        }
                    }

                    async Task OnScannerDetection(string scannerId, MalwareItem malwareItem, VirusDetectedAction actionTaken)
                    {
                        try
                        {
                            this.OnScannerDetection(scannerId, malwareItem, actionTaken);
                        }
                        catch (Exception e0)
                        {
                            Log.Exception(_logCat, e0);
                        }
                    }

                    // Treats a lost connection as completion, passing the scanner's current
                    // results so that listeners are told and the blocked thread is released.
                    async Task OnScannerUnexpectedDisconnect(string scannerId)
                    {
                        Log.Info(_logCat, $">>> StartScan()#OnScannerUnexpectedDisconnect scannerId: {scannerId}, rebooting: {Loadable<QualeRaInstallState>.Instance.AvEngineRemovedForAppUpdate}, IsScanning: {scanner.IsScanning}");

                        await OnScannerComplete(request.ScannerId, request, scanner.Results);
                    }

                    // Handlers are attached before Start so a completion raised by Start is not
                    // missed.
                    scanner.Complete += OnScannerComplete;
                    scanner.StartingState += startingStateDelegate;
                    scanner.Detection += OnScannerDetection;
                    scanner.UnexpectedDisconnect += OnScannerUnexpectedDisconnect;
                    // A scanner stopped while it waited for definition updates is not started.
                    bool stoppedBeforeStart = scanner.Cancelled;
                    if (!stoppedBeforeStart)
                        scanner.Start();

                    try
                    {
                        // Covers a scanner stopped before Start: its completion went out before any
                        // handler was attached, so it is raised here directly,
                        // because no Complete event is waited for and waiting on the event would
                        // block forever.
                        if (stoppedBeforeStart)
                        {
                            await OnScannerComplete(request.ScannerId, request, scanner.Results);

                            scanner.StartingState -= startingStateDelegate;
                            scanner.Complete -= OnScannerComplete;
                            scanner.Detection -= OnScannerDetection;
                            scanner.UnexpectedDisconnect -= OnScannerUnexpectedDisconnect;
                            scanner.Dispose();
                            return;
                        }

                        Log.Info(_logCat, $"StartScan() ### {request.ScannerId} scanner started, WaitOne(infinite)...");
                        // Returns once CleanUp sets the event, through a Complete event or an
                        // unexpected disconnect.
                        mre.SafeWaitOne();
                        Log.Info(_logCat, $"StartScan() ### {request.ScannerId} scanner finished, WaitOne(infinite) returned.");
                    }
                    catch (Exception e)
                    {
                        Log.Exception(_logCat, e, $"StartScan() ### ERROR Scan Cleanup Exception - mre.SafeWaitOne failed {request.ScannerId}");
                        CleanUp();
                        throw;
                    }
                    finally
                    {
                        if (scanner is not null)
                        {
                            // Added to finished before removal from active, so a lookup by id can
                            // find the scanner in at least one of the two dictionaries while it
                            // moves.
                            _finishedScanners[scanner.ScannerId] = scanner;
                            if (!_activeScanners.TryRemove(scanner.ScannerId, out _))
                                Log.Warning(_logCat, $"ERROR removing on-demand scanner from active scanners {scanner.ScannerId}");

                            scanner.StartingState -= startingStateDelegate;
                            scanner.Complete -= OnScannerComplete;
                            scanner.Detection -= OnScannerDetection;
                            scanner.Dispose();
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Exception(_logCat, e);
                    startFailureDelegate?.Invoke(request.ScannerId, e);
                }
            }, TaskCreationOptions.LongRunning);
        }
        catch (Exception e)
        {
            // Reached only if scheduling the task itself throws; the caller then gets an already
            // faulted task.
            Log.Exception(_logCat, e);
            startFailureDelegate?.Invoke(request.ScannerId, e);
            return Task.FromException(e);
        }
    }

    /// <summary>
    /// Virtual so a derived class can change how completions are published; by default it raises
    /// ScannerComplete.
    /// </summary>
    protected virtual void OnScannerComplete(string scannerId, OnDemandScanRequest scanRequest, OnDemandScanProgressSummary results)
    {
        ScannerComplete?.Invoke(scannerId, scanRequest, results);
    }

    protected virtual void OnScannerDetection(string scannerId, MalwareItem malwareItem, VirusDetectedAction actionTaken)
    {
        ScannerDetectionFound?.Invoke(scannerId, malwareItem, actionTaken);
    }

    public Task StopAllScansAsync()
    {
        // Runs the stop loop on a thread-pool task; the returned task ends when the stops have
        // been requested, not when the scans end.
        return Task.Factory.StartNew(StopAllScans);
    }

    void StopAllScans()
    {
        // Enumerating the concurrent dictionary while scans finish does not throw; a scanner
        // removed during the loop may or may not be visited.
        foreach (var (_, value) in _activeScanners)
        {
            if (value.IsScanning)
                value.Stop();
        }
    }

    public Task PauseAnyScans()
    {
        // Takes a list of scanners reporting IsScanning, then pauses each one inside a thread-pool
        // task.
        return Task.Factory.StartNew(() => _activeScanners.Values.Where(s => s.IsScanning).ToList().ForEach(s => s.Pause()));
    }

    public Task ResumeAnyPausedScans()
    {
        // Selects by IsScanning, as PauseAnyScans does, so only scanners that still report
        // IsScanning are resumed.
        return Task.Factory.StartNew(() => _activeScanners.Values.Where(s => s.IsScanning).ToList().ForEach(s => s.Resume()));
    }

    public event OnDemandScannerCompleteDelegate ScannerComplete;
    public event OnDemandScannerDetectionDelegate ScannerDetectionFound;

    /// <summary>
    /// Builds the summary for a scan that has just started: status Running, counts left at their
    /// defaults, and StartedUtc set to 0 when the scanner has no start time.
    /// </summary>
    public static OnDemandScanProgressSummary InitialResultsState(IOnDemandScanner scanner)
    {
        var results = new OnDemandScanProgressSummary
        {
            InitialScanRequest = scanner.ScanRequest,
            ScanStatus = ScanStatus.Running,
            StartedUtc = scanner.StartedUtc?.ToUnixTimestamp() ?? 0,
            AnalyticsScanSource = scanner.AnalyticsScanSource,
            IsScheduledScan = scanner.IsScheduledScan,
            ScanType = scanner.ScanType,
            ScannerDetectionAction = scanner.VirusDetectedAction
        };
        return results;
    }

    /// <summary>
    /// Builds a final summary from the scanner's ScanSummary; CompletedUtc is the time of this
    /// call, not a time taken from the scan.
    /// </summary>
    public static OnDemandScanProgressSummary GenerateResults(IOnDemandScanner scanner)
    {
        var results = new OnDemandScanProgressSummary
        {
            InitialScanRequest = scanner.ScanRequest,
            FileScannedCount = scanner.ScanSummary.ScannedFilesCount,
            FilesToScanCount = scanner.ScanSummary.TotalAmountOfFilesToBeScanned,
            DetectedCount = scanner.ScanSummary.DetectedFilesCount,
            RemediationSuccessCount = scanner.ScanSummary.RemediationSuccessCount,
            RepairedEngineFilesCount = scanner.ScanSummary.RepairedEngineFilesCount,
            IsRebootNeeded = scanner.ScanSummary.IsRebootNeeded,
            ScanStatus = scanner.ScanSummary.EndScanStatus switch
            {
                MibeRex.Common.ScanStatus.Finished => ScanStatus.Finished,
                MibeRex.Common.ScanStatus.Stopped => ScanStatus.Stopped,
                MibeRex.Common.ScanStatus.Error => ScanStatus.Error,
                _ => ScanStatus.UndefinedStatus
            },
            ScanType = scanner.ScanType,
            StartedUtc = scanner.StartedUtc?.ToUnixTimestamp() ?? 0,
            CompletedUtc = DateTime.UtcNow.ToUnixTimestamp(),
            ScannerDetectionAction = scanner.VirusDetectedAction,
            IsScheduledScan = scanner.IsScheduledScan,
            AnalyticsScanSource = scanner.AnalyticsScanSource
        };
        // Each detection gets the scanner-wide VirusDetectedAction as its ActionTaken, not an
        // action recorded for that item.
        results.Detections.AddRange(scanner.Detections.Select(p => new Ipc.Protos.Antivirus.MalwareItem
        {
            FilePath = p.FilePath,
            MalwareName = p.MalwareName,
            ActionTaken = scanner.VirusDetectedAction
        }));

        return results;
    }
}
