/*
 * Runs the service's background account polling and the antivirus start-up sequence. UpdateLoop
 * wakes every ten seconds while logged in. It refreshes scheduled API data at least hourly through
 * FetchApiCallForSchedule, and otherwise asks the server for its last account update time,
 * refetching only when that time moves past the stored baseline. It shares
 * _lastFetchedApiCallsForSchedule, _nextAccountRecheckDue, _lastServerAccountUpdateTime and
 * _accountPollingSuspended with the rest of AppState. MainInitialiser initialises the antivirus
 * library, sets _avReady and publishes the full antivirus state before optional definition and
 * logging updates.
 */
using AntivirusLibrary;
using HelperClient;
using Ipc.Protos.SSApp;
using SecurityService.Configuration;
using SecurityService.Configuration.IpcDtoHelpers;
using SecurityService.Util;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using DorveNia.Api;
using DorveNia.Api.Requests;
using Utilizr;
using Utilizr.Extensions;
using Utilizr.Logging;
using Utilizr.Rest.Client;
using VPN;
using Log = Utilizr.Logging.Log;
using File = System.IO.File;

namespace SecurityService;

public partial class AppState
{
    public delegate void AccountDataUpdatedDelegate(AccountUpdateType type);
    public delegate void QueueSubscriptionResponseDelegate(SubscribeResponse response, bool launchGuiCheck);

    async void UpdateLoop()
    {
        // Reset while logged out, so the first check of a new session records a fresh baseline
        // instead of comparing against the previous session's time.
        bool initial = true;
        while (true)
        {
            await Task.Delay(10 * 1000);
            try
            {
                if (IsLoggedIn)
                {
                    var now = DateTime.UtcNow;
                    bool hadFetchApiCallForScheduleTimeout = (now - _lastFetchedApiCallsForSchedule).TotalHours >= 1;
                    bool shouldCheckAccount = now >= _nextAccountRecheckDue;

                    // The hourly refresh takes priority and ends the tick, so the account check
                    // waits at least another ten seconds. It sits before the suspension check, so
                    // it keeps running while account polling is suspended.
                    if (hadFetchApiCallForScheduleTimeout)
                    {
                        FetchApiCallForSchedule(false);
                        continue;
                    }

                    if (_accountPollingSuspended)
                        continue;

                    if (shouldCheckAccount)
                    {
                        var userLastUpdate = APIClient.Execute(new UserLastUpdateRequest()
                        {
                            LogRequest = UserPreferences.AdvancedLogging,
                        }).Result;
                        // Schedules the next check from the server-supplied interval. For example,
                        // RecheckInterval 300 at 12:00:00 makes the check due at 12:05:00, and it
                        // runs on the first ten-second tick at or after that time.
                        _nextAccountRecheckDue = now.AddSeconds(userLastUpdate.RecheckInterval);
                        var serverLastAccountUpdateTime = userLastUpdate.LastUpdateTime.ToDateTime(DateTimeKind.Utc);
                        // The first check only stores the server time; no fetch happens because
                        // there is nothing earlier to compare with.
                        if (initial)
                        {
                            _lastServerAccountUpdateTime = serverLastAccountUpdateTime;
                            initial = false;
                            continue;
                        }
                        if (serverLastAccountUpdateTime > _lastServerAccountUpdateTime)
                        {
                            Log.Info(CN, $"Server has newer account time than fetched, fetching");
                            FetchApiCallForSchedule(false);
                            _lastServerAccountUpdateTime = serverLastAccountUpdateTime;
                        }
                    }
                }
                else
                {
                    initial = true;
                }
            }
            catch (HttpRequestException hex)
            {
                Log.Exception(hex, $"AppState.UpdateLoop, hresult: {hex.HResult}");
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
        }
    }

    void MainInitialiser(bool doDefinitionsUpdateCheck)
    {
        var initFeatureName = nameof(MainInitialiser);
        try
        {
            metric_geezer.MetricGeezer.Send(
                p => p.OnFeatureSetup(FeatureSetupAppType.SecurityService, initFeatureName, false));

            var sw = DateTime.UtcNow;
            _antivirus.Initialise(UserPreferences.ToGrpcDto(true));
            var duration = DateTime.UtcNow - sw;
            Log.Info(CN, $"_antivirus.Initialise() took {duration.TotalMilliseconds:N0}ms");
            // Set before the subscription push and the optional steps below, so waiters are
            // released as soon as Initialise returns; if Initialise throws, this line is never
            // reached.
            _avReady.Set();

            OnQueueSubscriptionResponse(
                new SubscribeResponse
                {
                    AntivirusFullState = AvStateHelper.GetAntivirusFullState(this),
                },
                false
            );

            // Duration is truncated to whole seconds, e.g. 1,900ms reports 1.
            var props = new Dictionary<String, object>() {
                {"duration", (int)duration.TotalSeconds}
            };
            
            metric_geezer.MetricGeezer.Send(
                p => p.OnFeatureSetup(FeatureSetupAppType.SecurityService, initFeatureName, true, props));

            if (doDefinitionsUpdateCheck)
            {
                // Separate try blocks keep a definition or log-level failure from reaching the
                // outer catch, which would send an initialisation error after success was already
                // reported.
                try
                {
                    _antivirus.DoDefinitionUpdate(Antivirus.UpdateDefinitionsType.Background);
                }
                catch (Exception ex)
                {
                    Log.Exception(CN, ex, $"update definitions during init failed");
                }
            }

            try
            {
                _antivirus.UpdateLoggingLevel(UserPreferences.AdvancedLogging);
            }
            catch (Exception ex)
            {
                Log.Exception(CN, ex, "attempting to update log level in antivirus failed");
            }
        }
        catch (Exception ex)
        {
            Log.Exception(CN, ex, "InitialiseApp AV library failed");
            metric_geezer.MetricGeezer.Send(
                p => p.OnInternalFeatureError(FeatureInternalAppType.SecurityService, initFeatureName, "antivirus initialisation failed"));
        }
    }
}
