using System.Collections.Concurrent;
using System.Diagnostics;
using Api.WebShield.Requests;
using AppMetricSdk.Model;
using MibeRex;
using MibeRex.Common;
using MibeRex.Common.Exceptions;
using AntivirusLibrary.OnDemand;
using AntivirusLibrary.Logging;
using Brand;
using HelperClient;
using Ipc.Protos.Antivirus;
using Ipc.Protos.SSApp;
using metric_geezer;
using static AntivirusLibrary.QualeRaHelper;
using Utilizr;
using Utilizr.Extensions;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Logging.Handlers;
using Utilizr.Logging.Loggers;
using Utilizr.Util;
using Utilizr.Win;
using Utilizr.Win.Extensions;
using Utilizr.Win.Threading;
using AntivirusLibrary.Quarantine;
using AntivirusLibrary.Realtime;
using AntivirusLibrary.WebShield;
using AntivirusLibrary.SelfProtection;

namespace AntivirusLibrary;

public class Antivirus
{
    #region fields

    public delegate string CompanyLicenceRequestedDelegate();

    public delegate void ClientDisconnectedDelegate(bool isAppUpdateInProgress);

    public enum UpdateDefinitionsType
    {
        Manual,
        Background,
        PowerResume
    }

    private const string _logCat = "antivirus";

    private bool _startRequested, _disconnectedOnce;

    private AVClient _avClient;
    private readonly object INIT_LOCK = new object();
    private readonly object CLIENT_LOCK = new object();
    private readonly object OEM_LICENCE_LOCK = new object();

    private readonly Timer _definitionsTimer;

    private readonly CheckingForUpdatesDelegate _checkingForUpdatesCallback;
    public event EventHandler NowInitialised;
    public event EventHandler DefinitionUpdateChecked;
    public event EventHandler EnableStateChanged;
    public event E3InAppHitCallbackRequiredDelegate E3InAppHitCallbackRequired;
    public event CompanyLicenceRequestedDelegate CompanyLicenceRequested;

    /// <summary>
    /// Fired when the client signals a disconnect.  Parameter indicates whether the disconnect has be triggered via the app updating so
    /// if true, the SA should wait for the client to return after the new install has completed, rather than attempting to handle a repair->re-license
    /// situation.
    /// </summary>
    public event ClientDisconnectedDelegate ClientDisconnected;

    private readonly GlobalEventWaitHandle _initWaitHandle;
    private readonly ManualResetEvent _avClientConnected;
    private readonly ManualResetEvent _definitionsWaitHandle;

    private int _cachedDefinitionUpdateMs;
    private UpdateResult? _lastUpdateResult;
    private long _lastDefinitionCheckTimestamp;

    public Quarantine.Quarantine Quarantine { get; }
    public IRealtimeManager Realtime { get; }
    public IWebShieldManager WebShield { get; }
    public OnDemandScanManager OnDemandScanManager { get; }

    public bool Initialised { get; private set; }

    /// <summary>
    /// The client blocks until the client is connected and is therefore useable.
    /// </summary>
    public AVClient AvClient
    {
        get
        {
            lock (CLIENT_LOCK)
            {
                // This flag is a local of the getter, but the handlers below capture it, so it
                // lives on as shared state between the DroppedEventsCountChanged handler and the
                // Connected branch that clears it. The handlers are attached only on the call that
                // creates _avClient, so that first call's variable is the one that matters.
                bool droppedEventSentOncePerConnection = false;
                if (_avClient == null)
                {
                    _avClient = new AVClient(AvLoggerFactory.GetLogger<AVClient>());
                    _avClient.ConnectionStateChanged += delegate(object sender, AVClientConnectionState state)
                    {
                        // After the first Disconnected is handled, repeats are ignored until a
                        // Connected arrives, so ClientDisconnected fires at most once per
                        // connection. Reconnecting is not filtered and still reaches the repair
                        // logic.
                        if (_disconnectedOnce && state == AVClientConnectionState.Disconnected)
                        {
                            return;
                        }

                        Log.Info(_logCat, $"ConnectionStateChanged: {state}");

                        if (state == AVClientConnectionState.Connected)
                        {
                            // Clearing both flags re-arms the once-per-connection disconnect
                            // handling and the dropped-events metric.
                            _disconnectedOnce = false;
                            droppedEventSentOncePerConnection = false;
                            // Releases every thread blocked in this getter, in StartAvClient and
                            // in WaitForAnyDefinitionUpdates.
                            _avClientConnected.Set();

                            QualeRaRepairer.ClearRepairTask();

                            // We now know that QualeRa can be removed during app update
                            Loadable<QualeRaInstallState>.Instance.QualeRaLicenceAppliedOnce = true;
                            // The save is not awaited; the flag is set in memory first, so
                            // ApplyLicence sees it at once even if the save has not finished.
                            Loadable<QualeRaInstallState>.SaveInstanceAsync();
                        }
                        else if (state == AVClientConnectionState.Disconnected || state == AVClientConnectionState.Reconnecting)
                        {
                            // Only a full disconnect reloads the install state; Reconnecting keeps
                            // the cached one.
                            if (state == AVClientConnectionState.Disconnected)
                            {
                                try
                                {
                                    // Refresh the cached install state so that we pick up a change caused by an external update that was not
                                    // initiated by DradeRio (which will cause the cached state to be correct already).
                                    Loadable<QualeRaInstallState>.ReloadInstance();
                                }
                                catch (Exception e)
                                {
                                    Log.Exception(_logCat, e, "Reloading install state failed");
                                }
                            }

                            
                            // If an external update occurring, start a repair task.  In the case where an app update occurs, we need to wait for it to finish so we can
                            // detect if the brand has been updated but QualeRa hasn't (in which case we do nothing)
                            if (!Loadable<QualeRaInstallState>.Instance.AvEngineRemovedForAppUpdate)
                            {
                                QualeRaRepairer.StartRepairTaskIfNeeded();
                            }

                            if (state == AVClientConnectionState.Disconnected)
                            {
                                // Subscribers run before the connected handle is reset.
                                // Client_Stopped in CheckForNewDefinitions relies on this to
                                // release a pending definition update.
                                ClientDisconnected?.Invoke(Loadable<QualeRaInstallState>.Instance.AvEngineRemovedForAppUpdate);
                                _disconnectedOnce = true;
                                // Resetting means the next AvClient access blocks again until the
                                // client reports Connected.
                                _avClientConnected.Reset();
                            }
                        }
                    };

                    _avClient.DroppedEventsCountChanged += (sender, e) =>
                    {
                        if (droppedEventSentOncePerConnection)
                        {
                            return;
                        }

                        SendDroppedEventsAnalytics();
                        droppedEventSentOncePerConnection = true;
                    };
                    _avClient.UserStatusChanged += AvClient_UserStatusChanged;
                    _avClient.OnError += AvClient_OnError;
                }

                if (_avClient.IsConnected)
                {
                    return _avClient;
                }

                // Start is requested only once per client. The broken-install handler clears
                // _startRequested so the next access starts it again.
                if (!_startRequested)
                {
                    // StartAvClient itself waits on _avClientConnected, so the wait below usually
                    // returns at once after a fresh start.
                    StartAvClient(_avClient);
                    _startRequested = true;
                }

                if (!_avClientConnected.SafeWaitOne(0))
                {
                    Log.Info(_logCat, "AvClient not connected, blocking call to AvClient property until connected");
                    _avClientConnected.SafeWaitOne();
                }

                return _avClient;
            }
        }
    }

