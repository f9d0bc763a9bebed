/*
 * Wraps one engine MibeRex.OnDemandScanner for a single OnDemandScanRequest and turns the engine's
 * callbacks into this library's StartingState, Progress, Detection, Remediated and Complete
 * reporting, keyed by ScannerId. StartCustomized builds the engine settings from the request and
 * starts the engine. Engine callbacks then fill Detections and Remediated and drive LastFile and
 * the progress percent. OnComplete is reached from three places: the engine's session-finished
 * callback, a start that throws, and a Stop that comes before the engine reported Running. Pause
 * and Resume drive both the engine and a ManualResetEvent that OnComplete waits on, so completion
 * is held back while paused unless the scan was cancelled.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Ipc.Protos.Antivirus;
using AntivirusLibrary.Logging;
using MibeRex.Common;
using HelperClient.Loggers;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.Win.Extensions;
using MalwareItem = MibeRex.Common.MalwareItem;

namespace AntivirusLibrary.OnDemand
{
    public class OnDemandScanner : IOnDemandScanner, IDisposable
    {
        /// <summary>
        /// Backing field for IsPaused. Set it through the property so the wait handle stays in
        /// step.
        /// </summary>
        private bool _isPaused;

        /// <summary>
        /// Only ever set to true, in Scanner_StatusChanged. Stop reads it to decide whether it must
        /// raise completion itself.
        /// </summary>
        private bool _scanStarted;
        private readonly MibeRex.OnDemandScanner _scanner;
        private readonly bool _cloudScanningEnabled;
        private const string _logCat = "on-demand-scanner";
        /// <summary>
        /// Created signalled, so OnComplete does not block. Pause resets it; Resume and Stop set it
        /// again.
        /// </summary>
        private readonly ManualResetEvent _pausedWaitHandle;
        private readonly MibeRex.AVClient _avClient;

        // Events
        public event OnDemandScannerStartingStateDelegate? StartingState;
        public event OnDemandScannerProgressDelegate? Progress;
        public event OnDemandScannerCompleteDelegate? Complete;
        public event OnDemandScannerDetectionDelegate? Detection;
        public event OnDemandScannerUnexpectedDisconnectDelegate? UnexpectedDisconnect;

        /// <summary>
        /// Contains information about the type of scan, and extra paths to scan.
        /// </summary>
        public OnDemandScanRequest ScanRequest { get; }

        /// <summary>
        /// Results of a completed scan
        /// </summary>
        public OnDemandScanProgressSummary? Results { get; private set; }

        /// <summary>
        /// UTC Datetime of when the scan was started.
        /// </summary>
        public DateTime? StartedUtc { get; private set; }
        
        /// <summary>
        /// UTC Datetime of when the scan was finished.
        /// </summary>
        public DateTime? FinishedUtc { get; private set; }

        /// <summary>
        /// Unique id generated for each scanner
        /// </summary>
        public string ScannerId => ScanRequest.ScannerId;

        public OnDemandScanType ScanType => ScanRequest.ScanType;

        /// <summary>
        /// Indicates if scanning is ongoing
        /// </summary>
        public bool IsScanning { get; private set; }

        /// <summary>
        /// Whether the scanning is paused.
        /// </summary>
        public bool IsPaused
        {
            get => _isPaused;
            set
            {
                // The flag is stored before the handle changes. Any exception from the handle is
                // logged rather than thrown, so the flag can stay changed even when the handle did
                // not.
                _isPaused = value;

                try
                {
                    if (value)
                    {
                        _pausedWaitHandle.Reset();
                    }
                    else
                    {
                        _pausedWaitHandle.Set();
                    }
                }
                catch (Exception ex)
                {
                    Log.Exception(_logCat, ex, $"IsPaused {value}");
                }
            }
        }

        /// <summary>
        /// Whether the scan was cancelled using <see cref="Stop"/>
        /// </summary>
        public bool Cancelled { get; private set; }

        /// <summary>
        /// Results of a completed scan
        /// </summary>
        public ScanSummary ScanSummary { get; private set; }

        /// <summary>
        /// Collection of detection found during the scan
        /// Do not count on this information for notifying the user about infections as this is collection is changed multiple times during a scan
        /// </summary>
        // GetConsumingEnumerable excellent for consuming the final items after a scan is completed
        public BlockingCollection<MalwareItem> Detections { get; private set; }

        /// <summary>
        /// A collection of remediated detections
        /// </summary>
        public BlockingCollection<RemediationItem> Remediated { get; private set; }

        /// <summary>
        /// The remediation action to apply when a detection occurs during the scan.
        /// </summary>
        public VirusDetectedAction VirusDetectedAction => ScanRequest.ExtraOptions.DetectionAction;

        /// <summary>
        /// Current percent complete of the scan
        /// </summary>
        public double ScanPercent => _onDemandProgressEstimator.Percent;

        /// <summary>
        /// The previous file that was scanned
        /// </summary>
        public string LastFile { get; private set; }

        public string AnalyticsScanSource => ScanRequest.AnalyticsScanSource;
        public bool IsScheduledScan => ScanRequest.IsScheduledScan;
        private readonly ScanProgressEstimator _onDemandProgressEstimator;
        #region Callbacks
        /// <summary>
        /// Create an on-demand scanner instance.
        /// </summary>
        /// <param name="scanRequest"></param>
        public static OnDemandScanner Create(OnDemandScanRequest scanRequest, bool cloudScanningEnabled, MibeRex.AVClient avClient)
        {
            return new OnDemandScanner(scanRequest, avClient, cloudScanningEnabled);
        }

        public List<OnDemandScanProgressUpdate> UnsentDetections { get; private set; } = [];

        private OnDemandScanner(OnDemandScanRequest scanRequest,MibeRex.AVClient avClient, bool cloudScanningEnabled)
        {
            _avClient = avClient;
            // Subscribed for the scanner's whole life; Dispose removes this handler.
            _avClient.ConnectionStateChanged += AvClient_ConnectionStateChanged;
            ScanRequest = scanRequest;
            // The engine's logger comes from AvLoggerFactory. typeof(MibeRex.OnDemandScanner).Name
            // is "OnDemandScanner", so engine output goes to OnDemandScanner.log in the
            // MibeRexLogs folder.
            _scanner = new MibeRex.OnDemandScanner(avClient,AvLoggerFactory.GetLogger<MibeRex.OnDemandScanner>());
            Detections = new BlockingCollection<MalwareItem>();
            Remediated = new BlockingCollection<RemediationItem>();
            // Gives Results a value before any scan has finished; OnComplete replaces it.
            Results = OnDemandScanManager.InitialResultsState(this);

            // Event callbacks registration
            _scanner.MalwareFound += Scanner_MalwareFound;
            _scanner.FileScanFinished += Scanner_FileScanFinished;
            _scanner.RemediationFinished += Scanner_RemediationFinished;
            _scanner.ScanSessionFinished += Scanner_ScanSessionFinished;
            _scanner.StatusChanged += Scanner_StatusChanged;
            _scanner.TotalAmountOfFilesToBeScannedCalculated += Scanner_TotalAmountOfFilesToBeScannedCalculated;

            _cloudScanningEnabled = cloudScanningEnabled;
            // Created with no segments. StartCustomized clears it and adds the segment for the
            // scan type each time a scan starts.
            _onDemandProgressEstimator = new ScanProgressEstimator()
            {
            };
            _onDemandProgressEstimator.PercentChanged += ProgressEstimator_PercentChanged;
            _pausedWaitHandle = new ManualResetEvent(true);
        }

        /// <summary>
        /// Any state other than Connecting or Connected counts as a disconnect. Listeners hear
        /// UnexpectedDisconnect first, then Stop cancels the scan and may raise completion.
        /// </summary>
        private void AvClient_ConnectionStateChanged(object? sender, AVClientConnectionState state)
        {
            if (state == AVClientConnectionState.Connecting || state == AVClientConnectionState.Connected) return;
            OnUnexpectedDisconnect();
            Stop();
        }

        /// <summary>
        /// Re-sends the last file with the new percent, so the reported percent can move between
        /// file callbacks. OnProgress still drops it while paused.
        /// </summary>
        private void ProgressEstimator_PercentChanged(object? sender, EventArgs e)
        {
            // if progress has ever been sent, send the latest percent out
            if(string.IsNullOrEmpty(LastFile)) return;
            OnProgress(LastFile);
        }

        public void Dispose()
        {
            // Unhooks every engine handler before disposing the engine scanner, so no callback
            // reaches this object afterwards.
            if(_scanner != null) {
                _scanner.MalwareFound -= Scanner_MalwareFound;
                _scanner.FileScanFinished -= Scanner_FileScanFinished;
                _scanner.RemediationFinished -= Scanner_RemediationFinished;
                _scanner.ScanSessionFinished -= Scanner_ScanSessionFinished;
                _scanner.StatusChanged -= Scanner_StatusChanged;
                _scanner.TotalAmountOfFilesToBeScannedCalculated -= Scanner_TotalAmountOfFilesToBeScannedCalculated;
                _scanner.Dispose();
            }

            if (_avClient is not null) _avClient.ConnectionStateChanged -= AvClient_ConnectionStateChanged;
            _onDemandProgressEstimator.PercentChanged -= ProgressEstimator_PercentChanged;
        }

        private void Scanner_TotalAmountOfFilesToBeScannedCalculated(object sender, ulong e)
        {
        }

        private void Scanner_MalwareFound(object sender, MalwareItem e)
        {
            // The threat log line is "ScannerId, file path, malware name". It is written only when
            // ThreatLogger is set.
            string logMessage = $"{ScannerId}, {e.FilePath}, {e.MalwareName}";
            OnDemandScanManager.ThreatLogger?.Info(logMessage);
            // Added to Detections before Detection is raised, so handlers already see the item in
            // the collection.
            Detections.Add(e);
            // Notify callback
            OnDetection(e);
        }

        /// <summary>
        /// Only Running sets _scanStarted; Stop uses that flag to decide whether the
        /// engine will still report completion.
        /// </summary>
        private void Scanner_StatusChanged(object sender, ScanStatus e)
        {
            Log.Info(_logCat, $"{ScannerId} ScanStatus:{e}");

            // Only Running matters here; every status is logged.
            if(e == ScanStatus.Running) _scanStarted = true;
        }

        private void Scanner_RemediationFinished(object sender, RemediationItem e)
        {
            // Generic remediation results are only logged and never added to Remediated.
            if (e.IsGeneric)
            {
                Log.Info(_logCat,
                $"{ScannerId} GenericResult: RemedyResult:{e.Success}");
                return;
            }

            Log.Info(_logCat,
                $"{ScannerId}, FilePath:{e.FilePath}, MalwareName:{e.MalwareName}, QGroupId:{e.QuarantineGroupId}, RecommendReboot:{e.RebootNeeded}, RemedyResult:{e.Success}");
            Remediated.Add(e);
        }

        private void Scanner_FileScanFinished(object sender, FileItem e)
        {
            // Every finished file goes to TestersLogger, if set, including Repaired ones that
            // raise no progress.
            OnDemandScanManager.TestersLogger?.Info($"{ScannerId}, {e.FilePath}, {e.ScanResult}");

            // Raise clean or false positive raise only when dust is settled
            if (e.ScanResult == FileScanResult.Repaired) return;

            // Notify callback
            OnProgress(e.FilePath);
        }

        /// <summary>
        /// Normal end of an engine-run scan. It also covers a Stop issued after Running, because
        /// Stop does not raise completion itself once _scanStarted is true.
        /// </summary>
        private void Scanner_ScanSessionFinished(object sender, ScanSummary e)
        {
            Log.Info(_logCat,
                $"{ScannerId} SummaryForScan: IsScheduledScan({ScanRequest.IsScheduledScan}), TotalFilesToScan({e.TotalAmountOfFilesToBeScanned}), ScannedFilesCount({e.ScannedFilesCount}), DetectedFilesCount({e.DetectedFilesCount}), SuccessRemediations({e.RemediationSuccessCount}), EndStatus({e.EndScanStatus})");
            // Stored before OnComplete so ScanSummary already holds the final engine summary while
            // results are generated and Complete is raised.
            ScanSummary = e;
            OnComplete(e);
        }
       
        #endregion

        #region API
        /// <summary>
        /// Scan the system.
        /// </summary>
        public void Start()
        {
            // Passes the engine's DefaultSettings through StartCustomized, which overwrites the
            // fields set there.
            StartCustomized(_scanner.DefaultSettings);
        }

        public void StartCustomized(ScanSettings scanSettings)
        {
            // Reset to a single segment sized by the estimate for this scan type, so an earlier
            // run's progress does not carry over.
            _onDemandProgressEstimator.ClearSegments();
            _onDemandProgressEstimator.AddSegments(new ProgressEstimatorSegment((long)ScanProgressEstimator.EstimationForScanType(ScanRequest.ScanType)));
            _onDemandProgressEstimator.Start();

            // One cloud flag turns on both the URL and the protection backend lookups.
            scanSettings.IsUrlBackendScanEnabled = _cloudScanningEnabled;
            scanSettings.IsProtectionBackendScanEnabled = _cloudScanningEnabled;
            scanSettings.IsArchiveScanEnabled = ScanRequest.ExtraOptions.IncludeArchive;
            // CPU throttling is passed as a ulong: 0 when faster scanning was requested, otherwise
            // 1.
            scanSettings.EnableCpuThrottling = (ulong)(ScanRequest.PerformFasterScanningWithMoreCpu ? 0 : 1);

            // Only AvFileTypesToScan.All maps to AllFiles; every other value maps to Optimized.
            scanSettings.FileScanPolicy =  ScanRequest.ExtraOptions.FilesToScan == AvFileTypesToScan.All ? FileScanPolicy.AllFiles : FileScanPolicy.Optimized;
            scanSettings.DeleteInfectedFile = true;
            // DeleteInfectedFile is always true here. The detection action only decides whether
            // the file is quarantined before deletion.
            scanSettings.QuarantineInfectedFileBeforeDeletion = VirusDetectedAction == VirusDetectedAction.Quarantine;

            Log.Info(_logCat,
                 $"SettingScan: FileScanPolicy({scanSettings.FileScanPolicy}), " +
                 $"DeleteInfectedFile({scanSettings.DeleteInfectedFile}), " +
                 $"QuarantineInfectedFileBeforeDeletion({scanSettings.QuarantineInfectedFileBeforeDeletion}), " +
                 $"IsArchiveScanEnabled({ScanRequest.ExtraOptions.IncludeArchive}), " +
                 $"IsUrlBackendScanEnabled({_cloudScanningEnabled}), " +
                 $"EnableCpuThrottling({scanSettings.EnableCpuThrottling})");

            // Set before the engine call; OnComplete sets it back to false, also when that call
            // throws.
            IsScanning = true;

            // Custom scans get an empty template list, so they scan only
            // ScanRequest.AllExtraPaths.
            List<ScanTemplates> scans = PredefinedScanHelper.GetPredefinedScans(ScanRequest.ScanType);
            // Initialising and ReadyToScan are raised one after the other, before the engine call.
            OnStartupState(OnDemandScanStartingState.Initialising);
            OnStartupState(OnDemandScanStartingState.ReadyToScan);

            try
            {
                // Set just before the engine call. On the failure path it still marks when the
                // attempt began.
                StartedUtc = DateTime.UtcNow;
                _scanner.StartCustomized(scans, ScanRequest.AllExtraPaths, scanSettings);

                // Raised only if the engine call returned without throwing.
                OnStartupState(OnDemandScanStartingState.ScanRunning);
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex);

                OnStartupState(OnDemandScanStartingState.ScanFailedToRun);
                // A failed start still produces an Error summary and a Complete event, so
                // listeners are not left waiting for an engine that never ran.
                ScanSummary = new ScanSummary { EndScanStatus = ScanStatus.Error };
                OnComplete(ScanSummary);
            }
        }

        #endregion

        #region Callback Triggers

        protected virtual void OnStartupState(OnDemandScanStartingState state)
        {
             StartingState?.Invoke(ScannerId, state);
        }

        protected virtual void OnDetection(MalwareItem malwareItem)
        {
            _ = Detection;
            Detection?.Invoke(ScannerId, malwareItem, VirusDetectedAction);
        }

        protected virtual void OnProgress(string filePath)
        {
            // While paused, progress is dropped and LastFile is not updated.
            if (IsPaused) return;

            LastFile = filePath;

            Progress?.Invoke(ScannerId, filePath, _onDemandProgressEstimator.Percent);
        }

        protected virtual void OnComplete(ScanSummary scanSummary)
        {
            // Holds completion on the calling thread while paused, with -1 meaning an infinite
            // wait. It continues once Resume or Stop sets the handle. A cancelled scan never
            // waits.
            if (!Cancelled && IsPaused)
            {
                try
                {
                    Log.Info(_logCat, $"ScanId {ScannerId} wait for resume");
                    _pausedWaitHandle.SafeWaitOne(-1);
                    Log.Info(_logCat, $"ScanId {ScannerId} has resumed");
                }
                catch (Exception ex)
                {
                    Log.Exception(_logCat, ex, "Waiting for resume");
                }
            }

            // Cleared here on every completion path, including a failed start.
            IsScanning = false;
            _onDemandProgressEstimator.Finished(true);

            // Overwrites the time Stop recorded, so FinishedUtc is the moment completion was
            // reported.
            FinishedUtc = DateTime.UtcNow;
            Results = OnDemandScanManager.GenerateResults(this);
            // Both values are nullable. If Stop runs before any start, StartedUtc is null, the
            // difference is null, and the message shows no duration.
            Log.Info(_logCat, $"ScannerId: {ScannerId} Took {FinishedUtc - StartedUtc}");
            Complete?.Invoke(ScannerId, ScanRequest, Results);
        }

        protected virtual void OnUnexpectedDisconnect()
        {
            UnexpectedDisconnect?.Invoke(ScannerId);
        }

        #endregion

        #region Controls

        /// <summary>
        /// Stop an ongoing scan
        /// </summary>
        public void Stop()
        {
            try
            {
                Log.Info(_logCat, $"{ScannerId}.Stop()");
                // Cancelled is set and the handle signalled before StopScan, so an OnComplete
                // waiting on a pause wakes up and skips the pause check.
                Cancelled = true;
                _pausedWaitHandle.Set();
                FinishedUtc = DateTime.UtcNow;
                // Any exception from the engine is logged, and the not-started check below still
                // runs.
                _scanner.StopScan();
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex);
            }

            // If the engine never reported Running, completion is raised here with a
            // Stopped summary, since the engine will not send one.
            if (!_scanStarted)
            {
                // This also happens when Stop is called before any Start, or after a start that
                // threw, since _scanStarted stays false in both cases.
                Log.Info($"{ScannerId} has been prepared, but scan was not initiated... sending out results");
                ScanSummary = new ScanSummary()
                {
                    EndScanStatus = ScanStatus.Stopped
                };
                OnComplete(ScanSummary);
            }
        }

        /// <summary>
        /// Keep the scan in paused state.
        /// </summary>
        public void Pause()
        {
            // The estimator is paused first, then the engine, and only then does the flag reset
            // the handle that OnComplete waits on.
            Log.Info(_logCat, $"{ScannerId}.Pause()");
            _onDemandProgressEstimator.Pause();
            _scanner.PauseScan();
            IsPaused = true;
        }

        /// <summary>
        /// Resume the paused scan.
        /// </summary>
        public void Resume()
        {
            // The reverse of Pause. Clearing the flag sets the handle, which releases any
            // OnComplete that is waiting.
            Log.Info(_logCat, $"{ScannerId}.Resume()");
            _onDemandProgressEstimator.Resume();
            _scanner.ResumeScan();
            IsPaused = false;
        }
        #endregion
    }
}
