/*
 * Serves the gRPC API that client apps call to read and change the security service's state. Most
 * unary calls copy request fields into the shared AppState (UserPreferences, UIState,
 * MonthlyData), persist the changed object with LiteDbManager and sometimes raise an AppState
 * notify event. Others forward to the DorveNia API client and map its result into the reply.
 * Subscribe is a long-lived stream: every response raised through
 * SSApp.AppState.QueueSubscriptionResponse is added to each connected client's queue, and
 * FilesBlocked responses that fail to send are kept in a static list and written to the next
 * client that subscribes. The streaming calls for definitions, app updates and allow list removal
 * use SafeReply to keep resending the latest known state while slow work runs.
 */
using System.Collections.Concurrent;
using AntivirusLibrary;
using AntivirusLibrary.Logging;
using AntivirusLibrary.Util;
using MibeRex;
using MibeRex.Common;
using SecurityService.Configuration;
using SecurityService.Configuration.IpcDtoHelpers;
using SecurityService.Configuration.LocalDisk;
using SecurityService.Util;
using DorveNia.Api;
using DorveNia.Api.Requests;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Ipc.Interceptors;
using Ipc.Protos.SSApp;
using metric_geezer;
using SecurityService.Update;
using Utilizr;
using Utilizr.Crypto;
using Utilizr.Extensions;
using Utilizr.Logging;
using Utilizr.Rest.Client;
using Utilizr.Async;
using Utilizr.Util;
using Utilizr.Win.Extensions;
using Utilizr.Win.Util;
using Log = Utilizr.Logging.Log;
namespace SecurityService.Services;

/// <summary>
/// Instance methods reach state through the injected provider, while the static members and a few
/// methods read SSApp.AppState directly. The static fields are shared by every instance, so
/// subscriber queues outlive any one call object.
/// </summary>
public class SSAppService : Ipc.Protos.SSApp.SSApp.SSAppBase
{
    private static readonly string _logCat;
    /// <summary>
    /// Keyed by the client UUID from SubscribeRequest, so a client that reconnects with the same
    /// UUID overwrites its old entry instead of adding a second queue.
    /// </summary>
    private static readonly ConcurrentDictionary<string, SubscriberResponseWrapper> _subscribedClients;
    /// <summary>
    /// Held only while a response is added to every subscriber queue, so two concurrent broadcasts
    /// cannot interleave and every client receives them in the same order.
    /// </summary>
    private static readonly object SUBSCRIBER_QUEUE_LOCK;
    private readonly IAppStateProvider _appStateProvider;
    /// <summary>
    /// Starts unsignalled. QueueSubscriptionResponse resets it before launching the client app and
    /// waits on it; Subscribe sets it as soon as a client has registered its queue.
    /// </summary>
    private static ManualResetEvent _mreClientStart;
    /// <summary>
    /// FilesBlocked responses that could not be written to a stream, replayed in order by the next
    /// Subscribe call and then cleared.
    /// </summary>
    private static List<SubscribeResponse> _orphanedResponses;
    public SSAppService(IAppStateProvider appStateProvider)
    {
        _appStateProvider = appStateProvider;
    }
    /// <summary>
    /// Runs once per process before the type is first used, so the event handler below is attached
    /// exactly once however many service instances the host creates.
    /// </summary>
    static SSAppService()
    {
        _logCat = "SSAppService/c";
        SUBSCRIBER_QUEUE_LOCK = new();
        _mreClientStart = new ManualResetEvent(false);
        _orphanedResponses = new List<SubscribeResponse>();
        Log.Info("");
        _subscribedClients = new ConcurrentDictionary<string, SubscriberResponseWrapper>();
        // Nothing in this class detaches this handler, so every response raised on the event after
        // start-up is fanned out to whichever clients are subscribed at that moment.
        SSApp.AppState.QueueSubscriptionResponse += QueueSubscriptionResponse;
    }

    /// <summary>
    /// Fans one response out to every subscriber queue. When launchGuiCheck is true and no client
    /// is connected, it first starts the client app and blocks the raising thread for up to ten
    /// seconds so the new client can subscribe and receive this response.
    /// </summary>
    private static void QueueSubscriptionResponse(SubscribeResponse response, bool launchGuiCheck = false)
    {
        //check the client is started and also quickly launch the client if we're requesting this message be shown
        if(launchGuiCheck && _subscribedClients.Count < 1)
        {
            // Defaults to showing the window; if reading the preference throws, the exception is
            // logged and the default stays.
            bool preferGui = true;
            try { preferGui = SSApp.AppState.UserPreferences.ShowUiOnStart == UIOnStartType.Show; }
            catch (Exception ex_) { Log.Exception(_logCat, ex_); }

            try
            {
                // Reset before launching so a Set left over from an earlier connection cannot
                // release the wait below before the new client has subscribed.
                _mreClientStart.Reset();
                // The launch task is discarded, so only exceptions thrown before it returns reach
                // the catch; hideApp is the inverse of the show-on-start preference.
                _ = AppLauncher.LaunchAntivirusAppAsync(forStartup: false, hideApp: !preferGui);
                Log.Info(nameof(QueueSubscriptionResponse));
            }
            catch (Exception ex_) { Log.Exception(_logCat, ex_); }
            finally
            {
                // In finally so the wait also happens when the launch throws. It returns as soon
                // as Subscribe sets the event, or after 10000 ms if no client connects.
                _mreClientStart.SafeWaitOne(10000);
                Log.Info(nameof(QueueSubscriptionResponse));
            }
        }

        lock (SUBSCRIBER_QUEUE_LOCK)
        {
            // With no subscribers the loop adds nothing, so the response is not kept anywhere;
            // only Subscribe itself stores FilesBlocked responses that fail to send.
            _subscribedClients.ForEach(subscriber =>
            {
                subscriber.Value.Add(response);
            });
        }
    }