    /// <summary>
    /// The handle is reset while an update runs and set when it ends, so a zero-timeout wait that
    /// fails means an update is running.
    /// </summary>
    public bool IsDefinitionUpdateInProgress => !_definitionsWaitHandle.SafeWaitOne(0);


    #endregion

    #region constructor

    public Antivirus(GlobalEventWaitHandle avInitWaitHandle,
                     UserPreferences userPreferences,
                     CheckRealtimePermissionsDelegate checkRealtimePermissionsDelegate,
                     CheckWebShieldPermissionsDelegate checkWebShieldPermissionsDelegate,
                     CheckingForUpdatesDelegate checkingForUpdatesCallback,
                     Account account,
                     long previousUpdateCheckTimestamp)
    {
        _initWaitHandle = avInitWaitHandle;
        // Wraps the caller's callback so the time of each check is kept for GetVersionInformation
        // before the caller is told.
        _checkingForUpdatesCallback = new CheckingForUpdatesDelegate(checkedUtc =>
                                                                     {
                                                                        _lastDefinitionCheckTimestamp = checkedUtc.ToUnixTimestamp();
                                                                        checkingForUpdatesCallback.Invoke(checkedUtc);
                                                                     });
        _lastDefinitionCheckTimestamp = previousUpdateCheckTimestamp;
        _avClientConnected = new ManualResetEvent(false);
        // Starts signalled, meaning no definition update is running.
        _definitionsWaitHandle = new ManualResetEvent(true);
        Quarantine = new Quarantine.Quarantine(this);
        Realtime = new RealtimeManager(this, userPreferences, checkRealtimePermissionsDelegate);
        WebShield = new WebShieldManager(this, userPreferences, checkWebShieldPermissionsDelegate, account);
        // The on-demand manager gets the raw callback, so checks it starts do not update
        // _lastDefinitionCheckTimestamp.
        OnDemandScanManager = new OnDemandScanManager(this, userPreferences, checkingForUpdatesCallback, OnDemand.OnDemandScanner.Create);

        // The quick scan skips the definition check so a high-risk detection is not delayed by an
        // update.
        Realtime.QuickScanNeeded += () =>
        {
            try
            {
                string scannerId = System.Guid.NewGuid().ToString();
                Log.Info(_logCat, "Starting quick scan for high risk threat: " + scannerId);
                OnDemandScanManager.StartScan(new OnDemandScanRequest
                {
                    ScannerId = scannerId,
                    ScanType = OnDemandScanType.Quick,
                    PerformDefinitionUpdatesCheck = false,
                    ExtraOptions = CustomScanDetails.NewDefault()
                });
            }
            catch (Exception e)
            {
                Log.Exception(e, _logCat);
            }
        };

        WebShield.E3InAppHitCallbackRequired += WebShield_E3InAppHitCallbackRequired;

        // Cached so UpdatePreferences can tell whether the period really changed before
        // rescheduling the timer.
        _cachedDefinitionUpdateMs = userPreferences.Advanced
            .VirusDefinitionsUpdatePeriod
            .ToMilliseconds();
        // First tick is immediate and later ticks come every 5 minutes, until a completed update
        // reschedules it to the user's period. Before Initialise, DoDefinitionUpdate returns
        // NotInstalled, so early ticks do nothing.
        _definitionsTimer = new Timer(DoDefinitionUpdate, null, 0, 5 * 60000);

        SetVerboseLoggingState(userPreferences.Advanced.AdvancedLogging);

        QualeRaRepairer.BrokenInstallDetected += (s, e) =>
        {
            try
            {
                Log.Info(_logCat, "Broken install detected so stopping existing client if they started");
                // Uses the field, not the AvClient property, so this never creates a client or
                // blocks waiting for a connection.
                _avClient?.Stop();
                // Flagging that start has not been requested will mean they will be restarted once the installed is fixed and AvClient is re-accessed by InitialiseAv()
                _startRequested = false;
            }
            catch (Exception e2)
            {
                Log.Exception(_logCat, e2, _logCat);
            }
        };
    }

