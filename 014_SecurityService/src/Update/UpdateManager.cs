/*
 * Polls on a timer and on request for a newer app build, then drives the install through an
 * injected handler while reporting stages as events. Calls enter through CheckForUpdates, which
 * lets only one check run at a time. The check then picks a target version from a local override
 * file or from the API, compares it with the running version and downloads the update description
 * with retries. It asks subscribers for permission and hands off to the handler. Most progress
 * helpers raise UpdateStatusChanged before their specific event.
 */
using Ipc.Protos.SSApp;
using Newtonsoft.Json;
using SecurityService.Util;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using DorveNia.Api.Requests;
using Utilizr.Async;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Network;

namespace SecurityService.Update;

public class UpdateManager
{
    /// <summary>
    /// Running version; the target version is compared against it to decide between an update, a
    /// repair or nothing.
    /// </summary>
    private readonly Version _appVersion;
    public const string RELEASE_LIVE = "live";
    public const string RELEASE_INTERNAL = "internal";
    public const string RELEASE_BETA = "beta";
    public const string RELEASE_PPI = "ppi";
    public const string RELEASE_DEV = "dev";
    /// <summary>
    /// Serializes check runs so AlreadyChecking is set and cleared by one thread at a time.
    /// </summary>
    private readonly object _lock = new object();
    private readonly string _logCat = SSApp.STR_LOG;
    private Timer _updatePoller;
    /// <summary>
    /// Current poll period in milliseconds, shared by StartTimer and UpdateTimerInterval.
    /// </summary>
    private int _fetchTime;
    private bool _paused = false;

    /// <summary>
    /// Veto hooks: with no subscriber the check or update proceeds.
    /// </summary>
    public event AllowUpdateCheckHandler AllowCheckForUpdate;
    public event AllowUpdateEventHandler AllowUpdate;
    public event UpdateEventHandler UpdateCancelled;
    public event UpdateEventHandler RebootNeededBeforeUpdate;
    public event UpdateCheckHandler CheckingForUpdates;
    public event UpdateEventHandler UpdatesFound;
    public event UpdateCheckHandler NoUpdateRequired;
    public event UpdateEventHandler ApplyingUpdate;
    public event UpdateStatusHandler UpdateStatusChanged;
    public event UpdateFailedHandler UpdateFailed;
    public event UpdateEventHandler UpdatedSuccessfully;
    public event UpdateEventHandler UpdatedSuccessfullyManualReboot;
    public event UpdateAnalyticsReportHandler SuccessReportBeforeRelaunch;
    public event UpdateAnalyticsReportHandler FailureReport;
    public IUpdateHandler UpdateHandler { get; }
    /// <summary>
    /// True only while a check runs inside the lock; callers arriving meanwhile return at once
    /// instead of waiting.
    /// </summary>
    public bool AlreadyChecking { get; private set; } = false;

    /// <summary>
    /// Re-raises three of the handler's events through this class's own events, then starts
    /// polling, so construction alone schedules the first check.
    /// </summary>
    public UpdateManager(IUpdateHandler updateHandler, Version appVersion)
    {
        _appVersion = appVersion;

        UpdateHandler = updateHandler;

        UpdateHandler.UpdateStatusChanged += OnUpdateStatusChanged;
        UpdateHandler.UpdatedSuccessfullyManualReboot += OnUpdatedSuccessfullyManualReboot;
        updateHandler.SuccessReportBeforeRelaunch += OnSuccessReportBeforeRelaunch;

        StartTimer();
    }

    [MemberNotNull(nameof(_updatePoller))]
    public void StartTimer()
    {
        // 0.5 hours gives 0.5 × 3,600,000 = 1,800,000 ms before the first check; the period is set
        // first because the Timer below reads _fetchTime when it is built.
        UpdateTimerInterval(0.5);

        // The callback does not await the returned task, so a failing background check does not
        // stop the timer; overlapping ticks return early through AlreadyChecking.
        _updatePoller = new Timer(o =>
        {
            CheckForUpdatesAsync(SSApp.AppState.UserPreferences.ReleaseChannel, false);

            // The initial launch at t+30 minutes counts as the first non-user-initiated Check,
            // so we reset the timer interval to its ongoing 1-hour default
            UpdateTimerInterval(1);
        }, null, _fetchTime, _fetchTime);
    }