    /// <summary>
    /// Long-lived server stream, one per client UUID. It loops until the stream breaks. A reconnect
    /// with the same UUID replaces the earlier queue entry, and each call takes from and removes
    /// only its own entry.
    /// </summary>
    public override async Task Subscribe(SubscribeRequest request, IServerStreamWriter<SubscribeResponse> responseStream, ServerCallContext context)
    {
        // A fresh queue object per call; the same object is later used to remove only this call's
        // entry.
        var subscriber = new SubscriberResponseWrapper(request.Uuid);
        // Registered before the event is set so that a broadcast released by that Set already
        // finds this queue.
        _subscribedClients[request.Uuid] = subscriber;
        // Releases a QueueSubscriptionResponse call that launched the app and is waiting for a
        // client.
        _mreClientStart.Set();
        Log.Info(_logCat, $"{request.Uuid} connected, orphaned count {_orphanedResponses.Count}");

        // Send any responses that were missed while no client was subscribed
        SubscribeResponse? orphanedResponse = null;

        try
        {
            // broadcast the intial connect to everyone to let them know theres a new
            // consumer
            QueueSubscriptionResponse(new SubscribeResponse { Connected = new Empty() });
            
            try
            {
                // Orphans are written straight to this stream before the loop, so they arrive
                // ahead of the Connected message that is waiting in this client's queue.
                if (_orphanedResponses.Any())
                {
                    foreach (var orphan in _orphanedResponses)
                    {
                        await responseStream.WriteAsync(orphan);
                    }
                    // Cleared only after every orphan was written; if a write throws, the catch
                    // logs it and the whole list stays, including entries already written here,
                    // for the next subscriber.
                    _orphanedResponses.Clear();
                }
            }
            catch (Exception ex_)
            {
                Log.Exception(_logCat, ex_);
            }

            // Leaves only by an exception rethrown from the InvalidOperationException branch; the
            // finally then removes this client's queue.
            while (true)
            {
                try
                {
                    // Blocks until a response is queued for this call.
                    orphanedResponse = subscriber.Take();

                    // Record UTC time just before sending (or as close as possible)
                    var sendTimeUtc = DateTime.UtcNow;

                    if (AppState.IsAdvancedLogging)
                    {
                        Log.Info(_logCat, $"response type {orphanedResponse.UpdateCase} for {request.Uuid}");
                    }

                    // The response is written before any state change, so the quarantine timestamp
                    // below is only recorded for notifications that reached the stream.
                    await responseStream.WriteAsync(orphanedResponse);

                    // After successful send of quarantine notification, update LastQuarantineNotificationUtc
                    if (orphanedResponse.UpdateCase == SubscribeResponse.UpdateOneofCase.FilesBlocked)
                    {
                        // Uses the time taken just before the write, converted to a Unix
                        // timestamp, not the time the write finished.
                        _appStateProvider.AppState.UIState.LastQuarantineNotificationUtc = sendTimeUtc.ToUnixTimestamp();
                        try
                        {
                            // The save task is discarded, so only an exception thrown before
                            // SaveAsync returns its task reaches this catch.
                            _ = LiteDbManager.SaveAsync(_appStateProvider.AppState.UIState);
                        }
                        catch (Exception ex_)
                        {
                            Log.Exception(_logCat, ex_);
                        }
                    }

                    // Reset so that if Take or the next write fails, the catch blocks do not queue
                    // an already-sent response again.
                    orphanedResponse = null; // Clear orphan after successful send
                }
                catch (InvalidOperationException ex_)
                {
                    // Treated as a broken stream: an unsent FilesBlocked response is kept for the
                    // next subscriber, then the exception leaves the loop and ends the call.
                    Log.Exception(_logCat, ex_, "Response stream is broken");
                    if (orphanedResponse?.UpdateCase == SubscribeResponse.UpdateOneofCase.FilesBlocked)
                        _orphanedResponses.Add(orphanedResponse);

                    throw;
                }
                catch (Exception ex_)
                {
                    // Any other failure is logged and the loop takes the next queued response; an
                    // unsent FilesBlocked response is still kept as an orphan.
                    Log.Exception(_logCat, ex_);
                    if (orphanedResponse?.UpdateCase == SubscribeResponse.UpdateOneofCase.FilesBlocked)
                        _orphanedResponses.Add(orphanedResponse);
                }
            }
        }
        catch (Exception ex_)
        {
            // Logs the stream failure again at call level and rethrows so gRPC ends the call with
            // an error.
            Log.Exception(_logCat, ex_);
            throw;
        }
        finally
        {
            Log.Info(_logCat, $"[{request.Uuid}] disconnected");
            // The KeyValuePair overload removes the entry only when the stored value is this
            // call's queue object, so a finished older call leaves a newer connection with the
            // same UUID registered.
            _subscribedClients.TryRemove(new KeyValuePair<string, SubscriberResponseWrapper>(request.Uuid, subscriber));
        }
    }
    /// <summary>
    /// Stores the client-reported timestamp as it is, saves UIState synchronously, then raises the
    /// UI state event so listeners see the saved value.
    /// </summary>
    public override Task<Empty> SetLastQuarantineNotificationTimestamp(
        LastQuarantineNotificationUtc request, 
        ServerCallContext context)
    {
        _appStateProvider.AppState.UIState.LastQuarantineNotificationUtc = request.LastShownTimestamp;
        LiteDbManager.Save(_appStateProvider.AppState.UIState);
        AppState.NotifyUIStateUpdated();
        return Task.FromResult(new Empty());
    }
    /// <summary>
    /// Same save-then-notify order as the notification timestamp setter, for the time the
    /// quarantine view was last opened.
    /// </summary>
    public override Task<Empty> SetLastQuarantineViewedTimestamp(
        SetLastQuarantineViewedTimestampRequest request,
        ServerCallContext context)
    {
        _appStateProvider.AppState.UIState.LastQuarantineViewedUtc = request.LastViewTimestampUtc;
        LiteDbManager.Save(_appStateProvider.AppState.UIState);
        AppState.NotifyUIStateUpdated();
        return Task.FromResult(new Empty());
    }
    /// <summary>
    /// Starts the notification manager's timer; the reply is sent without waiting for anything the
    /// timer does.
    /// </summary>
    public override async Task<Empty> SetNotificationTimer(Empty request, ServerCallContext context)
    { 
        _appStateProvider.AppState.NotificationManager.SetNotificationTimer();
        return await Task.FromResult(new Empty());
    }

    public override async Task<Empty> SetInboxTimer(Empty request, ServerCallContext context)
    {
        _appStateProvider.AppState.InboxManager.SetInboxTimer();
        return await Task.FromResult(new Empty());
    }

    /// <summary>
    /// Saves UserPreferences without raising a preferences event, unlike
    /// UpdateNotificationsSettings.
    /// </summary>
    public override async Task<Empty> UpdateGameModeSetting(
        UpdateGameModeSettingRequest request, 
        ServerCallContext context)
    { 
        _appStateProvider.AppState.UserPreferences.GameModeEnabled = request.GameModeEnabled;
        await LiteDbManager.SaveAsync(_appStateProvider.AppState.UserPreferences);
        return await Task.FromResult(new Empty());
    }

    /// <summary>
    /// Both vault values come from request.Preferences, so the call needs that message present.
    /// </summary>
    public override async Task<Empty> UpdatePasswordVaultSettings(
        UpdatePasswordVaultSettingsRequest request,
        ServerCallContext context)
    {
        _appStateProvider.AppState.UserPreferences.PasswordVaultUnsavedAction = request.Preferences.UnsavedAction;
        _appStateProvider.AppState.UserPreferences.PasswordVaultAutoLockTimeoutMs = request.Preferences.AutoLockTimeoutMs;
        await LiteDbManager.SaveAsync(_appStateProvider.AppState.UserPreferences);
        return await Task.FromResult(new Empty());
    }

    /// <summary>
    /// Every notification flag is copied before the single save, and listeners are notified only
    /// after the save finishes.
    /// </summary>
    public override async Task<Empty> UpdateNotificationsSettings(UpdateNotificationsSettingsRequest request, ServerCallContext context)
    {
        _appStateProvider.AppState.UserPreferences.SilentMode = request.SilentMode;

        _appStateProvider.AppState.UserPreferences.AvStartFinishNotificationEnabled = request.AvStartFinishScan;
        _appStateProvider.AppState.UserPreferences.VpnNotificationEnabled            = request.Vpn;
        _appStateProvider.AppState.UserPreferences.WifiNotificationEnabled           = request.Wifi;
        _appStateProvider.AppState.UserPreferences.OffersNotificationEnabled         = request.Offers;
        _appStateProvider.AppState.UserPreferences.ShowBadgeSecurityRoundup = request.ShowBadgeSecurityRoundup;
        _appStateProvider.AppState.UserPreferences.ShowPasswordVaultAutoLockNotification = request.PasswordVaultAutoLock;
        await LiteDbManager.SaveAsync(_appStateProvider.AppState.UserPreferences);
        AppState.NotifyPreferencesUpdated();
        return await Task.FromResult(new Empty());
    }

    /// <summary>
    /// Builds the full state snapshot a client needs on start-up, optionally after a forced refresh
    /// from the API.
    /// </summary>
    public override async Task<AppStateResponse> GetAppState(AppStateRequest request, ServerCallContext context)
    {
        Log.Info(_logCat, nameof(GetAppState));

        // Runs before anything else so the snapshot and any refresh are built for the user the
        // client reported.
        _appStateProvider.AppState.UpdateCurrentUserSid(request.UserSid);

        try
        {
            if (request.ForceApiRefresh)
            {
                Log.Info(_logCat, $"Forced api refresh, but client doesn't wait");
                // Task.WaitAll blocks this call until the scheduled fetch completes. Its failure
                // arrives as an AggregateException, is logged, and the snapshot is still built
                // from the current state.
                Task.WaitAll(_appStateProvider.AppState.FetchApiCallForSchedule(true));
            }
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex, "Failed to run forced api refresh");
        }