    #endregion

    public void Initialise(UserPreferences userPreferences, UpdaterProgressDelegate progressCallback, UpdateDefinitionsType triggerType, bool doDefinitionsUpdateCheck)
    {
        Initialise(userPreferences);
        if (doDefinitionsUpdateCheck)
            DoDefinitionUpdate(triggerType, progressCallback);
    }

    public void Initialise(UserPreferences userPreferences)
    {
        DateTime start;
        // INIT_LOCK makes Initialise run once; concurrent callers wait and then return on the
        // Initialised check.
        lock (INIT_LOCK)
        {
            if (Initialised)
            {
                Log.Info(_logCat, "Already initialised");
                return;
            }

            start = DateTime.UtcNow;
            Log.Info(_logCat, "Initialising...");

            // Reading the property starts the client if needed and blocks until it is connected,
            // so the components below always get a live client.
            AVClient client = AvClient;
            Log.Info(_logCat, $"Waiting for AvClient to connect, connected = {client.IsConnected}");

            Quarantine.Initialise(() => Realtime.CachedDetectionAction);
            Realtime.Initialise(userPreferences);
            WebShield.Initialise(userPreferences);
            // Set only after all components are initialised, so anything waiting on this global
            // handle sees a complete setup.
            _initWaitHandle.Set();
            Initialised = true;

            // Now that all AV project components get a chance to register their processes, we can call into the AV client to mark all
            // registered processes as allowed.  We must register them before calling into the client since the allow process API requires
            // the process to exist and be running.
            SelfProtectionLib.Register();
        }

        Log.Info(_logCat, $"Launched successfully in {(DateTime.UtcNow - start).TotalMilliseconds:0} ms");
        // Raised outside the lock so handlers may call back into this class without deadlocking.
        OnNowInitialised();
    }

    /// <summary>
    /// Throws when no handler is attached or the handler returns null or empty, so the client is
    /// never started without a licence.
    /// </summary>
    private string GetCompanyLicence()
    {
        string licence = CompanyLicenceRequested?.Invoke();
        if (string.IsNullOrEmpty(licence))
        {
            Log.Error(_logCat, "A company licence is required for Antivirus functionality.  Please configure a licence and try again");
            throw new InvalidOperationException("A company licence is required for Antivirus functionality.  Please configure a licence and try again");
        }

        return licence;
    }