    public void UpdateTimerInterval(double hourMultiplier)
    {
        // Converts hours to milliseconds, e.g. 1 → 3,600,000; the int cast drops any fraction of a
        // millisecond.
        _fetchTime = (int)(hourMultiplier * 60 * 60 * 1000);

        try
        {
            // The file's presence alone, whatever its contents, replaces the requested period with
            // 5 minutes (300,000 ms).
            if (File.Exists(Files.SpeedupUpdaterBackgroundTimerPath))
            {
                _fetchTime = 5 * 60 * 1000;
            }

            // Null-conditional because StartTimer calls this before the Timer exists; later calls
            // reschedule both the due time and the period.
            _updatePoller?.Change(_fetchTime, _fetchTime);
        }
        catch (Exception ex)
        {
            // Errors from the file test or the reschedule are logged and swallowed, leaving the
            // timer on its previous schedule.
            Log.Exception(_logCat, ex, "Could not update the update timer interval");
        }
    }

    public Task CheckForUpdatesAsync(ReleaseChannel releaseStream, bool isUserAction, bool allowSameVersionForRepair = false)
    {
        // Runs the blocking check on the thread pool; the task completes only after the whole
        // check, including any install, has finished.
        return Task.Run(() => CheckForUpdates(releaseStream, isUserAction, allowSameVersionForRepair));
    }

    public void CheckForUpdates(ReleaseChannel releaseStream, bool isUserAction, bool allowSameVersionForRepair = false)
    {
        // Unlocked test so concurrent callers skip rather than queue behind the lock.
        if (AlreadyChecking)
        {
            Log.Info(_logCat, Strings.CHECK_ANOTHER);
            return;
        }

        if (_paused)
        {
            Log.Info(_logCat, Strings.CHECK_PAUSED);
            return;
        }

        lock (_lock)
        {
            // Tested again under the lock because another thread may have started a check after
            // the first test.
            if (AlreadyChecking)
            {
                Log.Info(_logCat, Strings.CHECK_ANOTHER);
                return;
            }

            try
            {
                AlreadyChecking = true;
                CheckForUpdatesImpl(releaseStream, isUserAction, allowSameVersionForRepair);
            }
            finally
            {
                // Cleared in finally so an exception from the implementation does not block every
                // later check.
                AlreadyChecking = false;
            }
        }
    }