        try
        {
            // If any getter or ToGrpcDto conversion throws, the error is logged and rethrown to
            // the client instead of sending a partial snapshot.
            var response = new AppStateResponse
            {
                IsLoggedIn = _appStateProvider.AppState.IsLoggedIn,
                Language =
                    new CurrentLanguage
                    {
                        IetfLanguage = _appStateProvider.AppState.UserPreferences.IetfLanguage
                    },
                IsMibeRexInstalledAndRepairNotNeeded = QualeRaHelper.IsQualeraInstalledAndRepairNotNeeded,
                IsMibeRexInstalledAndRepairNeeded = QualeRaHelper.IsQualeraInstalledAndRepairNeeded,
                IsVpnInstalled = _appStateProvider.AppState.VpnServiceProvider.IsInstalled,
                Account = _appStateProvider.AppState.Account.ToGrpcDto(_appStateProvider.AppState.ApiCredentials, _appStateProvider.AppState.AddonStatus),
                UiState = _appStateProvider.AppState.UIState.ToGrpcDto(),
                UserPreferences = _appStateProvider.AppState.UserPreferences.ToGrpcDto(),
                AntivirusState = AvStateHelper.GetAntivirusFullState(_appStateProvider.AppState),
                AntivirusScheduledScan = _appStateProvider.AppState.ScanScheduler.FullSystemScanTargets
            };

            return await Task.FromResult(response);
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex, $"Failed to collect app state request data");
            throw;
        }
    }

    /// <summary>
    /// Converts the current preferences on each call; no cached copy is kept here.
    /// </summary>
    public override Task<PreferencesResponse> GetPreferences(PreferencesRequest request, ServerCallContext context)
    {
        return Task.FromResult(new PreferencesResponse { UserPreferences = _appStateProvider.AppState.UserPreferences.ToGrpcDto() });
    }

    public override Task<UiStateResponse> GetUiState(UiStateRequest request, ServerCallContext context)
    {
        return Task.FromResult(new UiStateResponse { UiState = _appStateProvider.AppState.UIState.ToGrpcDto() });
    }
    /// <summary>
    /// Two API calls in order: a purchase token for the plan code, then the purchase with that
    /// token and the agreed terms. Any failure is logged and rethrown to the client.
    /// </summary>
    public override async Task<AddonPurchaseResponse> PurchaseAddon(AddonPurchaseRequest request, ServerCallContext context)
    {
        var response = new AddonPurchaseResponse();
        
        try
        {
            // Step 1: Get the request-specific purchase token
            var tokenRequest = new AddonPurchaseTokenRequest(request.PlanCode);
            var tokenResult = await _appStateProvider.AppState.APIClient.ExecuteAsync(tokenRequest);
            
            // Both the API's Result flag and a non-empty token are required; otherwise the
            // purchase request is never sent.
            if (!tokenResult.Result.Result || string.IsNullOrEmpty(tokenResult.Result.RequestPurchaseToken))
            {
                throw new InvalidOperationException("Failed to obtain purchase token for add-on");
            }
            
            // Step 2: Purchase the add-on using the token
            var purchaseRequest = new PurchaseAddonRequest(
                planCode: request.PlanCode,
                token: tokenResult.Result.RequestPurchaseToken,
                agreedTerms: request.AgreedTerms.ToApiTerms()
            );
            
            // The purchase reply is copied field by field even when its Result is false, so the
            // client reads success from response.Result.
            var purchaseResult = await _appStateProvider.AppState.APIClient.ExecuteAsync(purchaseRequest);
            
            response.Result = purchaseResult.Result.Result;
            response.OrderId = purchaseResult.Result.OrderId;
            response.Price = purchaseResult.Result.Price;
            response.Vat = purchaseResult.Result.Vat;
            response.TotalPrice = purchaseResult.Result.TotalPrice;
            response.Descriptor_ = purchaseResult.Result.Descriptor;
            response.SupportLink = purchaseResult.Result.SupportLink;
            response.SupportMailLink = purchaseResult.Result.SupportMailLink;
            response.LiveChatLink = purchaseResult.Result.LiveChatLink;

            // Recorded per plan code, overwriting any earlier order time for the same plan, and
            // saved only after both API calls returned.
            _appStateProvider.AppState.UIState.AddonOrderPlacedTimestampsUtc[request.PlanCode] = DateTime.UtcNow.ToUnixTimestamp();
            LiteDbManager.Save(_appStateProvider.AppState.UIState);
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex);
            throw;
        }

        return response;
    }

    public override async Task<MigratePasswordVaultUserAccountResponse> MigratePasswordVaultUserAccount(Empty request, ServerCallContext context)
    {
        var response = new MigratePasswordVaultUserAccountResponse();
        try
        {
            var apiRequest = new ProvisionElsaToForVaultUsersRequest();
            var result = await _appStateProvider.AppState.APIClient.ExecuteAsync(apiRequest);
            
            // A null Result is reported as Success false rather than an error.
            response.Success = result.Result?.Success ?? false;
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex);
            throw;
        }
        
        return response;
    }

    public override async Task<LicenceStatusResponse> LicenceStatus(Empty request, ServerCallContext context)
    {
        var response = new LicenceStatusResponse();
        try
        {
            var apiRequest = new DeviceLicenceConsumeRequest();
            var res = await _appStateProvider.AppState.APIClient.ExecuteAsync(apiRequest);
            
            // True when the consume request reports a status or the user is already licensed; when
            // Status is true, the user data is not read.
            response.HasDeviceClaimedLicence = res.Result.Status || res.Data.User.IsLicenced;
            return response;
        }
        catch(Exception ex)
        {
            Log.Exception(_logCat, ex);
            // The client receives a plain exception carrying only the message; the original type
            // and stack are kept only in the log.
            throw new Exception(ex.Message);
        }
    }

    public override async Task<RevertEvaluationTrialToFreeAccountResponse> RevertEvaluationTrialToFreeAccount(Empty request, ServerCallContext context)
    {
        var response = new RevertEvaluationTrialToFreeAccountResponse();
        try
        {
            var apiRequest = new UserTrialRevertRequest();
            var apiRes = await _appStateProvider.AppState.APIClient.ExecuteAsync(apiRequest);
            response.Result = apiRes.Result.Result;
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex);
            // Unlike LicenceStatus, failures are rethrown through CreateRpcException.
            throw ex.CreateRpcException();
        }
        
        return response;
    }

    public override async Task<CheckEmailLicenseResponse> CheckLicenseEmail(CheckEmailLicenseRequest request, ServerCallContext context)
    {
        var response = new CheckEmailLicenseResponse();
        try
        {
            // The email from the request is passed unchanged; IsSuccess mirrors the API's Success
            // flag.
            var apiRequest = new LicenseEmailRequest(request.Email);
            var apiRes = await _appStateProvider.AppState.APIClient.ExecuteAsync(apiRequest);
            response.IsSuccess = apiRes.Result.Success;
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex);
            throw ex.CreateRpcException();
        }
        
        return response;
    }

    public override async Task<Empty> RefreshUserAccount(Empty request, ServerCallContext context)
    {
        // The user reply is discarded; the call returns once the request has completed, and an API
        // exception reaches the client.
        await _appStateProvider.AppState.APIClient.ExecuteAsync(new UserRequest(skipCache: false));
        return await Task.FromResult(new Empty());
    }

    public override Task<Empty> ResumeAccountPolling(Empty request, ServerCallContext context)
    {
        // Resume and suspend only forward to AppState; neither call persists anything here.
        _appStateProvider.AppState.ResumeAccountPolling();
        return Task.FromResult(new Empty());
    }

    public override Task<Empty> SuspendAccountPolling(Empty request, ServerCallContext context)
    {
        _appStateProvider.AppState.SuspendAccountPolling();
        return Task.FromResult(new Empty());
    }
    
    /// <summary>
    /// Errors come back as Success false with the exception message instead of a gRPC error, so the
    /// client shows the message itself.
    /// </summary>
    public override async Task<LoginSignupResponse> Login(LoginRequest request, ServerCallContext context)
    {
        try
        {
            // The password arrives encrypted and is decrypted with the phrase from
            // LoginRequest.Phrase before being passed on.
            string unsecurePassword = StringEncrypter
                .DecryptString(request.EncyptedPassword, LoginRequest.Phrase().ToUnsecureString());
            await _appStateProvider.AppState.Login(request.Email, unsecurePassword, queueEventToGui: true);
        }
        catch (Exception ex)
        {
            Log.Exception(ex);
            return await Task.FromResult(new LoginSignupResponse
            {
                Success = false,
                Error = ex.Message
            });
        }

        // Success is read from IsLoggedIn after Login returns, so a login that completes without
        // throwing can still report false.
        return await Task.FromResult(CreateSuccessfulLoginSignupResponse());
    }

    public override async Task<LogoutResponse> Logout(LogoutRequest request, ServerCallContext context)
    {
        // Echoes IsUserInitiated back so the client can tell a manual logout from one started by
        // other code.
        await _appStateProvider.AppState.LogOut(userAction: request.IsUserInitiated);

        return await Task.FromResult(new LogoutResponse
        {
            WasUserInitiated = request.IsUserInitiated
        });
    }

    public override async Task<LoginSignupResponse> Signup(SignupRequest request, ServerCallContext context)
    {
        try
        {
            string unsecurePassword = StringEncrypter
                .DecryptString(request.EncyptedPassword, LoginRequest.Phrase().ToUnsecureString());

            // The trial flag and trial length come from InstallOptions rather than from the client
            // request.
            await _appStateProvider.AppState.CreateAccount(
                name: request.Name,
                email: request.Email,
                pwd: unsecurePassword,
                requestTrial: InstallOptions.Instance.ShouldRequestTrial(),
                requestTrialLength: InstallOptions.Instance.RequestTrialLength,
                queueEventToGui: true);
        }
        catch (Exception ex)
        {
            Log.Exception(ex);
            return await Task.FromResult(new LoginSignupResponse
            {
                Success = false,
                Error = ex.Message
            });
        }
        
        return await Task.FromResult(CreateSuccessfulLoginSignupResponse());
    }
    
    /// <summary>
    /// Shared by Login and Signup; the account DTO is built from the current account, credentials
    /// and add-on status.
    /// </summary>
    private LoginSignupResponse CreateSuccessfulLoginSignupResponse()
    {
        return new LoginSignupResponse
        {
            Success = _appStateProvider.AppState.IsLoggedIn,
            Account = _appStateProvider.AppState
                .Account.ToGrpcDto(_appStateProvider.AppState.ApiCredentials, _appStateProvider.AppState.AddonStatus)
        };
    }

    // We don't need error handling on each API, they'll go to the SafeReply error handling and get passed
    public override async Task CheckForNewDefinitions(Empty request, IServerStreamWriter<CheckForNewDefinitionsResponse> responseStream, ServerCallContext context)
    {
        // Starts as Updating so the first ping, sent before any progress, reports that the update
        // is under way.
        var cachedProgressUpdate = new CheckForNewDefinitionsResponse { DefinitionState = VirusDefinitionState.Updating };
        using (var safeReply = new SafeReply())
        {
            // Thread starts and reads the cached object above; thread stops after client disconnects
            safeReply.CreatePingResponse(context, responseStream, () => cachedProgressUpdate, periodMs: 10*1000);

            // Thread updates definitions
            // Any progress update goes through this anon method HandleSafeResponse() which triggers
            // the gui progress bit observing it.
            async Task HandleSafeResponse(CheckForNewDefinitionsResponse result)
            {
                // Updated before the write so pings sent while this write is pending already carry
                // the newer state.
                cachedProgressUpdate = result;
                await safeReply.WriteResponse(context, () => responseStream.WriteAsync(result));
            }

            // Called without await; the method blocks here until the definition update returns,
            // with progress arriving through the callback.
            CheckForNewDefinitionsResponse? response = _appStateProvider.AppState.Antivirus.DoDefinitionUpdate(AntivirusLibrary.Antivirus.UpdateDefinitionsType.Manual, updateProgress =>
            {
                cachedProgressUpdate = new CheckForNewDefinitionsResponse { DefinitionState = VirusDefinitionState.Received, TotalSteps = updateProgress.TotalSteps, CurrentStep = updateProgress.CurrentStep };
                // The progress callback is synchronous, so it waits for its write: no write
                // overlaps the next, and none is left in flight when the update ends.
                HandleSafeResponse(cachedProgressUpdate).GetAwaiter().GetResult();
            });

            // A null result is reported to the client as Errored, so the stream always ends with a
            // final state.
            if (response != null)
                await HandleSafeResponse(response);
            else
                await HandleSafeResponse(new CheckForNewDefinitionsResponse { DefinitionState = VirusDefinitionState.Errored });
        }
    }

    public override async Task<Empty> SetPasswordVaultExported(PasswordVaultExportedStateRequest state, 
        ServerCallContext context)
    {
        try
        {
            // Listeners are notified before the save, so they can see the flag even if the save
            // then throws and is only logged.
            _appStateProvider.AppState.UIState.PasswordVaultExported = state.IsSaved;
            AppState.NotifyUIStateUpdated();
            LiteDbManager.Save(_appStateProvider.AppState.UIState);
        }
        catch (Exception ex)
        {
            Log.Exception(ex);
        }
        
        return await Task.FromResult(new Empty());
    }

    public override async Task<Empty> SetRateWindowShown(RateWindowShownRequest state, ServerCallContext context)
    {
        try
        {
            // Count and shown time both come from the client and overwrite the stored values.
            _appStateProvider.AppState.UIState.RateUsShowCount = state.RateUsShowCount;
            _appStateProvider.AppState.UIState.RateUsShownUtc = state.RateUsShownUtc;
            LiteDbManager.Save(_appStateProvider.AppState.UIState);
        }
        catch (Exception ex)
        {
            Log.Exception(ex);
        }
        return await Task.FromResult(new Empty());
    }

    public override async Task<Empty> SetReviewSubmitted(SetReviewSubmittedRequest state,
        ServerCallContext context)
    {
        try
        {
            // Despite the request field being named IsSaved, it sets ReviewSubmitted.
            _appStateProvider.AppState.UIState.ReviewSubmitted = state.IsSaved;
            LiteDbManager.Save(_appStateProvider.AppState.UIState);
        }
        catch (Exception ex)
        {
            Log.Exception(ex);
        }

        return await Task.FromResult(new Empty());
    }

    public override async Task<Empty> SetBreachTimeStamp(SetBreachTimeStampRequest state, ServerCallContext context)
    {
        try
        {
            // Keyed by the breach email, so a later scan of the same address overwrites its
            // timestamp.
            _appStateProvider.AppState.UIState.DataBreachScans[state.BreachEmail] = state.BreachTimeStamp;
            LiteDbManager.Save(_appStateProvider.AppState.UIState);
        }
        catch (Exception ex)
        {
            Log.Exception(ex);
        }

        return await Task.FromResult(new Empty());
    }

    /// <summary>
    /// Language and theme changes are delegated entirely to AppState; failures reach the client.
    /// </summary>
    public override async Task<Empty> SetUserLanguage(SetUserLanguageRequest request, ServerCallContext context)
    {
        await _appStateProvider.AppState.SetLanguage(request.IetfLanguage);
        return await Task.FromResult(new Empty());
    }

    public override async Task<Empty> SetUserUiTheme(SetUserUiThemeRequest request, ServerCallContext context)
    {
        await _appStateProvider.AppState.UpdateTheme(request.Theme);

        return await Task.FromResult(new Empty());
    }

    public override async Task<Empty> SetUserVpnPreferences(SetUserVpnPreferencesRequest request, ServerCallContext context)
    {
        // The protocol enum is converted with ToUtilizrVpnConnectionType; the other VPN fields are
        // copied as they are.
        _appStateProvider.AppState.UserPreferences.VpnConnectionType = request.Preferences.VpnConnectionProtocol.ToUtilizrVpnConnectionType();
        _appStateProvider.AppState.UserPreferences.VpnProtocolHydra = request.Preferences.HydraProtocol;
        _appStateProvider.AppState.UserPreferences.VpnProtocolOpenVpn = request.Preferences.OpenVpnProtocol;
        _appStateProvider.AppState.UserPreferences.EnableVpnAutoConnectOnUnsecuredWifi = request.Preferences.EnableVpnAutoConnectOnUnsecuredWifi;
        await LiteDbManager.SaveAsync(_appStateProvider.AppState.UserPreferences);

        return await Task.FromResult(new Empty());
    }

    /// <summary>
    /// Pushes the new settings to the antivirus engine first, then mirrors them into
    /// UserPreferences and saves; any exception gives Success false.
    /// </summary>
    public override async Task<SaveAdvancedSettingsRespone> SaveAdvancedSettings(SaveAdvancedSettingsRequest request, ServerCallContext context)
    {
        var response = new SaveAdvancedSettingsRespone();
        try
        {
            Log.Info(_logCat, nameof(SaveAdvancedSettings));
            // If the engine rejects the settings, nothing in UserPreferences has changed yet and
            // the reply is Success false.
            _appStateProvider.AppState.Antivirus.UpdatePreferences(request.Preferences);
            Log.Info(_logCat, "UpdateUserPreferences");

            var userPrefs = _appStateProvider.AppState.UserPreferences;
            userPrefs.EnableRealTimeAtSystemStart          = request.Preferences.EnableRealTimeAtSystemStart;
            userPrefs.EnableWebShieldAtSystemStart         = request.Preferences.EnableWebShieldAtSystemStart;
            userPrefs.EnableCloudScanningRealtime          = request.Preferences.EnableCloudScanningRealtime;
            userPrefs.EnableCloudScanningWebShield         = request.Preferences.EnableCloudScanningWebShield;
            userPrefs.EnableCloudScanningOnDemand          = request.Preferences.EnableCloudScanningOnDemand;
            userPrefs.FastOnDemandScans                    = request.Preferences.FastOnDemandScans;
            userPrefs.ScanExternalDrives                   = request.Preferences.ScanExternalDrives;
            userPrefs.AdvancedLogging                      = request.Preferences.AdvancedLogging;
            // Applied to the running service straight away, not only after the save.
            _appStateProvider.AppState.UpdateAdvancedLogging(request.Preferences.AdvancedLogging);
            userPrefs.VirusVaultFailoverPath               = request.Preferences.VirusVaultFailoverPath;
            userPrefs.ReleaseChannel                       = request.Preferences.ReleaseChannel;
            userPrefs.FileTypesToScan                      = request.Preferences.AvFileTypesToScan;
            userPrefs.VirusDetectedAction                  = request.Preferences.VirusDetectedAction;
            userPrefs.VirusDefinitionsPeriod               = request.Preferences.VirusDefinitionsUpdatePeriod;
            userPrefs.ScanArchivesOnDemand                 = request.Preferences.ScanArchivesOnDemand;
            userPrefs.ScanArchivesOnAccess                 = request.Preferences.ScanArchivesOnAccess;
            userPrefs.ShowUiOnStart                        = request.Preferences.ShowUiOnStart;

            // If an exception occurs partway through the copies, fields already set stay changed
            // in memory but are not saved here.
            await LiteDbManager.SaveAsync(userPrefs);
            response.Success = true;
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex);
            response.Success = false;
        }

        return await Task.FromResult(response);
    }

    /// <summary>
    /// Three clean-up scanner flags are copied, saved, then announced through the preferences
    /// event.
    /// </summary>
    public override async Task<Empty> SaveCleanUpScanSettings(SaveCleanUpScanSettingsRequest request, ServerCallContext context)
    {
        Log.Info(_logCat, nameof(SaveCleanUpScanSettings));
        _appStateProvider.AppState.UserPreferences.CleanUpScanIncludesJunk = request.Preferences.IncludeJunkScanner;
        _appStateProvider.AppState.UserPreferences.CleanUpScanIncludesStartup = request.Preferences.IncludeStartupScanner;
        _appStateProvider.AppState.UserPreferences.CleanUpScanIncludesWebBrowser = request.Preferences.IncludeWebBrowserScanner;
        await LiteDbManager.SaveAsync(_appStateProvider.AppState.UserPreferences);
        AppState.NotifyPreferencesUpdated();
        return await Task.FromResult(new Empty());
    }

    public override async Task GenerateLogFiles(GenerateLogFilesRequest request, IServerStreamWriter<GenerateLogFilesResponse> responseStream, ServerCallContext context)
    {
        // Write errors are logged and swallowed, so a client that has gone never stops log
        // generation.
        async Task SendResult(LogGenerationState state)
        {
            try
            {
                await responseStream.WriteAsync(new GenerateLogFilesResponse { Status = state });
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex);
            }
        }

        // Each intermediate state is reported as InProgress. Only the final message says whether
        // generation succeeded (Complete) or failed (Failure). Write failures are logged and never end the
        // call.
        var success = TroubleshootingData.Generate(true, request, state => SendResult(LogGenerationState.InProgress).GetAwaiter().GetResult());
        // Sent after Generate returns, so Complete or Failure is always the last message on the
        // stream.
        await SendResult(success ? LogGenerationState.Complete : LogGenerationState.Failure);
    }

    /// <summary>
    /// No try block: an API exception or a null Result reaches the client as an error.
    /// </summary>
    public override async Task<ConvertFreeAccountToEvaluationResponse> ConvertFreeAccountToEvaluation(Empty request, ServerCallContext context)
    {
        var response = new ConvertFreeAccountToEvaluationResponse();
        var apiRequest = new UserTrialRequest();
        var apiResponse = await _appStateProvider.AppState.APIClient.ExecuteAsync(apiRequest);
        response.Message = apiResponse.Result.Message;
        response.Result = apiResponse.Result.Result;

        return await Task.FromResult(response);
    }

    public override async Task<VerifyLinkEmailResponse> SendVerifyLinkEmail(VerifyLinkEmailRequest request, ServerCallContext context)
    {
        // Both flags from the request are passed through; the reply only reports the boolean
        // SendMergeAccounts returns.
        bool isSuccess = await _appStateProvider.AppState.SendMergeAccounts(request.SendToPrimaryEmail, request.ResendVerification);
        return await Task.FromResult(new VerifyLinkEmailResponse { Success = isSuccess });
    }

    public override async Task<Empty> TriggerVerifyLinkEmailNotification(Empty request, ServerCallContext context)
    {
        // Runs the email merge nag at once with the two flags shown; nothing is awaited.
        _appStateProvider.AppState.NotificationManager.RunScheduledEmailMergeAccountsNag(false, true);
        return await Task.FromResult(new Empty());
    }

    /// <summary>
    /// Adds each item not already present, records a metric for new non-internal items, then
    /// applies exclusions for every requested item and reports each as successful.
    /// </summary>
    public override async Task<AddAllowListItemResponse> AddAllowListItem(AddAllowListItemRequest request, ServerCallContext context)
    {
        //mark allow item
        foreach (var allowed in request.AllowListItems)
        {
            // An item counts as present only when Name, Type and Internal all match. Example: two
            // identical items in one request add only the first, because the second finds it.
            bool alreadyAllowed = _appStateProvider.AppState.UserPreferences.AllowedItems
                .Any(x => x.Name == allowed.Name && x.Type == allowed.Type &&
                    x.Internal == allowed.Internal);
            if(!alreadyAllowed)
            {
                var newItem = new AllowedItem()
                {
                    Name = allowed.Name,
                    Type = allowed.Type,
                    Internal = allowed.Internal
                };
                _appStateProvider.AppState.UserPreferences.AllowedItems.Add(newItem);

                // Internal items are stored but produce no setting change metric.
                if(!allowed.Internal) 
                {
                    string changeType = allowed.Type.ToLowerSnakeCase();
                    string changeSettingType = $"allow_list_item_{changeType}";
                    MetricGeezer.Send(p => p.OnSettingChange(
                        type: changeType, action: "add", setting_name: "allow_list_item", new_value: changeSettingType));
                }
            }
        }
        // Saved once after the loop, so a failure before this point leaves new items in memory
        // only.
        await LiteDbManager.SaveAsync(_appStateProvider.AppState.UserPreferences);
        Log.Info(_logCat, $"Added items: {request.AllowListItems.Count}");

        //apply on upcoming scans
        _appStateProvider.AppState.Antivirus.UpdateExclusions(
            request.AllowListItems.ToList(), null);

        // Raised after the exclusions are applied, so listeners read the updated allow list.
        AppState.NotifyAllowListUpdated();
        var response = new AddAllowListItemResponse();
        
        //done!
        foreach(var allow in request.AllowListItems)
        {
            var allowResult = new AllowListItemResult()
            {
                Item = allow,
                Success = true
            };
            // Every requested item is reported with Success true, including ones that were already
            // allowed.
            response.AllowListItemResults.Add(allowResult);
        }

        return await Task.FromResult(response);
    }
    
    /// <summary>
    /// Removes allow list items in two phases behind a ping stream: flag and save, apply the
    /// exclusion changes, then delete and save again.
    /// </summary>
    public override async Task RemoveAllowListItem(RemoveAllowListItemRequest request, IServerStreamWriter<RemoveAllowListItemResponse> responseStream, ServerCallContext context)
    {
        // The same object is pinged and later completed in place, so a ping after completion also
        // carries Completed true.
        var cachedUpdate = new RemoveAllowListItemResponse { Completed = false };
        using (var safeReply = SafeReply.CreateWithPingResponse(context, responseStream, () => cachedUpdate))
        {
            //mark allow item as removed
            var allowedItems = new List<AllowedItem>();
            foreach(var toRemove in request.AllowListItems)
            {
                var existingAllowedItem = _appStateProvider.AppState.UserPreferences.AllowedItems
                    .FirstOrDefault(a => a.Name == toRemove.Name && a.Type == toRemove.Type && 
                        a.Internal == toRemove.Internal);
                if(existingAllowedItem != null)
                {
                    // Flagged and saved before the engine is updated, so the stored list marks the
                    // pending removal before anything is deleted.
                    existingAllowedItem.RequiresDeletion = true;
                    allowedItems.Add(existingAllowedItem);

                    string removedType = existingAllowedItem.Type.ToLowerSnakeCase();
                    string removedSettingType = $"allow_list_item_{removedType}";
                    MetricGeezer.Send(p => p.OnSettingChange(
                        type: removedType, action: "delete", setting_name: "allow_list_item", new_value: removedSettingType));
                }
            }

            // First save persists the RequiresDeletion flags; the second save below persists the
            // actual removals.
            await LiteDbManager.SaveAsync(_appStateProvider.AppState.UserPreferences);
            Log.Info(_logCat, $"Marked for removal: {request.AllowListItems.Count}");

            //apply on upcoming scans
            _appStateProvider.AppState.Antivirus.UpdateExclusions(null, request.AllowListItems.ToList()!);

            //actually remove marked exclusions
            foreach(var allowedDelete in allowedItems)
                _appStateProvider.AppState.UserPreferences.AllowedItems.Remove(allowedDelete);
            // Request items with no stored match were still passed to UpdateExclusions and are
            // still reported as successful below.
            await LiteDbManager.SaveAsync(_appStateProvider.AppState.UserPreferences);

            //done!
            var toRemove2 = new RemoveAllowListItemResponse();
            foreach(var allow in request.AllowListItems)
            {
                var allowResult = new AllowListItemResult()
                {
                    Item = allow,
                    Success = true
                };
                toRemove2.AllowListItemResults.Add(allowResult);
            }

            // Results are copied into the pinged object so the final message and any later ping
            // agree.
            cachedUpdate.AllowListItemResults.Add(toRemove2.AllowListItemResults);
            cachedUpdate.Completed = true;
            // The final write carries Completed true and one result for each requested item.
            await safeReply.WriteResponse(context, () => responseStream.WriteAsync(cachedUpdate));
        }
    }

    /// <summary>
    /// Replaces all schedules with the three from the request, in the order antivirus, full system,
    /// optimisation, then runs follow-up work.
    /// </summary>
    public override async Task<Empty> SetScanSchedules(SetScanSchedulesRequest request, ServerCallContext context)
    {
        var oldFullSystemScan = _appStateProvider.AppState.UserPreferences.ScanScheduleSettings.FirstOrDefault(p => p.ScanType == ScheduleScanType.FullSystemScan);
        var newFullSystemScan = ToScanScheduleSetting(request.FsScanSchedule);
        // HasMatchingTarget returning true means unchanged. Example: no stored full system scan
        // gives null, null != true, so it counts as changed.
        bool fullSystemScanChanged = oldFullSystemScan?.HasMatchingTarget(newFullSystemScan) != true;
        _appStateProvider.AppState.UserPreferences.EnableScheduledScans = request.RunScheduledScans;
        // Cleared and rebuilt rather than merged, so any schedule type not sent in the request is
        // dropped.
        _appStateProvider.AppState.UserPreferences.ScanScheduleSettings.Clear();
        _appStateProvider.AppState.UserPreferences.ScanScheduleSettings.Add(ToScanScheduleSetting(request.AvScanSchedule));
        _appStateProvider.AppState.UserPreferences.ScanScheduleSettings.Add(newFullSystemScan);
        _appStateProvider.AppState.UserPreferences.ScanScheduleSettings.Add(ToScanScheduleSetting(request.OptScanSchedule));
        _appStateProvider.AppState.UserPreferences.PerformMissedScans = request.RunMissedScans;
        await LiteDbManager.SaveAsync(_appStateProvider.AppState.UserPreferences);
        AppState.NotifyPreferencesUpdated();
        // Only raised when the full system scan targets differ, to avoid needless target
        // refreshes.
        if(fullSystemScanChanged)
            _appStateProvider.AppState.NotifyScheduledScanTargetsChanged(newFullSystemScan.ScanType);

        // Reads the updated preferences, so the monthly data records the state after this change.
        _appStateProvider.AppState.MonthlyData.UpdateScheduledScanEnabledState(_appStateProvider.AppState.UserPreferences.HasAnyScheduledScanEnabled);

        // Fire-and-forget: the call returns at once and the schedule check runs about 60000 ms
        // later.
        _ = Task.Run(async () => { await Task.Delay(60000); _appStateProvider.AppState.ScanScheduler.CheckSchedule(); }); //wait for the db lock so it doesn't need atomic functions everywhere

        return await Task.FromResult(new Empty());
    }
    
    /// <summary>
    /// Streams update progress until the update manager stops checking; a check already running is
    /// followed rather than started again.
    /// </summary>
    public override async Task CheckForAppUpdate(CheckForAppUpdateRequest request, IServerStreamWriter<CheckForAppUpdateResponse> responseStream, ServerCallContext context)
    {
        Log.Info(_logCat, "CheckForAppUpdate called");

        using (var safeReply = new SafeReply())
        {
            // async void: it returns at its first await, so callers do not wait for the write to
            // finish.
            async void WriteUpdateStatus(CheckForAppUpdateResponse currentResponse)
            {
                await safeReply.WriteResponse(context, () => responseStream.WriteAsync(currentResponse));
            }

            void OnUpdateStatusChanged(bool isUserAction, double progress, UpdateProgressStatus status)
            {
                // Ignores the event arguments and sends LastUpdateStatus, so the client sees the
                // same object the pings use.
                WriteUpdateStatus(_appStateProvider.AppState.LastUpdateStatus);
            }

            void CheckForUpdateExceptionFallback()
            {
                WriteUpdateStatus(new CheckForAppUpdateResponse
                {
                    State = UpdateProgressStatus.UpdateError,
                    IsUserTriggered = request.UserTriggered,
                    Progress = 1d
                });
            }
            
            // Attached before the check starts so no status change raised early in the check is
            // missed.
            _appStateProvider.AppState.UpdateManager.UpdateStatusChanged += OnUpdateStatusChanged;

            /*
             * Sometimes the checker still flows if another one is running. This blocks it from ever
             * being called twice.
             */
            if (!_appStateProvider.AppState.UpdateManager.AlreadyChecking)
            {
                try
                {
                    // The task is discarded, so this catch only sees exceptions thrown before
                    // CheckForUpdatesAsync returns; same versions are not accepted for repair.
                    _ = _appStateProvider.AppState.UpdateManager.CheckForUpdatesAsync(
                        _appStateProvider.AppState.UserPreferences.ReleaseChannel,
                        request.UserTriggered,
                        allowSameVersionForRepair: false
                    );
                }
                catch (Exception ex)
                {
                    Log.Exception(_logCat, ex);
                    CheckForUpdateExceptionFallback();
                }
            }

            try
            {
                // Pings repeat LastUpdateStatus while the loop below waits.
                safeReply.CreatePingResponse(context, responseStream, () => _appStateProvider.AppState.LastUpdateStatus);

                await Task.Run(() =>
                {
                    // do-while: the call always waits at least 1000 ms, even when no check is
                    // running, then polls once a second.
                    do { Sleeper.Sleep(1000); } 
                    while (_appStateProvider.AppState.UpdateManager.AlreadyChecking);
                });
            }
            catch (Exception ex)
            {
                CheckForUpdateExceptionFallback();
                Log.Exception(_logCat, ex, "CheckForAppUpdate.SafeReply.CreatePingResponse threw when it shouldn't");
            }
            finally
            {
                // Detached first so no event write can follow the final status write below.
                _appStateProvider.AppState.UpdateManager.UpdateStatusChanged -= OnUpdateStatusChanged;
                // A closing status is sent whether the wait ended normally or by exception.
                WriteUpdateStatus(_appStateProvider.AppState.LastUpdateStatus);
            }
        }
    }

    public override async Task WaitForEppInitialisation(Empty request, IServerStreamWriter<WaitForEppInitialisationResponse> responseStream, ServerCallContext context)
    {
        Log.Info(_logCat, $"WaitForEppInitialisation called. Deadline: {context.Deadline}");

        // Without a deadline set on the call, context.Deadline is DateTime.MaxValue and this loops
        // until initialisation finishes or the call is cancelled. Each pass waits up to 1 second,
        // so there is roughly one message per second.
        while (DateTime.UtcNow < context.Deadline && !context.CancellationToken.IsCancellationRequested)
        {
            try
            {
                // Waits up to 1000 ms for the signal; IsReady false is still sent on each pass so
                // the client knows the call is alive.
                bool eppInitialised = ServiceMutex.AvInitializeDone.SafeWaitOne(1000);
                await responseStream.WriteAsync(new WaitForEppInitialisationResponse
                {
                    IsReady = eppInitialised
                });
                if (eppInitialised)
                {
                    Log.Info(_logCat, $"EPP initialisation is done");
                    break;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the loop keeps going until the deadline, readiness or
                // cancellation. A client that has gone cancels the call, so a broken stream ends it.
                Log.Exception(_logCat, ex);
            }
        }
    }

    public override async Task<Empty> SetScheduledScanDoneTimestamp(SetScheduledScanDoneRequest request, ServerCallContext context)
    {
        // AppState records the time per scan type; this call adds no saving or notifying of its
        // own.
        _appStateProvider.AppState.UpdateLastScheduledScanTimestamp(request.ScanType, request.ScanCompleteUtc);
        return await Task.FromResult(new Empty());
    }

    /// <summary>
    /// The save is not awaited, so WasSuccessful is true even if the save later fails.
    /// </summary>
    public override async Task<ShowOnceNotificationDoneResponse> SetShowOnceNotificationDone(ShowOnceNotificationDoneRequest request, ServerCallContext context)
    {
        _appStateProvider.AppState.UIState.SetShownOnceNotifications(request.NotificationToPrevent);
        _ = LiteDbManager.SaveAsync(_appStateProvider.AppState.UIState);

        return await Task.FromResult(new ShowOnceNotificationDoneResponse
        {
            WasSuccessful = true
        });

    }

    public override async Task<SaveCustomScanResponse> SaveCustomScan(SaveCustomScanRequest request, ServerCallContext context)
    {
        try
        {
            // The null-forgiving marks only quiet the compiler; this is a plain null check, so a
            // request with no scan skips straight to the one-time flag.
            if (request.NewOrEditedScan != null!)
            {
                var queryExisting = _appStateProvider.AppState.UserPreferences.SavedCustomScans;
                // Matched by exact, case-sensitive Name; a saved scan with a null Name never
                // matches.
                var existing = queryExisting.FirstOrDefault(p => p.Name?.Equals(request.NewOrEditedScan.CustomScanName) ?? false);
                // An edited scan is removed and re-added, so it moves to the end of
                // SavedCustomScans.
                if(existing != null!) 
                    _appStateProvider.AppState.UserPreferences.SavedCustomScans.Remove(existing);

                if (existing == null!) 
                    existing = new CustomScanDetails();
                
                // Every field is overwritten from the request, so fields left empty by the client
                // clear the stored values.
                existing.Name = request.NewOrEditedScan.CustomScanName;
                existing.ScanArchives = request.NewOrEditedScan.IncludeArchive;
                existing.VirusDetectedAction = request.NewOrEditedScan.DetectionAction;
                existing.FileTypesToScan = request.NewOrEditedScan.FilesToScan;
                existing.Files = request.NewOrEditedScan.Files.ToList();
                existing.Folders = request.NewOrEditedScan.Folders.ToList();

                _appStateProvider.AppState.UserPreferences.SavedCustomScans.Add(existing);
                await LiteDbManager.SaveAsync(_appStateProvider.AppState.UserPreferences);
            }

            // Set and saved only the first time, so the UI state event fires once for the first
            // custom scan.
            if (!_appStateProvider.AppState.UIState.WasCustomScanSetOnce)
            {
                _appStateProvider.AppState.UIState.WasCustomScanSetOnce = true;
                await LiteDbManager.SaveAsync(_appStateProvider.AppState.UIState);
                AppState.NotifyUIStateUpdated();
            }

            AppState.NotifyPreferencesUpdated();

            return new SaveCustomScanResponse
            {
                Success = true,
                Error = string.Empty
            };
        }
        catch (Exception ex)
        {
            // Errors go back to the client as Success false with the message and are not logged
            // here.
            return new SaveCustomScanResponse
            {
                Success = false,
                Error = ex.Message
            };
        }
    }
    
    /// <summary>
    /// Replies at once; installation runs on a background task and its outcome is only visible
    /// through UIState.
    /// </summary>
    public override Task<Empty> InstallBrowserExtensions(BrowserExtensionInstallRequest request, ServerCallContext context)
    {
        //can be slow and synchronous
        _ = Task.Run(() =>
        {
            var installer = new BrowserExtensionInstaller();

            // Installs only when requested, not yet flagged and the installer returns true; the
            // flag is saved only on success, so a failed install is tried again on a later call.
            if (request.InstallWebshield && !SSApp.AppState.UIState.BrowserExtensionInstalledWebshield &&
                installer.InstallWebShield(request.UserSid))
            {
                Log.Info(_logCat, "InstallBrowserExtensions() webshield=true");
                SSApp.AppState.UIState.BrowserExtensionInstalledWebshield = true;
                LiteDbManager.Save(SSApp.AppState.UIState);
            }

            // Same rule for the ad blocker; InstallAllAdblock is given the user SID and true.
            if (request.InstallAdlock && !SSApp.AppState.UIState.BrowserExtensionInstalledAdblock &&
                installer.InstallAllAdblock(request.UserSid, true))
            {
                Log.Info(_logCat, "InstallBrowserExtensions() adslock=true");
                SSApp.AppState.UIState.BrowserExtensionInstalledAdblock = true;
                LiteDbManager.Save(SSApp.AppState.UIState);
            }
        });
        return Task.FromResult(new Empty());
    }

    /// <summary>
    /// Tries to enable auto renewal with the client's hash; on a refusal or a 4xx-style error it
    /// fetches the current hash so the client can retry.
    /// </summary>
    public override async Task<EnableAutoRenewalResponse> EnableAutoRenewal(EnableAutoRenewalRequest request, ServerCallContext context)
    {
        try
        {
            // Stays false when an exception other than ApiException occurs, which goes to the
            // outer catch.
            bool refreshHash = false;
            try
            {
                // Attempt to auto renew purchase extras
                var enableAutoRenewal = new DorveNia.Api.Requests.AutoRenewalEnableRequest(request.Hash, request.AgreedTerms.ToApiTerms());
                var response = await _appStateProvider.AppState.APIClient.ExecuteAsync(enableAutoRenewal);
                // On success the client's own hash is echoed back as UpdatedHash.
                if (response.Result.Result)
                    return await Task.FromResult(new EnableAutoRenewalResponse { Success = true, UpdatedHash = request.Hash });

                // Couldn't renew extra
                refreshHash = true;
            }
            catch(ApiException apiEx)
            {
                string status = $"{apiEx.StatusCode}";
                // Only the first character of the status text is tested; a status that prints as
                // 404 triggers the refresh, one that prints as 500 does not.
                refreshHash = status.FirstOrDefault().Equals('4');
            }

            if (refreshHash)
            {
                // Couldn't renew extra due to old hash
                // Refresh hash if it's wrong or missing
                var hashRequest = new DorveNia.Api.Requests.AutoRenewalHashRequest();
                var hashResponse = await _appStateProvider.AppState.APIClient.ExecuteAsync(hashRequest);
                // A new hash is returned only when it is non-empty and differs from the one sent;
                // otherwise the call falls through to the empty-hash failure.
                if (!string.IsNullOrEmpty(hashResponse.Result?.Hash) && !request.Hash.Equals(hashResponse.Result.Hash))
                    return await Task.FromResult(new EnableAutoRenewalResponse { Success = false, UpdatedHash = hashResponse.Result.Hash });
            }
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex);
        }
        // Reached on any failure without a usable new hash: Success false and an empty
        // UpdatedHash.
        return await Task.FromResult(new EnableAutoRenewalResponse { Success = false, UpdatedHash = string.Empty });
    }

    public override async Task<Empty> CompleteSetupNotificationShown(Empty request, ServerCallContext context)
    {
        try
        {
            // Stamps the current UTC time rather than a client value; a save failure is only
            // logged.
            _appStateProvider.AppState.UIState.LastCompletedSetupShownUtc = DateTime.UtcNow.ToUnixTimestamp();
            await LiteDbManager.SaveAsync(_appStateProvider.AppState.UIState);
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex);
        }
        
        return new Empty();
    }

    public override async Task<ComplianceTermsResponse> SendComplianceTermsShownRequest(Ipc.Protos.SSApp.ComplianceTermsShownRequest request, ServerCallContext context)
    {
        ComplianceTermsShownResponse? result = null;
        try
        {
            var response = await _appStateProvider.AppState.APIClient.ExecuteAsync(new DorveNia.Api.Requests.ComplianceTermsShownRequest(request.Hash, request.Location, request.Text));
            result = response.Result;
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex);
        }
        
        // On API failure the reply echoes the request's hash, location and text and leaves the
        // status fields empty, so the client always gets a complete message.
        return new ComplianceTermsResponse { Hash = result?.Hash ?? request.Hash, Location = result?.Location ?? request.Location, Text = result?.Text ?? request.Text, Shown = result?.Shown ?? string.Empty, Checked = result?.Checked ?? string.Empty, Unchecked = result?.Unchecked ?? string.Empty, Submitted = result?.Submitted ?? string.Empty };
    }

    public override async Task<ComplianceTermsResponse> SendComplianceTermsCheckedRequest(Ipc.Protos.SSApp.ComplianceTermsCheckedRequest request, ServerCallContext context)
    {
        ComplianceTermsCheckedResponse? result = null;
        try
        {
            var response = await _appStateProvider.AppState.APIClient.ExecuteAsync(new DorveNia.Api.Requests.ComplianceTermsCheckedRequest(request.Hash, request.IsChecked));
            result = response.Result;
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex);
        }

        // The checked request carries only hash and flag, so location and text fall back to empty
        // strings rather than request values.
        return new ComplianceTermsResponse { Hash = result?.Hash ?? request.Hash, Location = result?.Location ?? string.Empty, Text = result?.Text ?? string.Empty, Shown = result?.Shown ?? string.Empty, Checked = result?.Checked ?? string.Empty, Unchecked = result?.Unchecked ?? string.Empty, Submitted = result?.Submitted ?? string.Empty };
    }

    public override async Task<ComplianceTermsResponse> SendComplianceTermsSubmittedRequest(ComplianceSubmittedRequest request, ServerCallContext context)
    {
        ComplianceTermsSubmittedResponse? result = null;
        try
        {
            var response = await _appStateProvider.AppState.APIClient.ExecuteAsync(new ComplianceTermsSubmittedRequest(request.Hash));
            result = response.Result;
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex);
        }

        // Same fallback as the checked call: only the hash comes from the request.
        return new ComplianceTermsResponse { Hash = result?.Hash ?? request.Hash, Location = result?.Location ?? string.Empty, Text = result?.Text ?? string.Empty, Shown = result?.Shown ?? string.Empty, Checked = result?.Checked ?? string.Empty, Unchecked = result?.Unchecked ?? string.Empty, Submitted = result?.Submitted ?? string.Empty };
    }

    public override async Task<Empty> SendCompleteSetupAppInstalled(Empty request, ServerCallContext context)
    {
        try
        {
            // Sent once: the flag is set only after the API call returns, so a failed call leaves
            // it false and a later call retries.
            if (!_appStateProvider.AppState.UIState.SentAnyCompleteSetupAppInstalled)
            {
                await _appStateProvider.AppState.APIClient.ExecuteAsync(new DatastoreRequest("eppinstall", "solo", true));
                _appStateProvider.AppState.UIState.SentAnyCompleteSetupAppInstalled = true;
                _ = LiteDbManager.SaveAsync(_appStateProvider.AppState.UIState);
            }
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex);
        }

        return new Empty();
    }

    public override async Task<Empty> ReportAppInstall(Ipc.Protos.SSApp.AppInstallRequest request, ServerCallContext context)
    {
        // Each app is reported separately and failures are logged per item, so one failed report
        // does not stop the rest.
        foreach (var installed in request.Installed)
        {
            try
            {
               await _appStateProvider.AppState.APIClient.ExecuteAsync(
                   DorveNia.Api.Requests.AppInstallRequest.CreateWindowsRequest(installed.AppName, installed.AppVersion));
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex);
            }
        }

        return new Empty();
    }
    
    public override Task<Empty> DismissCompleteSetupProduct(DismissCompleteSetupProductRequest request, ServerCallContext context)
    {
        try
        {
            // Saved without waiting, then listeners are notified; an exception from either is
            // logged with the product.
            _appStateProvider.AppState.UIState.SetDimissedCompletedSetupProduct(request.Product);
            _ = LiteDbManager.SaveAsync(_appStateProvider.AppState.UIState);
            AppState.NotifyUIStateUpdated();
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex, $"Failed to mark {request.Product} as dimissed");
        }

        return Task.FromResult(new Empty());
    }

    public override Task<Empty> CrossBrandInstallAttempt(CrossBrandInstallRequest request, ServerCallContext context)
    {
        try
        {
            // Sent with complete false before the state is changed, so an attempt is counted even
            // if the UI state update then throws.
            MetricGeezer.Send(p => p.OnFeatureSetup(feature_type: "cross_brand_install", 
                feature_name: $"cross_brand_install_{request.AnalyticsName}", complete: false));
            _appStateProvider.AppState.UIState.SetCrossBrandInstallStarted(request.Product);
            _ = LiteDbManager.SaveAsync(_appStateProvider.AppState.UIState);
            AppState.NotifyUIStateUpdated();
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex);
        }

        return Task.FromResult(new Empty());
    }
    
    public override Task<Empty> CrossBrandInstallSuccess(CrossBrandInstallRequest request, ServerCallContext context)
    {
        try
        {
            // The success metric, save and event happen only when SetCrossBrandInstallSuccess
            // returns true.
            if (_appStateProvider.AppState.UIState.SetCrossBrandInstallSuccess(request.Product))
            {
                MetricGeezer.Send(p => p.OnFeatureSetup(feature_type: "cross_brand_install", 
                    feature_name: $"cross_brand_install_{request.AnalyticsName}", complete: true));
                _ = LiteDbManager.SaveAsync(_appStateProvider.AppState.UIState);
                AppState.NotifyUIStateUpdated();
            }
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex);
        }

        return Task.FromResult(new Empty()); 
    }
    
    public override Task<Empty> SetCleanUpScanDone(CleanUpDoneRequest request, ServerCallContext context)
    {
        // The inbox manager receives every clean-up result; only scheduled runs also increment the
        // monthly count and save MonthlyData.
        _appStateProvider.AppState.InboxManager.OnCleanUpScanComplete(request);

        if (request.IsScheduled)
        {
            _appStateProvider.AppState.MonthlyData.ScheduledCleanUpScanCount++;
            _ = LiteDbManager.SaveAsync(_appStateProvider.AppState.MonthlyData);
        }
        
        return Task.FromResult(new Empty());
    }

    public override Task<Empty> PromoteTaskBarIcon(PromoteTaskbarIconRequest request, ServerCallContext context)
    {
        // Passes the caller's SID so the tray icon change applies to that user.
        TrayIconHelper.PromoteToTaskBar(userSid: request.UserSid);

        return Task.FromResult(new Empty());
    }

    /// <summary>
    /// Maps one gRPC schedule to the stored type; EnableScan becomes Enabled and the other fields
    /// copy across by name.
    /// </summary>
    internal static ScanScheduleSetting ToScanScheduleSetting(ScanSchedulesSetting s)
    {
        return new ScanScheduleSetting()
        {
            Day = s.Day,
            Hour = s.Hour,
            Period = s.Period,
            Enabled = s.EnableScan,
            ScanType = s.ScanType
        };
    }
}