    internal bool AssertConnected()
    {
        try
        {
            // Reads the field rather than the property, so this never blocks or starts a client; a
            // missing client counts as not connected.
            return _avClient?.IsConnected ?? false;
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e, "Exception asserting connection");
            return false;
        }
    }

    /// <summary>
    /// Each part is disposed in its own try block so one failure does not stop the rest from
    /// shutting down.
    /// </summary>
    public void Shutdown()
    {
        try
        {
            Log.Info("shutdown", "* disposing OnDemandScanManager");
            OnDemandScanManager.Dispose();
            Log.Info("shutdown", "* 1 - OnDemandScanManager disposed");
        }
        catch (Exception e)
        {
            Log.Exception("shutdown", e, _logCat);
        }

        try
        {
            Log.Info("shutdown", "* disposing Realtime");
            Realtime.Dispose();
            Log.Info("shutdown", "* 2 - Realtime disposed");
        }
        catch (Exception e)
        {
            Log.Exception("shutdown", e, _logCat);
        }

        try
        {
            Log.Info("shutdown", "* disposing WebShield");
            WebShield.Dispose();
            Log.Info("shutdown", "* 3 - WebShield disposed");
        }
        catch (Exception e)
        {
            Log.Exception("shutdown", e, _logCat);
        }

        try
        {
            Log.Info("shutdown", "* disposing quarantine");
            Quarantine.Dispose();
            Log.Info("shutdown", "* 4 - quarantine disposed");
        }
        catch (Exception e)
        {
            Log.Exception("shutdown", e, _logCat);
        }

        WebShield.E3InAppHitCallbackRequired -= WebShield_E3InAppHitCallbackRequired;
    }

    public CheckForNewDefinitionsResponse DoDefinitionUpdate(
        UpdateDefinitionsType triggerType,
        UpdaterProgressDelegate progressCallback = null)
    {
        // Before Initialise, and after FlagInitialisationNeeded, no update is run, so timer ticks
        // in that window do nothing.
        if (!Initialised)
        {
            Log.Info("Attempted to run definition update before we've initialised");
            return new CheckForNewDefinitionsResponse {DefinitionState = VirusDefinitionState.NotInstalled};
        }

        try
        {
            Log.Info(_logCat, $"Performing definition update after {triggerType}...");
            var ret = CheckForNewDefinitions(_checkingForUpdatesCallback, progressCallback, triggerType);
            Log.Info(_logCat, $"{triggerType} definition update complete, returning: {ret}");
            OnDefinitionUpdateChecked();

            // The next tick is timed from the end of this check, so a long update does not cause
            // an immediate rerun. With a 4-hour period, both the delay and the interval are
            // 14,400,000 ms. This is skipped when the check throws, leaving the previous schedule
            // in place.
            _definitionsTimer.Change(_cachedDefinitionUpdateMs, _cachedDefinitionUpdateMs);
            return ret;
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e, _logCat);
            return new CheckForNewDefinitionsResponse {DefinitionState = VirusDefinitionState.Unknown};
        }
    }

    private void DoDefinitionUpdate(object state)
    {
        DoDefinitionUpdate(UpdateDefinitionsType.Background);
    }

    private CheckForNewDefinitionsResponse CheckForNewDefinitions(
        CheckingForUpdatesDelegate checkingCallback, UpdaterProgressDelegate progressCallback,
        UpdateDefinitionsType triggerType)
    {
        if (!IsQualeraInstalledAndRepairNotNeeded)
        {
            Log.Info(_logCat, "QualeRa is not installed, so no definition update is possible via QualeRa...");
            return new CheckForNewDefinitionsResponse {DefinitionState = VirusDefinitionState.NotInstalled};
        }

        AvEngineControl updater = null;
        CheckForNewDefinitionsResponse ret = null;
        // Read before the update so a rise in version can be reported as Updated.
        Version oldVdfVersion = GetVdfVersion();

        VirusDefinitionState GetUpdatedStateViaVersionChangeOrUpdateResult(Version oldVersion, UpdateResult? result)
        {
            Log.Info(_logCat, $"GetUpdatedStateViaVersionChangeOrUpdateResult: {oldVersion}, {result}");
            // Only Success, SuccessReloadNeeded or no result go on to the version comparison; any
            // other result decides the state directly.
            if (result.HasValue &&
                result.Value != UpdateResult.Success &&
                result.Value != UpdateResult.SuccessReloadNeeded)
            {
                if (result.Value == UpdateResult.UpdateAlreadyRunning)
                {
                    return VirusDefinitionState.UpdateCheckedWhileInProgress;
                }

                return VirusDefinitionState.Unknown;
            }

            // The MalwareDbVersion property takes a snapshot when the client is created, so
            // specifically recreate the updater to get the updated property value
            Version newVersion = GetVdfVersion();
            // A missing old version with a new one present counts as Updated. Example: 8.1.2 going
            // to 8.1.3 gives Updated, 8.1.3 staying 8.1.3 gives UpToDate, and no new version gives
            // Unknown.
            VirusDefinitionState state =
                newVersion == null
                    ? VirusDefinitionState.Unknown
                    : oldVersion == null || newVersion > oldVersion
                        ? VirusDefinitionState.Updated
                        : VirusDefinitionState.UpToDate;

            Log.Info(_logCat,
                     $"Update run, new MalwareDbVersion = '{newVersion}', old version = {oldVersion}, state = {state}");
            return state;
        }

        // If another update holds the handle, this call waits for it and reports that update's
        // last result instead of starting a second one.
        if (!_definitionsWaitHandle.SafeWaitOne(1))
        {
            Log.Info(_logCat, "Waiting on any existing definition updates to complete...");
            WaitForAnyDefinitionUpdates(null, progressCallback, false).Wait();
            Log.Info(_logCat, "Updates appear to be complete, returning state...");
            // _lastUpdateResult belongs to the earlier run, and oldVdfVersion was read while that
            // run was in progress, so the reported state reflects that run.
            VirusDefinitionState state = GetUpdatedStateViaVersionChangeOrUpdateResult(oldVdfVersion, _lastUpdateResult);
            Log.Info(_logCat, $"Returning from DoUpdate after updates completed (via _definitionsWaitHandle) with state = {state}");
            return new CheckForNewDefinitionsResponse {DefinitionState = state};
        }

        DateTime started = DateTime.UtcNow;
        checkingCallback?.Invoke(started);

        void Updater_StatusChanged(object sender, UpdateStatus result)
        {
            Log.Info(_logCat, $"Updater_StatusChanged CurrentStep: {result.CurrentStep}/{result.TotalSteps}");
            progressCallback?.Invoke(result);
        }

        void Updater_UpdateFinished(object sender, UpdateResult result)
        {
            Log.Info(_logCat, $"Updater_UpdateFinished: {result}");
            _lastUpdateResult = result;
            var state = GetUpdatedStateViaVersionChangeOrUpdateResult(oldVdfVersion, result);
            ret = new CheckForNewDefinitionsResponse {DefinitionState = state};
            // Signalled once ret holds the result and before metrics and logging, so waiters are
            // released as soon as the result is known.
            _definitionsWaitHandle.Set();

            var props = new Dictionary<string, object>
            {
                {"success", result == UpdateResult.Success || result == UpdateResult.SuccessReloadNeeded},
                {"result_type", result.ToLowerSnakeCase()},
                {"trigger_type", triggerType.ToLowerSnakeCase()}
            };

            string type = triggerType == UpdateDefinitionsType.Manual ? "manual" : "background";
            MetricGeezer.Send(p => p.OnFeatureEvent("definition_updates", "run", type, "app_name", props));

            try
            {
                // updater is assigned before its handlers are attached, so it is non-null here;
                // the try guards the property read.
                DateTime deltaPublishDate = updater.DeltaPublishDate;
                Log.Info(_logCat,
                         $"VDF file last updated {deltaPublishDate:yyyy-MM-dd HH:mm:ss} UTC or {deltaPublishDate.ToLocalTime():yyyy-MM-dd HH:mm:ss} local time or {deltaPublishDate.ToUniversalTime():yyyy-MM-dd HH:mm:ss} local in UTC (what is inside the update definitions files)");
            }
            catch (Exception e)
            {
                Log.Exception(_logCat, e);
            }
        }

        bool isUpdateInProgress = false;

        // The parameter shadows the local isUpdateInProgress and is not used. Any client
        // disconnect ends the wait, even when the update has not finished.
        void Client_Stopped(bool isUpdateInProgress)
        {
            Log.Info(_logCat, "Client_Stopped");
            _definitionsWaitHandle.Set();
        }

        try
        {
            // Reset before subscribing and starting, so other callers see an update in progress
            // from this point.
            _definitionsWaitHandle.Reset();
            // Subscribed before StartUpdate so a disconnect during the run still releases the
            // handle.
            ClientDisconnected += Client_Stopped; // This needs to be called for all update types
            updater = new AvEngineControl(AvClient, AvLoggerFactory.GetLogger<AvEngineControl>());
            updater.StatusChanged += Updater_StatusChanged;
            updater.UpdateFinished += Updater_UpdateFinished;
            isUpdateInProgress = updater.StartUpdate();
            // Now wait for OK that updater has finished, which it won't if the AvClient is stopped so we get notified and flag to continue anyway
            if (!isUpdateInProgress)
            {
                Log.Info(_logCat, "StartUpdate indicates no update in progress so not waiting for the update to finish");
                // Returns through the finally block, which sets the handle and unsubscribes.
                return new CheckForNewDefinitionsResponse {DefinitionState = VirusDefinitionState.Unknown};
            }
            
            // Don't call the version that drops back out if ClientDisconnected is flagged since it can indeed be during a normal updater run if the client receives a definition update from its process.
            // This will happen most to least frequently:
            // On demand scan requiring update -> background pathway updated def files the wrong way -> qualera client may not know to flag the def update as running so it is interrupted with "client shutting down".
            WaitForAnyDefinitionUpdates(null, progressCallback, false, updater).Wait();
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e, _logCat);
        }
        finally
        {
            if (isUpdateInProgress)
            {
                // If updater.StartUpdate() returned false, it will have set the wait handle signal so do not wait on it.
                Log.Info(_logCat, "Waiting for def update to indicate its finished...");
                // Bounded at 10 minutes so a lost UpdateFinished cannot hang this thread forever.
                // ret stays null if neither finish event arrives in time.
                bool ok = _definitionsWaitHandle.SafeWaitOne(10 * 60000);
                Log.Info(_logCat, $"Finishing def update after {(DateTime.UtcNow - started).TotalMilliseconds:0} ms, result = {ok}");
            }
            else
            {
                Log.Info(_logCat, "Finishing def update without waiting, probably because WaitForAnyDefinitionUpdates completed");
                _definitionsWaitHandle.Set();
            }

            ClientDisconnected -= Client_Stopped;

            if (updater != null)
            {
                updater.StatusChanged -= Updater_StatusChanged;
                updater.UpdateFinished -= Updater_UpdateFinished;
                updater.Dispose();
            }
        }

        // May be null when the update threw or timed out without firing UpdateFinished.
        return ret;
    }

    /// <summary>
    /// Gets the malwaredb version number of the currently installed VDF file(s) (segments joined by '.').
    /// </summary>
    public Version GetVdfVersion()
    {
        if (!IsQualeraInstalledAndRepairNotNeeded)
        {
            Log.Info(_logCat, "QualeRa is not installed, VDF version cannot be determined");
            return null;
        }

        // Each call builds a new control because MalwareDbVersion is a snapshot taken at creation.
        // Goes through AvClient, so it may block until connected.
        using var updater = new AvEngineControl(AvClient, AvLoggerFactory.GetLogger<AvEngineControl>());
        string dbVer = updater.MalwareDbVersion;
        if (string.IsNullOrEmpty(dbVer))
        {
            return null;
        }

        // Only the part before the first '|' is parsed as the version.
        string versionString = dbVer.Split('|').FirstOrDefault();
        if (versionString == null)
        {
            return null;
        }

        return versionString.ToVersion();
    }

    /// <summary>
    /// Blocks until all updates in this instance of DradeRio have completed (including ones started on demand).
    /// </summary>
    public async Task WaitForAnyDefinitionUpdates(Action updateRunningCallback = null, UpdaterProgressDelegate updateProgressCallback = null,
                                                  bool waitOnDisconnect = true,
                                                  AvEngineControl updater = null)
    {
        void StatusChanged(object sender, UpdateStatus e) => updateProgressCallback?.Invoke(e);

        Log.Info(_logCat, $"Waiting for any existing definition updates to finish...");
        // Each pass waits up to 5 minutes. With waitOnDisconnect, it loops while the client is
        // disconnected. The AvClient property blocks until a connection, so the condition normally
        // ends the loop once the client is back.
        do
        {
            // The handler is added on every pass and never removed, so repeated passes send
            // progress more than once for the same updater.
            if (updater != null)
            {
                updateRunningCallback?.Invoke();
                updater.StatusChanged += StatusChanged;
            }

            bool ok = _definitionsWaitHandle.SafeWaitOne(5 * 60000);
            Log.Info(_logCat, $"After WaitForAnyDefinitionUpdates, ok = {ok}");
        } while (waitOnDisconnect && !AvClient.IsConnected);
    }

    private void StartAvClient(AVClient avClient, bool wasPreviouslyStopped = false)
    {
        Log.Info(_logCat, $"{(wasPreviouslyStopped ? "Restarting" : "Starting")} AvClient...");

        // GetCompanyLicence throws when no licence is configured, so the client is never started
        // without one.
        var avClientStartOptions = new AVClientStartOptions(licence: GetCompanyLicence())
                                   {
                                       DefaultTimeoutSecs = 60,
                                       EventBufferCapacity = 10_000,
                                       EventFilterConfig = new Dictionary<AvEventType, TimeSpan>
                                                           {
                                                               { AvEventType.MalwareDetected, TimeSpan.FromSeconds(1) },
                                                               { AvEventType.DomainBlacklisted, TimeSpan.FromSeconds(1) },
                                                               { AvEventType.FileAccessBlocked, TimeSpan.FromSeconds(1) },
                                                               { AvEventType.BehaviorDetection, TimeSpan.FromSeconds(1) }
                                                           },
                                       ExtraAuthParameters = null,
                                       LicenseLogFileLocation = Path.Combine(AppInfo.LogDirectory, "renmerio-qualera/license.audit.log")
                                   };
        avClient.Start(avClientStartOptions);
        Log.Info(_logCat, "AvClient start called");
        // Blocks with no timeout until the Connected event fires. When reached from the AvClient
        // getter, CLIENT_LOCK is still held during this wait.
        _avClientConnected.SafeWaitOne();

        try
        {
            using var updater = new AvEngineControl(avClient, AvLoggerFactory.GetLogger<AvEngineControl>());
            // Done only after connecting, since the control needs a live client; a failure here is
            // logged and does not undo the start.
            updater.SetClientApp(Loadable<Config>.Instance.BrandName, SSAppVersion.VERSION_STRING);
            int lastUpdateErrorCode = updater.GetLastUpdateErrorCode();
            Log.Info(_logCat, $"AvClient last update error code: {lastUpdateErrorCode}");
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e, "Getting last update error code");
        }
    }

    /// <summary>
    /// Safely restart the existing AvClient to apply a new OEM licence.  Returns false if the method shcould be called again soon.
    /// </summary>
    public bool ApplyLicence()
    {
        // Returning true means "do not retry", since nothing can be done until a licence has been
        // applied once.
        if (!Loadable<QualeRaInstallState>.Instance.QualeRaLicenceAppliedOnce)
        {
            // We don't want to do this step at all until the licence has been applied at least once.  Even trying to start the client itself can wipe QualeRa if updated from 1.x.x.x, 
            // as in this case it has all the OEM licence detail stripped from it, meaning the client won't start and is deleted.
            Log.Info(_logCat, "ApplyLicence called but QualeRaLicenceAppliedOnce=false");
            return true;
        }

        try
        {
            // Serialises licence applications so two restarts cannot interleave.
            lock (OEM_LICENCE_LOCK)
            {
                if (!IsQualeraInstalledAndRepairNotNeeded)
                {
                    Log.Info(_logCat, "ApplyLicence called but QualeRa is not installed yet");
                    return true;
                }

                if (_avClient == null)
                {
                    Log.Info(_logCat, "ApplyLicence called but _avClient is not initialised yet, the client will be launched with our new licence anyway");
                }
                else
                {
                    Log.Info(_logCat, "ApplyLicence called, waiting for definition updates to complete");
                    // The client is not stopped while definitions are updating. waitOnDisconnect
                    // is true here, so this also waits for a connection.
                    WaitForAnyDefinitionUpdates(null, null).Wait();

                    // Returning false asks the caller to retry later rather than stopping the
                    // client under a running or paused scan.
                    if (OnDemandScanManager.IsAnyScanRunningOrPaused())
                    {
                        Log.Info(_logCat, "OnDemandScanManager reports at least one scan is running or paused, returning indicating that this method should try again soon when no scans are running");
                        return false;
                    }

                    Log.Info(_logCat, "Stopping client...");
                    // Accesses the property, so this blocks until connected before stopping.
                    AvClient.Stop();

                    // Clears Initialised, so timer-driven definition updates return early until
                    // Initialise runs again.
                    FlagInitialisationNeeded("start with new oem licence");
                }
                
                // When _avClient is null, nothing is started here; the Configuration access below
                // creates and starts the client through the property, using the current licence.
                if (_avClient != null)
                {
                    Log.Info(_logCat, "Restarting client...");
                    StartAvClient(_avClient);
                }

                try
                {
                    // Goes through AvClient, so this waits for the restarted client to connect.
                    var config = new Configuration(AvClient, AvLoggerFactory.GetLogger<Configuration>());
                    Log.Info(_logCat, "New Licence expiration date: " + config.LicenseExpirationDate());
                }
                catch (Exception e)
                {
                    Log.Exception(_logCat, e, "Getting expiration date");
                }

                return true;
            }
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e, "Exception thrown during ApplyLicence");
            return false;
        }
    }

    public void DumpTrustedProcesses(out bool? isCurrentProcessTrusted)
    {
        isCurrentProcessTrusted = null;
        try
        {
            if (!IsQualeraInstalledAndRepairNotNeeded)
            {
                Log.Info(_logCat, "QualeRa not installed or repair needed, not dumping trusted process list");
                return;
            }

            var allowedProcessManager = new AllowedProcessManager(AvClient, AvLoggerFactory.GetLogger<AllowedProcessManager>());
            isCurrentProcessTrusted = allowedProcessManager.IsAllowedProcess((uint) Environment.ProcessId);
            Log.Info(_logCat, "Current process trusted = " + isCurrentProcessTrusted);

            // Logs trust for every process with this name, including this one, for diagnostics
            // only.
            foreach (var process in Process.GetProcessesByName("DradeRio"))
            {
                bool result = allowedProcessManager.IsAllowedProcess((uint) process.Id);
                Log.Info(_logCat, "Process " + process.Id + " isTrusted = " + result);
            }

            foreach (var process in Process.GetProcessesByName(Loadable<Config>.Instance.BrandName + "SSHost"))
            {
                bool result = allowedProcessManager.IsAllowedProcess((uint) process.Id);
                Log.Info(_logCat, "SSHost Process " + process.Id + " isTrusted = " + result);
            }
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e, "DumpTrustedProcesses");
        }
    }

    public void FlagInitialisationNeeded(string logReason)
    {
        Log.Info(_logCat, "FlagInitialisationNeeded: " + logReason);
        try
        {
            // Now that the client settings have changed, we need to flag initialisation is needed again
            _initWaitHandle.Reset();
            // Initialise checks this flag, so clearing it lets the next Initialise call run the
            // full setup again.
            Initialised = false;
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e, "FlagInitialisationNeeded");
        }
    }

    public AntivirusEnableState GetEnableState()
    {
        var ret = AntivirusEnableState.New();

        try
        {
            // A null state is reported as disabled.
            ret.IsRealtimeEnabled = Realtime.IsRealtimeEnabled.GetValueOrDefault();
            ret.IsCloudScanningRealtimeEnabled = Realtime.IsCloudScanningEnabled.GetValueOrDefault();
            ret.IsWebshieldEnabled = WebShield.IsNetProtectionEnabled.GetValueOrDefault();
            ret.IsCloudScanningWebShieldEnabled = WebShield.IsCloudScanningEnabled.GetValueOrDefault();
            ret.IsCloudScanningOnDemandEnabled = OnDemandScanManager.IsCloudScanningEnabled;
            ret.Initialised = Initialised;
        }
        catch (Exception e)
        {
            Log.Exception(e, _logCat);
        }

        return ret;
    }

    public AntivirusVersionInfo GetVersionInformation()
    {
        var ret = AntivirusVersionInfo.New();
        // Filled in before the try block, so the last check time is reported even when the engine
        // cannot be queried.
        ret.DefinitionCheckedTimestamp = _lastDefinitionCheckTimestamp;                               

        try
        {
            // Requiring Initialised keeps this from blocking on AvClient before the client has
            // been started.
            if (IsQualeraInstalledAndRepairNotNeeded && Initialised)
            {
               

                using var updater = new AvEngineControl(AvClient, AvLoggerFactory.GetLogger<AvEngineControl>());
                ret.EngineVersion = updater.ProductVersion;
                ret.DefinitionReleasedTimestamp = updater.DeltaPublishDate.ToUnixTimestamp();
                ret.VirusDefinitionsVersion = updater.MalwareDbVersion;
            }
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e);
        }

        return ret;
    }

    /// <summary>
    /// Updates the internal exclusion lists (used by Realtime and Network protection modules) to use the latest exclusion rules.
    /// This should be called when the user has made any exclusion changes, to ensure that when the change is applied that
    /// any untrusted file/program that is running in the background that could have broken the previous exclusion rules (as they were untrusted, so could theoretically be anything that matchee the exclusion params)
    /// can no longer break the newly applied ruleset.
    ///
    /// i.e.
    /// Ruleset A: exclude file extension "js" in folder "C:\temp\blahaba"
    /// untrusted bad program on system matching the above exclusion: C:\Temp\blahaba\asdf.js.run.virus.exe
    /// Ruleset A applied
    /// Ruleset B applied, excluding the following paths: complicated exclusions which exclude the above file path currently in Ruleset A
    /// 
    /// Without calling this method from a place that calls it when exclusions are updated, the untrusted process will continue to match the previous rule "exclude all
    /// javascript files in folder Blah" even though the user does not expect it to.  With this call, the untrusted process has its trusted access removed and so it no
    /// longer matches the previous ruleset.
    ///
    /// Finally the input settings.  The preferences (advanced and AD Ex) are derived from the passed Preferences class.
    /// </summary>
    public void UpdateExclusions(UserPreferences newPreferences)
    {
        Realtime.ReapplyExclusionSettings(newPreferences);
        WebShield.ReapplyExclusionSettings(newPreferences);
    }

    /// <summary>
    /// Version that doesn't require preferences from a backend origin, such as from periodic updates (which include methods to update the software access permissions) or
    /// when course filtering updates.
    /// </summary>
    public void UpdateExclusions(List<AllowListItem> toAdd = null, List<AllowListItem> toRemove = null)
    {
        // Null lists become empty ones, so the managers never receive null.
        var add = toAdd ?? new List<AllowListItem>();
        var remove = toRemove ?? new List<AllowListItem>();
        Realtime.UpdateExclusions(add, remove);
        WebShield.UpdateExclusions(add, remove);
    }
    
    public void UpdatePreferences(AdvancedPreferences newPreferences)
    {
        Realtime.UpdateAdvancedSettings(newPreferences, false);
        WebShield.UpdateAdvancedSettings(newPreferences, false);
        // waitForAnyUpdate is false so saving preferences does not block behind a definition
        // update.
        SetCloudScanning(newPreferences.EnableCloudScanningRealtime, newPreferences.EnableCloudScanningWebShield,
                         newPreferences.EnableCloudScanningOnDemand, false);
        OnEnableStateChanged();
        SetVerboseLoggingState(newPreferences.AdvancedLogging);

        try
        {
            int ms = newPreferences.VirusDefinitionsUpdatePeriod.ToMilliseconds();
            if (_cachedDefinitionUpdateMs != ms)
            {
                Log.Info(_logCat, $"Updating definition upate period from {_cachedDefinitionUpdateMs} ms to {ms} ms");
                // The new period takes effect with an immediate update, then repeats every ms.
                // _cachedDefinitionUpdateMs is updated only after Change succeeds, so a failed
                // change is retried on the next call.
                _definitionsTimer.Change(0, ms);
                _cachedDefinitionUpdateMs = ms;
            }
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e);
        }
    }

    public void UpdateLoggingLevel(bool isVerbose)
    {
        try
        {
            var level = isVerbose ? LogLevel.Verbose : LogLevel.Basic;
            Log.Info(_logCat, $"The log level is changing to {level}");
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e);
        }
    }

    public void SetCloudScanning(bool isEnabledRealtime, bool isEnabledWebShield, bool isEnabledOnDemand, bool waitForAnyUpdate)
    {
        Realtime.SetCloudScanMode(isEnabledRealtime, waitForAnyUpdate, false);
        WebShield.SetCloudScanMode(isEnabledWebShield, waitForAnyUpdate, false);
        OnDemandScanManager.SetCloudScanMode(isEnabledOnDemand, waitForAnyUpdate);
        OnEnableStateChanged();
    }

    #region Console diagnostic

    public void SetVerboseLoggingState(bool isEnabled)
    {
        SetVerboseLoggingState(isEnabled, isEnabled, isEnabled);
    }

    public void SetVerboseLoggingState(bool realtimeVerbose, bool onDemandVerbose, bool netProtectionVerbose)
    {
        Realtime.SetVerboseLoggingState(realtimeVerbose);
        OnDemandScanManager.SetVerboseLoggingState(onDemandVerbose);
        WebShield.SetVerboseLoggingState(netProtectionVerbose);
    }

    #endregion

    public void SendDroppedEventsAnalytics()
    {
        // Uses the property, so this waits for a connection if the client is down.
        long count = AvClient.DroppedEventsCount;
        var props = new Dictionary<string, object>
                    {
                        {"dropped_events", count}
                    };

        MetricGeezer.Send(p => p.OnInternalFeatureError("miberex", "dropped_events", null, props));
    }

    /// <summary>
    /// Writes log info to a rotating log file in the application's log directory.
    /// </summary>
    public static Logger CreateTestersLogger(string loggerName)
    {
        Logger logger = null;
        try
        {
            string fullpath = Path.Combine(AppInfo.LogDirectory, loggerName);
            logger = new Logger(logger_name: _logCat, level: LoggingLevel.Debug);
            // Rotates at 104857600 bytes (100 MiB), keeping 2 backups.
            logger.Handlers.Add(new RotatingFileHandler(fullpath, 104857600, 2));
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e, "Failed to start SourceLogger " + loggerName);
        }

        return logger;
    }

    public static Logger CreateThreatsLogger(string loggerName)
    {
        Logger logger = null;
        try
        {
            string fullpath = Path.Combine(AppInfo.LogDirectory, loggerName);
            logger = new Logger(logger_name: "draderio", level: LoggingLevel.Debug);
            // Same rotation as the testers log: 100 MiB per file with 2 backups.
            logger.Handlers.Add(new RotatingFileHandler(fullpath, 104857600, 2));
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e, "Failed to start SourceLogger " + loggerName);
        }

        return logger;
    }

    private void WebShield_E3InAppHitCallbackRequired(E3InAppHitCallbackRequest request)
    {
        OnE3InAppHitCallbackRequired(request);
    }

    #region events

    protected virtual void OnE3InAppHitCallbackRequired(E3InAppHitCallbackRequest request)
    {
        E3InAppHitCallbackRequired?.Invoke(request);
    }

    protected virtual void OnNowInitialised()
    {
        NowInitialised?.Invoke(this, EventArgs.Empty);
    }

    protected virtual void OnDefinitionUpdateChecked()
    {
        DefinitionUpdateChecked?.Invoke(this, EventArgs.Empty);
    }

    protected virtual void OnEnableStateChanged()
    {
        EnableStateChanged?.Invoke(this, EventArgs.Empty);
    }

    #endregion

    #region static event handlers

    internal static void AvClient_UserStatusChanged(object sender, ExtraAuthUserStatus e)
    {
        Log.Info(_logCat, $"Current user status is: {e}");
    }

    internal static void AvClient_OnError(object sender, MibeRexException e)
    {
        Log.Exception(_logCat, e, "");
    }

    internal static void LogClientDisconnected(bool appUpdateInProgress)
    {
        Log.Info(_logCat, $"ClientDisconnected, AV client has stopped, appUpdateInProgress: {appUpdateInProgress}");
    }

    #endregion
}
