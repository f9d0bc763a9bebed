/*
 * Holds the login, logout and notification plumbing of AppState: it fetches account data after
 * login, wipes stored credentials on logout, stores scan and UI state changes, and raises the
 * account, licence and settings events. Most GUI-facing changes become a SubscribeResponse passed
 * through OnQueueSubscriptionResponse to the QueueSubscriptionResponse subscribers, sometimes with
 * a flag asking them to check that the GUI is running. State is shared through UIState,
 * UserPreferences, Account, MonthlyData and ApiCredentials, which are saved with LiteDbManager
 * before the matching event or response goes out. A background heartbeat loop and the sleep and
 * wake handlers pause scans, resume them and refresh definitions.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AntivirusLibrary;
using Ipc.Protos.SSApp;
using SecurityService.Configuration;
using SecurityService.Configuration.IpcDtoHelpers;
using SecurityService.Configuration.LocalDisk;
using SecurityService.Util;
using DorveNia.Api.Requests;
using DorveNia.Api;
using Brand;
using Utilizr;
using Utilizr.Async;
using Utilizr.Extensions;
using Utilizr.Logging;
using Utilizr.Rest.Client;
using Utilizr.Util;
using Utilizr.Vpn;
using Google.Protobuf.WellKnownTypes;
using DataBreachSubscribedEmailItem = DorveNia.Api.Requests.DataBreachSubscribedEmailItem;
using metric_geezer;
using AppMetricSdk.Model;
using HelperClient;
using Ipc.Protos.Inbox;
using ConfigLoadable = Brand.Config;

namespace SecurityService
{
    public partial class AppState
    {
        /// <summary>
        /// Starts every post-login API call at once and blocks until all finish. If any request
        /// faults, Task.WaitAll throws an AggregateException, which is only logged, so the caller
        /// goes on however many requests failed.
        /// </summary>
        private void PostLoginSetup()
        {
            try
            {
                // All five requests are already running once this list is built; the tasks are
                // only collected so they can be waited on together.
                List<Task> requests = new List<Task>
                {
                    APIClient.ExecuteAsync(new AutoLoginRequest()),
                    APIClient.ExecuteAsync(new AddonsRequest()),
                    APIClient.ExecuteAsync(new SplitTestRequest()), 
                    APIClient.ExecuteAsync(new DataBreachSubscribedEmailsRequest()),
                    APIClient.ExecuteAsync(new LicenseInformationRequest()),
                };

                // With the suite menu on, four more requests fetch a mobile download QR code, one
                // per product brand name.
                if (ConfigLoadable.Instance.IncludeSuiteMenu)
                {
                    //adding here as these all serve the same qr image but for different product.
                    requests.Add(APIClient.ExecuteAsync(new MobileDownloadQrCodeRequest(ConfigLoadable.Instance.BrandName, MobileDownloadQrCodeApp.Antivirus)));
                    requests.Add(APIClient.ExecuteAsync(new MobileDownloadQrCodeRequest(ConfigLoadable.Instance.AdlbockBrandName, MobileDownloadQrCodeApp.Adblock)));
                    requests.Add(APIClient.ExecuteAsync(new MobileDownloadQrCodeRequest(ConfigLoadable.Instance.PasswordBrandName, MobileDownloadQrCodeApp.Password)));
                    requests.Add(APIClient.ExecuteAsync(new MobileDownloadQrCodeRequest(ConfigLoadable.Instance.DriveBrandName, MobileDownloadQrCodeApp.Drive)));
                }

                // The VPN provider's own post-login tasks join the same list, so the wait below
                // covers them too.
                requests.AddRange(VpnServiceProvider.PostLoginRequests());
                // Runs on this thread while the requests above are still in flight, before the
                // wait.
                RefreshTrialDetails();
                Task.WaitAll(requests.ToArray());
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
        }


        /// <summary>
        /// Clears the saved user data so the user can log in to another account
        /// </summary>
        /// <param name="userAction">If the user decided to logout or if something weird happened where we need to log them out</param>
        public async Task LogOut(bool userAction, string errorMessage = null)
        {
            // Only a user-chosen logout disconnects the VPN first; an API-driven logout leaves the
            // connection alone.
            if (userAction)
            {
                Log.Info(Module, "User initiated log-out. Running the standard log-out flow");
                await VpnController.DisconnectAsync();
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                Log.Error(Module, errorMessage);
            }

            Log.Info(Module, "Queuing any needed responses to notify all active sessions of log-out.");

            Log.Info(Module, "Clearing API credentials and updating API client values");
            // Clearing the credentials, saving them and resetting the client all happen under
            // API_CLIENT_LOCK, so other code taking the same lock never sees a half-cleared
            // credential set or a client that still has the old token.
            lock (API_CLIENT_LOCK)
            {
                ApiCredentials.UserId = null;
                ApiCredentials.PasswordSecure = null;
                ApiCredentials.EncryptedToken = null;
                ApiCredentials.EncryptedSSOToken = null;
                ApiCredentials.SSOExpiryTimestamp = 0;
                ApiCredentials.EncryptedDalrotiaVpnToken = null;
                ApiCredentials.DalrotiaVpnUser = null;
                ApiCredentials.EncryptedDalrotiaVpnTokenExpires = 0;
                ApiCredentials.PangoCarriedId = null;
                ApiCredentials.PangoJwt = null;

                // Saving the cleared record means a restart does not bring back the old session.
                LiteDbManager.Save(ApiCredentials);
                APIClient.EmailAddress = null;
                // The token becomes an empty secure string, not null, so code that reads
                // APIClient.Token still gets an object.
                APIClient.Token = string.Empty.ToSecureString();
            }

            Log.Info(Module, "Pushing out logout events to all subscribers");

            // The event args carry the reason: UserAction for a chosen logout, or ApiError with
            // the given message, which may be null.
            OnLoggedOut(userAction ? LogoutEventArgs.UserAction() : LogoutEventArgs.ApiError(errorMessage));
        }


        /// <summary>
        /// Replaces the stored breach-subscription list with the caller's list, saves the account,
        /// and then tells subscribers that account data changed.
        /// </summary>
        public void ManuallyUpdateSubscribedDatabreachEmails(List<DataBreachSubscribedEmailItem> manipulatedSubscriptions)
        {
            Account.SetBreachSubscribedEmails(manipulatedSubscriptions);
            LiteDbManager.Save(Account);

            OnAccountDataUpdated(AccountUpdateType.Data);
        }


        /// <summary>
        /// Stores the scan id, saves UIState, then pushes the whole UI state to the GUI; a failure
        /// in either step is logged and not passed back to the caller.
        /// </summary>
        public void UpdateMainScanId(string scannerId)
        {
            Log.Info(Module, $"New scanId has been received: {scannerId}");

            try
            {
                UIState.MainUiScanId = scannerId;
                LiteDbManager.Save(UIState);

                OnQueueUiStateInvalidated();
            }
            catch (Exception e)
            {
                Log.Exception(Module, e);
            }
        }


        /// <summary>
        /// Each of the three known scan types writes its own timestamp; any other type changes no
        /// field but still saves and pushes the UI state.
        /// </summary>
        public void UpdateLastScheduledScanTimestamp(ScheduleScanType scanType, long scanCompleteUtc)
        {
            Log.Info(Module, $"UpdateLastScheduledScanTimestamp scanType = {scanType} scanCompleteUtc = {scanCompleteUtc}");

            try
            {
                if (scanType == ScheduleScanType.AntivirusScan)
                {
                    UIState.LastScheduledAntivirusScanStartedUtc = scanCompleteUtc;
                }

                if (scanType == ScheduleScanType.FullSystemScan)
                {
                    UIState.LastScheduledFullSystemScanStartedUtc = scanCompleteUtc;
                }

                if (scanType == ScheduleScanType.CleanUpScan)
                {
                    UIState.LastScheduledCleanUpScanTimestampUtc = scanCompleteUtc;
                }

                LiteDbManager.Save(UIState);
                OnQueueUiStateInvalidated();
            }
            catch (Exception e)
            {
                Log.Exception(Module, e);
            }
        }


        /// <summary>
        /// Never returns. Every pass sleeps 60,000 ms, sends an empty heartbeat response to
        /// subscribers, lets MonthlyData record the beat, and prunes temporary preference items
        /// once the antivirus is initialised.
        /// </summary>
        private void HeartBeat()
        {
            while (true)
            {
                // The try sits inside the loop, so one failed pass is logged and the next minute's
                // pass still runs.
                try
                {
                    Sleeper.Sleep(60_000); //Once every minute should be plenty         
                    OnQueueSubscriptionResponse(new SubscribeResponse { HeartBeat = new Empty() });
                    MonthlyData.HeartBeat();

                    // Pruning needs the Antivirus instance, so it is skipped until initialisation
                    // has finished.
                    if (AntivirusInitialisedNonBlocking)
                    {
                        UserPreferences.PruneTemporaryItems(Antivirus);
                    }
                }
                catch (Exception e)
                {
                    Log.Exception(Module, e);
                }
            }
        }


        /// <summary>
        /// Each On* raiser below follows the same pattern: with no subscribers the null-conditional
        /// call does nothing.
        /// </summary>
        protected virtual void OnAccountDataUpdated(AccountUpdateType updateType) => AccountDataUpdated?.Invoke(updateType);

        protected virtual void OnLoggedIn(bool wasSignUp, bool pushEventToGui = true)
        {
            // The login time is stored as a Unix timestamp and saved before LoggedIn fires, so
            // handlers read the saved value.
            UIState.LoginTimestampUtc = DateTime.UtcNow.ToUnixTimestamp();
            LiteDbManager.Save(UIState);

            Log.Info(Module, $"Logged in - PostLoginSetup completed and has been saved to settings");
            LoggedIn?.Invoke(this, new LoginEventArgs(pushEventToGui, wasSignUp));
        }

        protected virtual void OnLoggedOut(LogoutEventArgs args)
        {
            Log.Info(Module, $"Logged out - Raising LoggedOut event");
            // The flag is set before the event fires, so handlers already see
            // HasLoggedOutThisLifetime as true.
            HasLoggedOutThisLifetime = true;
            LoggedOut?.Invoke(this, args);
        }

        protected virtual void OnAccountUpgradedToPaid(bool isSameAccount, bool wasFree, bool wasTrial)
        {
            Log.Info(Module, "Upgraded to Paid - Raising AccountUpgradedToPaid");

            // The addons request is started and not awaited; the event below fires straight away
            // and does not wait for its result.
            APIClient.ExecuteAsync(new AddonsRequest()); //make the call, we know what the license state is already for the result, this call has side effects

            AccountUpgradedToPaid?.Invoke(this, new AccountUpgradedToPaidEventArgs(isSameAccount, wasFree, wasTrial));
        }

        protected virtual void OnAccountReactivated(bool isSameAccount)
        {
            Log.Info(Module, "Account Reactivated - Raising AccountReactivated");
            AccountReactivated?.Invoke(this, new DefaultAccountUpdateEventArgs(isSameAccount));
        }

        protected virtual void OnAccountTypeChanged(bool isNowPaid)
        {
            Log.Info(Module, "Account Type Changed - Raising AccountTypeChanged");
            AccountTypeChanged?.Invoke(this, isNowPaid);
        }

        protected virtual void OnAccountSwitchedFreeToTrial(bool isSameAccount, int trialLength)
        {
            Log.Info(Module, "Account Switched Free to Trial - Raising AccountSwitchedFreeToTrial");
            AccountSwitchedFreeToTrial?.Invoke(this, new TrialStartedEventArgs(isSameAccount, trialLength));
        }

        protected virtual void OnDeviceLicenced(bool accountTypeChanged, bool upgradedToPaid)
        {
            Log.Info(Module, "Device Licence has changed - Raising DeviceLicenced");
            DeviceLicenced?.Invoke(this, new DeviceLicenceChangedEventArgs(accountTypeChanged, upgradedToPaid));
        }

        protected virtual void OnElsaToConfigureChanged()
        {
            Log.Info(Module, "ElsaTo Configure has changed - Raising ElsaToConfigureChanged");
            ElsaToConfigureChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnAccountExpiredTrial(bool isSameAccount)
        {
            Log.Info(Module, "Account Expired Trial - Raising AccountExpiredTrial");
            AccountExpiredTrial?.Invoke(this, new DefaultAccountUpdateEventArgs(isSameAccount));
        }

        protected virtual void OnAccountExpiredPaid(bool isSameAccount)
        {
            Log.Info(Module, "Account Expired Paid - Raising AccountExpiredPaid");
            AccountExpiredPaid?.Invoke(this, new DefaultAccountUpdateEventArgs(isSameAccount));
        }

        protected virtual void OnAutoRenewalStateChanged(bool disabled)
        {
            // The disabled value only reaches the log; subscribers get EventArgs.Empty and must
            // read the state themselves.
            Log.Info(Module, $"Auto Renewal State Changed - {nameof(disabled)} is {disabled}");
            AutoRenewalStateChanged?.Invoke(this, EventArgs.Empty);
        }
        
        protected virtual void OnVpnComponentSetupRequired()
        {
            Log.Info(Module, "OnVpnComponentSetupRequired - Raising subscribers");
            VpnComponentSetupCheckRequired?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// These static notifiers raise static events with a null sender; the log line records
        /// whether any handler was attached at that moment.
        /// </summary>
        public static void NotifyAllowListUpdated()
        {
            Log.Info(Module, $"NotifyAllowListUpdated - trying to raise now, eventInvocationList available => {AllowListUpdated != null}");
            AllowListUpdated?.Invoke(null, EventArgs.Empty);
        }

        public static void NotifyDataBreachScanPreformed()
        {
            Log.Info(Module, $"NotifyDataBreachScanPreformed - trying to raise now, eventInvocationList available => {DataBreachScanPreformed != null}");
            DataBreachScanPreformed?.Invoke(null, EventArgs.Empty);
        }

        public static void NotifyPreferencesUpdated()
        {
            Log.Info(Module, $"NotifyPreferencesUpdated - trying to raise now, eventInvocationList available => {PreferencesUpdated != null}");
            PreferencesUpdated?.Invoke(null, EventArgs.Empty);
        }

        public static void NotifyUIStateUpdated()
        {
            Log.Info(Module, $"NotifyUIStateUpdated - trying to raise now, eventInvocationList available => {UIStateUpdated != null}");
            UIStateUpdated?.Invoke(null, EventArgs.Empty);
        }

        private static void OnDefinitionUpdateCheck() => DefinitionUpdateCheck?.Invoke(null, EventArgs.Empty);


        public void NotifyScheduledScanTargetsChanged(ScheduleScanType scanType)
        {
            // CleanUpScan uses the clean-up targets; every other scan type gets the full-system
            // targets.
            var targets = scanType == ScheduleScanType.CleanUpScan ? ScanScheduler.CleanUpScanTargets : ScanScheduler.FullSystemScanTargets;

            var response = new SubscribeResponse
            {
                ScheduledScanTargetChanged = targets
            };

            OnQueueSubscriptionResponse(response);
        }

        /// <summary>
        /// launchGuiCheck is false unless a caller asks for it; file detections and toast
        /// notifications pass true.
        /// </summary>
        private void OnQueueSubscriptionResponse(SubscribeResponse response, bool launchGuiCheck = false) => QueueSubscriptionResponse?.Invoke(response, launchGuiCheck);
        /// <summary>
        /// The UI state, preferences and enable-state helpers build a DTO snapshot at call time, so
        /// each push carries the values current then.
        /// </summary>
        private void OnQueueUiStateInvalidated() => OnQueueSubscriptionResponse(new SubscribeResponse { UiStateUpdated = UIState.ToGrpcDto() });
        private void OnQueueUserPreferencesInvalidated(bool includeInternalAllowListExclusions = false) => OnQueueSubscriptionResponse(new SubscribeResponse { UserPreferencesUpdated = UserPreferences.ToGrpcDto(includeInternalAllowListExclusions) });
        private void OnQueueAntivirusEnableStateChange() => OnQueueSubscriptionResponse(new SubscribeResponse { AntivirusEnableState = this.GetAntivirusEnableState() });
        /// <summary>
        /// Handles one malware detection: it pushes a one-file FilesBlocked response with the GUI
        /// check set, sends on-access detections to the inbox, bumps the monthly blocked counter,
        /// and sends a metric event.
        /// </summary>
        private void OnQueueFileDetection(MalwareEventData data)
        {
            Log.Info(Module, $"OnQueueFileDetection => {data.FilePath} has been detected as {data.MalwareName}, isOnAccess => {(data.IsOnAccessDetection ? "true" : "false")}");

            SubscribeResponse res = new SubscribeResponse { FilesBlocked = new DetectedFiles() };
            res.FilesBlocked.Files.Add(new DetectedFile { FilePath = data.FilePath, ActionTaken = data.Action, IsRealTimeDetection = data.IsOnAccessDetection, MalwareName = data.MalwareName });
            OnQueueSubscriptionResponse(res, true);

            if (data.IsOnAccessDetection)
            {
                InboxManager.OnRealtimeDetectedFile(new[] { data });
            }

            MonthlyData.IncreaseMalwareBlockedCounter();

            // The action is sent as its enum name in lower case, next to the malware name as the
            // threat type.
            var props = new Dictionary<string, object>
            {
                { Events.PROPERTIES.threat_type,  data.MalwareName},
                { Events.PROPERTIES.action_taken, $"{data.Action}".ToLowerInvariant()},
            };

            // On-access detections are reported under the av_core product, and all other
            // detections under threat_scanner.
            if (data.IsOnAccessDetection)
            {
                MetricGeezer.Send(p => p.OnFeatureEvent(Events.FEATURE.threat_protection, Events.PRODUCT.av_core, Events.EVENT_SCOPE.feature_event, Events.EVENT_VALUE.threat_detected, props));
            }
            else
            {
                MetricGeezer.Send(p => p.OnFeatureEvent(Events.FEATURE.threat_protection, Events.PRODUCT.threat_scanner, Events.EVENT_SCOPE.feature_event, Events.EVENT_VALUE.threat_detected, props));
            }
        }

        /// <summary>
        /// A blocked URL pushes its URL and category without the GUI check and bumps the monthly
        /// web shield counter.
        /// </summary>
        private void OnQueueUrlDetections(string url, string category)
        {
            Log.Info(Module, $"OnQueueUrlDetections => {url} has been blocked");

            SubscribeResponse res = new SubscribeResponse { UrlBlocked = new DetectedUrl { Url = url, Category = category } };
            OnQueueSubscriptionResponse(res);

            MonthlyData.IncreaseWebShieldBlockedCounter();
        }

        /// <summary>
        /// Toasts ask subscribers to check the GUI is running, since the GUI has to be up to show
        /// the toast.
        /// </summary>
        private void OnQueueToastNotification(ToastNotification notification)
        {
            Log.Info(Module, $"OnQueueFileDetection => {notification.Id} is attempting to informing the Gui to show a toast notification");

            SubscribeResponse res = new SubscribeResponse { Notification = notification };
            OnQueueSubscriptionResponse(res, true);
        }

        /// <summary>
        /// Forwards the completion time of the up-to-date check to CheckingForDefinitionUpdates.
        /// </summary>
        private void DefUpdateCheck_DefinitionUpToDateCheckComplete(DateTime dt) => CheckingForDefinitionUpdates(dt);

        private void OnNewInboxMessages(InboxResponse messages) => OnQueueSubscriptionResponse(new SubscribeResponse { NewInboxMessages = messages });

        private void OnRefreshInboxBadge(GetMessagesOverviewResponse refreshBadgeCount) => OnQueueSubscriptionResponse(new SubscribeResponse {RefreshInboxBadgeCount = refreshBadgeCount});

        private void OnDataBreachAddtionalScanAvailable(object s, EventArgs e) => NotificationManager.ShowDataBreachAlert();

        /// <summary>
        /// The round-up notification is always shown; monthly statistics are reset only when
        /// resetStatistics is true.
        /// </summary>
        private void OnReadyToSnoozeNextMonth(bool resetStatistics, InboxMessageType roundUpType)
        {
            NotificationManager.ShowMonthlyRoundUpReady(roundUpType);

            if (resetStatistics == false)
            {
                return;
            }
            try
            {
                // A null real-time or web protection state counts as disabled when the new month's
                // starting values are recorded.
                MonthlyData.ResetForNewMonth(Antivirus.Realtime.IsRealtimeEnabled ?? false, Antivirus.WebShield.IsNetProtectionEnabled ?? false, UserPreferences.HasAnyScheduledScanEnabled);
                // The save is started and not awaited.
                LiteDbManager.SaveAsync(MonthlyData);
            }
            catch (Exception ex)
            {
                Log.Exception(Module, ex);
            }
        }

        /// <summary>
        /// Each wake restarts a single pending timer: a still-active token source from an earlier
        /// wake is cancelled, so repeated wakes lead to one definition update rather than several.
        /// </summary>
        private async void OnWakeFromSleepInternal()
        {
            if (_powerResumeDefinitionUpdateCts?.IsCancellationRequested == false)
            {
                Log.Info(Module, "Cancelling previous definition update timeout - must have spammed wake from sleep message");
                try
                {
                    _powerResumeDefinitionUpdateCts.Cancel();
                }
                catch (Exception e)
                {
                    Log.Exception(Module, e);
                }
            }
            try
            {
                // A new token source is made for this wake and stored in the field, where the next
                // wake can cancel it.
                _powerResumeDefinitionUpdateCts = new CancellationTokenSource();
                _ = Task.Run(async () =>
                {
                    // The wait is 5 minutes when DelayStartupGui is set, else 1 minute; 5 gives
                    // 60,000 × 5 = 300,000 ms.
                    int waitMins = Loadable<InstallOptions>.Instance.DelayStartupGui ? 5 : 1;
                    Log.Info(Module, $"Spawning task to delay 1 minute before definition update after wake from sleep - delayStartupGui => {waitMins}");
                    var task = Task.Delay(60_000 * waitMins, _powerResumeDefinitionUpdateCts.Token);
                    await task;
                    if (task.IsCanceled)
                    {
                        Log.Info(Module, "Task.Delay wait was cancelled, we must have woken from sleep again inside the loop - exiting");
                        return;
                    }
                    Log.Info(Module, "Waiting complete - updating definitions");
                    // Definitions are updated before paused scans resume, so the resumed scans use
                    // the fresh definitions.
                    _antivirus.DoDefinitionUpdate(Antivirus.UpdateDefinitionsType.PowerResume);
                    Log.Info(Module, "Performed definition updates after wake from sleep - now resuming scans");
                    await _antivirus.OnDemandScanManager.ResumeAnyPausedScans();
                    Log.Info(Module, "Incrementing paused timeouts - please wait");
                });
            }
            catch (Exception exc)
            {
                Log.Exception(Module, exc, "Critical error setting up delay task trigger");
            }
        }

        /// <summary>
        /// Pausing runs on a thread-pool task, so this handler returns without waiting for the
        /// scans to pause.
        /// </summary>
        private void OnSleepInternal()
        {
            _ = Task.Run(async () =>
            {
                Log.Info(Module, "Going to sleep - pausing any scans");
                await _antivirus.OnDemandScanManager.PauseAnyScans();
            });
        }

        private void OnGameModeEnabled()
        {
            // The monitor is initialised before the user's additional and excluded game-mode paths
            // are added to it.
            GameMonitor.Initialise();

            UserPreferences.GetGameModeAdditionalPaths().ForEach(GameMonitor.AddAdditionalPath);
            UserPreferences.GetGameModeExcludedPaths().ForEach(GameMonitor.AddExcludedPath);
        }

        /// <summary>
        /// Tells the GUI the antivirus is broken, flags the component for reinitialisation, and
        /// resets the stored web shield safelist version to "0", which the log describes as
        /// clearing a detected licence issue.
        /// </summary>
        private void Antivirus_AntivirusBroken(object s, EventArgs e)
        {
            Log.Info(Module, $"Antivirus initialisation has broken - notifying Gui of AntivirusBroken and attempting to reinitialise Antivirus component");
            OnQueueSubscriptionResponse(new SubscribeResponse { AntivirusBroken = new Empty() });
            _antivirus.FlagInitialisationNeeded("Antivirus Service is broken");

            Log.Info(Module, $"Clearing any previously detected Webshield licence issue");
            UIState.WebshieldE3SafelistVersion = "0";
            // The save is started and not awaited.
            LiteDbManager.SaveAsync(UIState);
        }

        /// <summary>
        /// Fetches the scheduled API calls with forceFresh set to false.
        /// </summary>
        private Task[] FetchApiCalls()
        {
            return FetchApiCallForSchedule(forceFresh: false);
        }
    }

}