    private void CheckForUpdatesImpl(ReleaseChannel releaseChannel, bool isUserAction, bool allowSameVersionForRepair = false)
    {
        Log.Info(_logCat, Strings.CHECKING);

        // Connecting is reported before the veto hook runs, so a vetoed check shows connecting and
        // then cancelled.
        OnCheckingForUpdates(isUserAction);

        if (!OnAllowCheckForUpdate(isUserAction))
        {
            Log.Info(_logCat, $"{nameof(UpdateManager)} update check not allowed yet. {nameof(isUserAction)}? {isUserAction}");
            OnUpdateCancelled(isUserAction, allowSameVersionForRepair);
            return;
        }

        // Starts from the Unknown channel's stream so a failed conversion still leaves a usable
        // value.
        var releaseStream = ReleaseChannelEx.ToReleaseStream(ReleaseChannel.Unknown);
        try
        {
            releaseStream = releaseChannel.ToReleaseStream();
        } catch (Exception)
        {
            Log.Info(_logCat, $"Could not convert \"{releaseChannel}\" to ReleaseStream, using \"{ReleaseChannel.Unknown}\"");
        }

        VersionItem? destinationVersion;
        var isOverride = false;

        // An override file takes precedence over the API and forces the install whatever the
        // version order.
        if (File.Exists(Files.UpdateOverridePath))
        {
            Log.Info(_logCat, "Override update file exists. App version: {appVersion}", _appVersion);
            var fileOfTruth = File.ReadAllText(Files.UpdateOverridePath);

            var versionRegEx = "(?<major>\\d+)\\.(?<minor>\\d+)\\.(?<build>\\d+)\\.(?<revision>\\d+)";
            var versionNumber = fileOfTruth.Split('/').FirstOrDefault(p => Regex.IsMatch(p, versionRegEx));

            destinationVersion = new VersionItem()
            {
                Url = fileOfTruth,
                Version = versionNumber
            };

            isOverride = true;

            // Deletes the override so a later check falls back to the API; up to three attempts
            // one second apart, and if all fail the check still continues.
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    File.Delete(Files.UpdateOverridePath);
                    break;
                }
                catch (Exception ex)
                {
                    Log.Exception(_logCat, ex, $"Could not delete {Files.UpdateOverridePath} file. Attempt {i + 1} out of 3");

                    Sleeper.Sleep(1000);
                }
            }
        }
        else
        {
            try
            {
                #region Ask API what version is fresh meat
                var versionRequest = new VersionRequest();
                // Blocks on the API call and picks the entry for the resolved stream; any failure
                // here, including an invalid item, ends the check as failed.
                destinationVersion = SSApp.AppState.APIClient.Execute(versionRequest).Result.GetItemByReleaseStream(releaseStream);
                #endregion

                destinationVersion.ThrowIfInvalid();
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex, "Could not get update info from api");

                // The user-facing message joins the localized text and the exception message.
                string msgDisp = L._(Strings.UNABLE_TO_CHECK_S_S, Environment.NewLine, ex.Message);

                OnUpdateFailed(msgDisp, isUserAction);
                return;
            }
        }

        Log.Info(_logCat, "app version: {appVersion}, destination version: {destinationVersion}", _appVersion, destinationVersion.Version);

        var fresh = destinationVersion.Version!.ToVersion();

        var sameMajorMinorButFresher = fresh > _appVersion;
        var isRepair = allowSameVersionForRepair && _appVersion.Major == fresh.Major && _appVersion.Minor == fresh.Minor && _appVersion.Build == fresh.Build;

        if (sameMajorMinorButFresher || isRepair || isOverride)
        {
            Log.Info(_logCat, $"Core update version is : {fresh}. Repair? {isRepair}, isOverride {isOverride}");

            UpdateInfo? updateInfo = null;
            var tryCount = 0;
            var maxTries = 3;

            // Up to three download attempts with one-second pauses; the loop stops at the first
            // successful parse, and after a third failure updateInfo stays null and the flow
            // continues.
            do
            {
                try
                {
                    tryCount++;

                    #region download update info
                    using (var uiStream = new MemoryStream())
                    {
                        NetUtil.DownloadFileAsync(destinationVersion.GetUpdateInfoUrl(), uiStream).Wait();
                        // The whole body is buffered in memory and decoded as UTF-8 before
                        // parsing.
                        var jsonString = Encoding.UTF8.GetString(uiStream.ToArray());
                        updateInfo = JsonConvert.DeserializeObject<UpdateInfo>(jsonString);

                        if (updateInfo == null)
                        {
                            // A null parse is thrown into the catch so it counts as a failed
                            // attempt.
                            throw new Exception("Unable to deserialize update info");
                        }

                        Log.Info(_logCat, $"pw version: {updateInfo.QualeRaEngineVersion} promptForReboot: {updateInfo.PromptForReboot}");
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    if (tryCount < maxTries)
                    {
                        Log.Exception(_logCat, ex, "Could not get updateinfo from " + tryCount + " try. Attempting retry");
                        Sleeper.Sleep(1000);
                    }
                    else
                    {
                        Log.Exception(_logCat, ex, "Could not get updateinfo");
                    }
                }
            }
            while (updateInfo == null && tryCount < maxTries);

            // Subscribers learn of the update before being asked to allow it; a veto is then
            // reported as cancelled.
            OnUpdatesFound(isUserAction, isRepair);

            if (!OnAllowUpdate(isUserAction, isRepair))
            {
                OnUpdateCancelled(isUserAction, isRepair);

                return;
            }

            OnApplyingUpdate(isUserAction, isRepair);

            try
            {
                // The handler performs the install; success is reported only if it returns without
                // throwing.
                UpdateHandler.Update(_appVersion, destinationVersion, isUserAction, isRepair, updateInfo!);
                OnUpdatedSuccessfully(isUserAction, isRepair);
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex, Strings.UPDATE_FAILED);

                // A failed install raises both the error event and the failure report carrying
                // both versions.
                OnUpdateFailed(ex.Message, isUserAction);

                OnFailureReport(_appVersion.ToString(), destinationVersion.Version!, isUserAction, isRepair);

            }
        }
        else
        {
            Log.Info(_logCat, "No update needed");
            OnNoUpdateRequired(isUserAction);
        }
    }

    /// <summary>
    /// These status helpers report progress 1 with their status before raising the specific event.
    /// </summary>
    protected virtual void OnNoUpdateRequired(bool isUserAction)
    {
        OnUpdateStatusChanged(isUserAction, 1, UpdateProgressStatus.UpdatedComplete);

        NoUpdateRequired?.Invoke(isUserAction);
    }

    protected virtual void OnFailureReport(string currentAppVersion, string newAppVersion, bool isUserInitiated, bool isRepair)
    {
        OnUpdateStatusChanged(isUserInitiated, 1, UpdateProgressStatus.UpdateError);
        
        FailureReport?.Invoke(currentAppVersion, newAppVersion, isUserInitiated, isRepair);
    }

    protected virtual void OnUpdateFailed(string errorMessage, bool isUserAction)
    {
        OnUpdateStatusChanged(isUserAction, 1, UpdateProgressStatus.UpdateError);

        UpdateFailed?.Invoke(isUserAction, errorMessage);
    }

    protected virtual void OnUpdatedSuccessfully(bool isUserAction, bool isRepair)
    {
        OnUpdateStatusChanged(isUserAction, 1, UpdateProgressStatus.UpdatedComplete);

        UpdatedSuccessfully?.Invoke(isUserAction, isRepair);
    }

    protected virtual void OnRebootNeededBeforeUpdate(bool isUserAction, bool isRepair)
    {
        OnUpdateStatusChanged(isUserAction, 1, UpdateProgressStatus.RebootNeededFirst);

        RebootNeededBeforeUpdate?.Invoke(isUserAction, isRepair);
    }

    protected virtual void OnUpdatesFound(bool isUserAction, bool isRepair)
    {
        OnUpdateStatusChanged(isUserAction, 1, UpdateProgressStatus.UpdatesFound);

        UpdatesFound?.Invoke(isUserAction, isRepair);
    }

    protected void OnCheckingForUpdates(bool isUserInitiated)
    {
        OnUpdateStatusChanged(isUserInitiated, 1, UpdateProgressStatus.ConnectingToServer);

        CheckingForUpdates?.Invoke(isUserInitiated);
    }

    protected virtual bool OnAllowUpdate(bool isUserInitiated, bool isRepair)
    {
        // With several subscribers the multicast delegate returns the last one's answer.
        return AllowUpdate == null || AllowUpdate(isUserInitiated, isRepair);
    }

    protected virtual bool OnAllowCheckForUpdate(bool isUserInitiated)
    {
        return AllowCheckForUpdate == null || AllowCheckForUpdate(isUserInitiated);
    }

    protected virtual void OnUpdateCancelled(bool isUserInitiated, bool isRepair)
    {
        OnUpdateStatusChanged(isUserInitiated, 1, UpdateProgressStatus.Cancelled);

        UpdateCancelled?.Invoke(isUserInitiated, isRepair);
    }

    protected virtual void OnUpdateStatusChanged(bool isUserInitiated, double progress,
        UpdateProgressStatus status)
    {
        UpdateStatusChanged?.Invoke(isUserInitiated, progress, status);
    }

    /// <summary>
    /// This helper and the two below raise only their own event, with no status change.
    /// </summary>
    protected virtual void OnApplyingUpdate(bool isUserInitiated, bool isRepair)
    {
        ApplyingUpdate?.Invoke(isUserInitiated, isRepair);
    }

    protected virtual void OnUpdatedSuccessfullyManualReboot(bool isUserAction, bool isRepair)
    {
        UpdatedSuccessfullyManualReboot?.Invoke(isUserAction, isRepair);
    }

    protected virtual void OnSuccessReportBeforeRelaunch(string currentAppVersion, string newAppVersion, bool isUserInitiated, bool isRepair)
    {
        SuccessReportBeforeRelaunch?.Invoke(currentAppVersion, newAppVersion, isUserInitiated, isRepair);
    }
}
