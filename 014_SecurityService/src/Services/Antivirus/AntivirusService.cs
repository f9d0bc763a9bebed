/*
 * Serves the GUI's antivirus gRPC calls by turning each request into work on the shared AppState
 * from the injected provider. Long-running work (engine install, engine uninstall, repair
 * progress, scan start, scan progress, quarantine listing) streams its state through a response
 * stream, with writes wrapped in SafeReply objects. Several calls create their SafeReply with a
 * ping callback that resends a cached response object while the work runs, and they update that
 * object as the work progresses. Quick calls (state getters, protection toggles, scan state
 * changes) read or change AppState and return one message. Restore and delete read a request
 * stream, answer per item, and finish by calling InvalidateQuarantine with their success count.
 */
using AntivirusLibrary;
using AntivirusLibrary.OnDemand;
using AntivirusLibrary.Quarantine;
using AntivirusLibrary.Realtime;
using AntivirusLibrary.WebShield;
using AppMetricSdk.Model;
using MibeRex;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Ipc.Protos.Antivirus;
using Ipc.Protos.SSApp;
using Ipc.Util;
using metric_geezer;
using SecurityService.Configuration;
using SecurityService.Configuration.IpcDtoHelpers;
using SecurityService.Configuration.LocalDisk;
using SecurityService.Util;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using DorveNia.Api;
using DorveNia.Api.Requests;
using Utilizr;
using Utilizr.Extensions;
using Utilizr.Logging;
using Utilizr.Rest.Client;
using Utilizr.Util;
using Brand;
using HelperClient;
using Features = SecurityService.FeatureNames;

namespace SecurityService.Services.Antivirus
{
    /// <summary>
    /// Live connection with the GUI. Used for pushing and receiving status updates.
    /// </summary>
    public class AntivirusService : Ipc.Protos.Antivirus.Antivirus.AntivirusBase
    {
        /// <summary>
        /// Category tag passed to most Log calls in this class so its entries can be grouped; the
        /// allow-list message in RestoreQuarantinedItems is logged without it.
        /// </summary>
        private const string _logCat = "antivirus-service";
        /// <summary>
        /// Handlers read AppState through this provider when they need it rather than keeping the
        /// instance in a field.
        /// </summary>
        private readonly IAppStateProvider _appStateProvider;

        public AntivirusService(IAppStateProvider appStateProvider)
        {
            _appStateProvider = appStateProvider;
        }

        /// <summary>
        /// Streams install progress: refresh the licence, optionally log in with a token and/or
        /// create an anonymous account, hold back quarantine popups, send a start metric, then run
        /// QualeRaHelper.DownloadAndInstall. Its progress callback forwards each status to the
        /// client, and AntivirusService then initialises antivirus. On a QualeRaInstallException
        /// the last status and progress are written again with the error code, then the exception
        /// is rethrown so the call still fails.
        /// </summary>
        public override async Task DownloadAndInstallAvEngine(DownloadAndInstallAvEngineRequest request, IServerStreamWriter<DownloadAndInstallAvEngineProgressResponse> responseStream, ServerCallContext context)
        {
            // Last values written by WriteProgress; the install-error catch repeats them together
            // with the error code, so the client sees the step at which the failure happened.
            DownloadInstallProgressState lastStatus = DownloadInstallProgressState.NotStarted;
            double lastProgress = 0;
            // Becomes true only after login or signup has run, so messages sent before that point
            // carry false.
            bool isDifferentAccount = false;
            // Created without a ping callback, so the client gets only the explicit WriteProgress
            // messages; it is disposed in the outer finally.
            SafeReply safeReply = new SafeReply();
            // Metric properties shared by the start metric and the completion and error metrics.
            // The download and install callbacks add timing, exit code and repair details to this
            // same dictionary before the completion metric is sent. UseTokenLogin is true when
            // UseTokenLoginFirst is non-empty.
            Dictionary<string, object> props = new Dictionary<string, object>
            {
                { MetricKeys.DoAnonymousSignup, request.DoAnonymousSignup },
                { MetricKeys.UseTokenLogin, !string.IsNullOrEmpty(request.UseTokenLoginFirst) }

            };
            // Every progress message goes through here. The assignment expressions inside the
            // message initializer record lastStatus and lastProgress while the message is built,
            // so the error path can repeat them.
            async Task WriteProgress(DownloadInstallProgressState state, double progress, QualeRaInstallError error = QualeRaInstallError.NoError)
            {
                await safeReply.WriteResponse(context, () => responseStream.WriteAsync(new DownloadAndInstallAvEngineProgressResponse
                {
                    Status = (lastStatus = state),
                    StatusProgress = (lastProgress = progress),
                    Error = error,
                    DifferentAccount = isDifferentAccount
                }));
            }

            try
            {
                // Start metric with success flag false, sent just before the download begins; the
                // completion metric later sends the same feature with true and the enriched props.
                Func<EventFactory, MpCollectPostRequestEventsInner> metricPre = p => p.OnFeatureSetup(Features.AntivirusSetup, Features.Setup.AntivirusSetup, false, props);

                try
                {
                    // First message, sent before anything that can fail, so the client knows the
                    // call is running.
                    await WriteProgress(DownloadInstallProgressState.ValidatingComputer, 0);

                    try
                    {
                        // Licence refresh before installing; a failure is sorted below into
                        // tolerated, NoInternet, or rethrown as is.
                        _appStateProvider.AppState.UpdateAvLicence(false, false, false);
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(_logCat, ex);
                        // An access-denied error whose message names the licence file path is
                        // tolerated only while that file exists. If it is missing, the inner throw
                        // rethrows the original exception, the catch logs it again, and it
                        // propagates.
                        if (ex is UnauthorizedAccessException ua && ua.Message?.Contains(QualeRaHelper.LicenceFilePath, StringComparison.OrdinalIgnoreCase) == true)
                        {
                            //Protecting the folder has broken this, so lets just skip the error but only if the licence file exists
                            try
                            {
                                if (!File.Exists(QualeRaHelper.LicenceFilePath))
                                {
                                    throw;
                                }
                                Log.Warning(_logCat, "Exception was due to lack of permissions, but directory exists so continuing");
                            }
                            catch (Exception)
                            {
                                Log.Exception(_logCat, ex);
                                throw;
                            }
                        }
                        else if (!NetworkHelper.HasWorkingInternetConnection())
                        {
                            throw new QualeRaInstallException(QualeRaInstallError.NoInternet, innerException: ex);
                        }
                        else
                        {
                            throw;
                        }
                    }

                    // Email before login or signup, compared afterwards to detect that the install
                    // now runs under another account.
                    bool didAutoLogin = false;
                    string? originalAccount = _appStateProvider.AppState.ApiCredentials.EmailAddress;
                    // Token login runs first when a token is given. A false result or an exception
                    // does not stop the install; an exception is fatal only when the internet
                    // check also fails.
                    if (!string.IsNullOrEmpty(request.UseTokenLoginFirst))
                    {
                        Log.Info(_logCat, "Attempting auto login before install");
                        await WriteProgress(DownloadInstallProgressState.TokenLogin, 0);
                        try
                        {
                            didAutoLogin = await _appStateProvider.AppState.TokenLogin(request.UseTokenLoginFirst);
                            Log.Info(_logCat, $"Auto login success = {didAutoLogin}");

                            if (didAutoLogin)
                            {
                                await WriteProgress(DownloadInstallProgressState.TokenLoginSuccessfull, 0);
                            }
                            else
                            {
                                await WriteProgress(DownloadInstallProgressState.TokenLoginFailure, 0);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Exception(_logCat, ex, "Failed to auto login");
                            if (!NetworkHelper.HasWorkingInternetConnection()) throw new QualeRaInstallException(QualeRaInstallError.NoInternet, innerException: ex);
                        }
                    }

                    // Signup runs when token login did not succeed, including when no token was
                    // given, and the client asked for it. As with login, an exception only aborts
                    // when there is no internet.
                    if (!didAutoLogin && request.DoAnonymousSignup)
                    {
                        Log.Info(_logCat, "Attempting anonymous signup");
                        await WriteProgress(DownloadInstallProgressState.CreatingAccount, 0);
                        try
                        {
                            await _appStateProvider.AppState.CreateAnonymousAccount(0);
                            Log.Info(_logCat, "Anonymous signup success");
                            await WriteProgress(DownloadInstallProgressState.AccountCreatedSuccessfully, 0);
                        }
                        catch (Exception ex)
                        {
                            Log.Exception(_logCat, ex, "Failed to create anonymous account");
                            if (!NetworkHelper.HasWorkingInternetConnection()) throw new QualeRaInstallException(QualeRaInstallError.NoInternet, innerException: ex);
                        }
                    }
                    string? newAccount = _appStateProvider.AppState.ApiCredentials.EmailAddress;
                    // Examples: original null and new "a@x" gives true; original "A@x" and new
                    // "a@x" gives false because case is ignored; an empty new email gives false.
                    isDifferentAccount = !string.IsNullOrEmpty(newAccount) && !newAccount.Equals(originalAccount, StringComparison.OrdinalIgnoreCase);

                    try
                    {
                        //so we don't get a popup during the install phase
                        _appStateProvider.AppState.UIState.LastQuarantineNotificationUtc = DateTime.UtcNow.ToUnixTimestamp();
                        _appStateProvider.AppState.UIState.LastQuarantineViewedUtc = DateTime.UtcNow.ToUnixTimestamp();
                        // Persists the updated UI state and tells listeners; any failure in this
                        // block is logged and the install continues.
                        LiteDbManager.Save(_appStateProvider.AppState.UIState, true);
                        AppState.NotifyUIStateUpdated();
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(_logCat, ex);
                    }

                    //metric one
                    MetricGeezer.Send(metricPre);

                    //DownloadAndInstallAvEngine
                    QualeRaHelper.DownloadAndInstall(Brand.SSAppVersion.VERSION_STRING, async (status, statusProgress) =>
                    {
                        // Progress callback: forwards each installer status and fraction to the
                        // client through WriteProgress, which also updates the cached last values.
                        await WriteProgress(status, statusProgress);
                    }, (downloadTook, didRetry) =>
                    {
                        // Download-finished callback. Durations are stored as whole minutes
                        // truncated by the int cast; a 125 second download has TotalMinutes 2.08
                        // and stores 2.
                        Log.Info(_logCat, $"Download took {downloadTook.TotalMilliseconds:n0}ms, retried {didRetry}");
                        props["DownloadDidRetry"] = didRetry;
                        props["DownloadTakenMinutes"] = (int)downloadTook.TotalMinutes;
                    }, null, (lastSuccessfulInstallTimestampUtc, installerTook, exitCode, switchedToRepair, isDueToPostAppUpdate) =>
                    {
                        // Install-finished callback: adds installer details to props, sends the
                        // completion metric, and also sends an internal error metric with the same
                        // props when the exit code is not a success code.
                        props["InstallTakenMinutes"] = (int)installerTook.TotalMinutes;
                        props["ExitCode"] = exitCode;
                        props["InstallSwitchedToRepair"] = switchedToRepair;
                        props["InstallIsDueToPostAppUpdate"] = isDueToPostAppUpdate;
                        // Snapshot of known antivirus products detected after the install,
                        // attached to the completion metric.
                        props["InstalledAvsAfter"] = ConflictingAntivirusCheck.GetInstalledKnownAVs();

                        MetricGeezer.Send(p => p.OnFeatureSetup(Features.AntivirusSetup, Features.Setup.AntivirusSetup, true, props));

                        if (!QualeRaHelper.IsSuccessExitCode(exitCode))
                        {
                            MetricGeezer.Send(p => p.OnInternalFeatureError(0, Features.AntivirusSetup, Features.Setup.AntivirusSetup, props));
                        }
                    });
                    // Runs once the install call has returned, initialising the antivirus
                    // components held by AppState.
                    await _appStateProvider.AppState.InitialiseAntivirusAsync(true);
                }
                catch (QualeRaInstallException pwex)
                {
                    Log.Exception(_logCat, pwex);
                    // An error metric is sent only when the install error carries an exit code;
                    // errors raised earlier, such as NoInternet from the licence or login steps,
                    // are not sent as a metric here.
                    if (pwex.ExitCode.HasValue)
                    {
                        MetricGeezer.Send(p => p.OnInternalFeatureError(0, Features.AntivirusSetup, Features.Setup.AntivirusSetup, props));
                    }
                    // Repeats the last status and progress with the error code before rethrowing,
                    // so the client shows the failure at the step it reached.
                    await WriteProgress(lastStatus, lastProgress, pwex.Error);
                    throw;
                }
                catch (Exception genEx)
                {
                    // Non-install exceptions are logged and rethrown without a final progress
                    // message.
                    Log.Exception(_logCat, genEx);
                    throw;
                }

            }
            finally
            {
                safeReply?.Dispose();
            }
        }


        /// <summary>
        /// Streams an uninstall or licence wipe: an IsRunning message first, then one message
        /// carrying the exit code, while pings resend the same cached object in between. If the
        /// helper throws, the exit code sent stays -1 and the exception is rethrown only after that
        /// final message has been written.
        /// </summary>
        public override async Task ChangeAvEngine(ChangeAvEngineRequest request, IServerStreamWriter<ChangeAvEngineResponse> responseStream, ServerCallContext context)
        {
            // The ping callback returns this same instance, so setting ExitCode later also changes
            // what pings send from then on.
            var cachedUpdate = new ChangeAvEngineResponse { IsRunning = true };
            using var safeReply = SafeReply.CreateWithPingResponse<ChangeAvEngineResponse>(context, responseStream, () =>
            {
                return cachedUpdate;
            }, Features.Features.Uninstall);
            await safeReply.WriteResponse(context, () => responseStream.WriteAsync(cachedUpdate));

            // Stays -1 when the helper throws, which is the value the client receives in that
            // case.
            int exitCode = -1;
            Exception? exception = null;
            try
            {
                // AvUninstallKeepAllData and AvUninstallRemoveAllData both go through the CLI uninstall, and the flag tells
                // them apart. Any other change type wipes the licence.
                if (request.ChangeType == ChangeAvEngineType.AvUninstallKeepAllData || request.ChangeType == ChangeAvEngineType.AvUninstallRemoveAllData)
                {
                    // The first argument is true only for the keep-data variant; the out value is
                    // discarded.
                    exitCode = QualeRaHelper.UninstallCli(request.ChangeType == ChangeAvEngineType.AvUninstallKeepAllData, request.KeepInstallerOnDiskInInstallDirectory, out _);
                }
                else
                {
                    exitCode = QualeRaHelper.WipeLicence();
                }
            }
            catch (Exception ex)
            {
                exception = ex;
            }

            cachedUpdate.ExitCode = exitCode;
            await safeReply.WriteResponse(context, () => responseStream.WriteAsync(cachedUpdate));
            // Rethrows with the original stack trace kept, after the client has already received
            // the exit code message.
            if (exception != null) ExceptionDispatchInfo.Capture(exception).Throw();
        }

        /// <summary>
        /// Starts the repair on a thread-pool task and returns Empty at once, so this reply says
        /// nothing about the repair outcome; the client can follow it through
        /// CurrentRepairAvEngineState.
        /// </summary>
        public override Task<Empty> ReinstallAvEngine(ReinstallAvEngineRequest request, ServerCallContext context)
        {
            Task.Run(() =>
            {
                QualeRaHelper.Repair(request.IsPostAppUpdate);
            });
            return Task.FromResult(new Empty());
        }

        /// <summary>
        /// Reports repair progress by passing GetAvEngineRepairStatus a callback that writes each
        /// state change to the stream, while pings resend the last state and error. Once that call
        /// returns, the finally disposes the ping reply and the handler completes.
        /// </summary>
        public override async Task CurrentRepairAvEngineState(RepairAvEngineStateRequest request, IServerStreamWriter<RepairAvEngineProgressResponse> responseStream, ServerCallContext context)
        {
            RepairAvEngineProgressState lastState = RepairAvEngineProgressState.Requesting;
            QualeRaInstallError lastError = QualeRaInstallError.NoError;

            // Ping callback: builds a new message from the latest cached state and error each time
            // rather than reusing one object.
            RepairAvEngineProgressResponse SendCached()
            {
                Log.Debug(_logCat, $"Outgoing request with {lastState}/{lastError}");
                return new RepairAvEngineProgressResponse
                {
                    State = lastState,
                    Error = lastError
                };
            }

            // The cached values are assigned in the initializer before WriteAsync runs, so they
            // update even when the write fails. Write failures are logged and swallowed, so the
            // callback sees no exception.
            async Task Write(RepairAvEngineProgressState state, QualeRaInstallError error = QualeRaInstallError.NoError)
            {
                try
                {
                    Log.Info(_logCat, $"Sending state update as {state}/{error}");
                    await responseStream.WriteAsync(new RepairAvEngineProgressResponse { State = lastState = state, Error = lastError = error });
                }
                catch (Exception ex)
                {
                    Log.Exception(_logCat, ex, $"Exception while sending state {state}");
                }
            }

            // Declared async void, so the callback returns at the first await without waiting for
            // the write to finish; Write catches its own exceptions.
            async void UpdateClientState(RepairAvEngineProgressState repairState, QualeRaInstallError error)
            {
                string msg = $"Sending state {repairState}/{error}";
                Log.Info(_logCat, msg);

                await Write(repairState, error);
            }

            var safeReply = SafeReply.CreateWithPingResponse<RepairAvEngineProgressResponse>(context, responseStream, SendCached, Features.Features.AvRepairContinuous);
            try
            {
                QualeRaHelper.GetAvEngineRepairStatus(UpdateClientState);
                // Completes at once; it is the method's only await and adds no waiting.
                await Task.CompletedTask;
            }
            finally
            {
                safeReply?.Dispose();
            }
        }

        /// <summary>
        /// Each state getter first records the caller's user SID on AppState, then builds the reply
        /// synchronously through AvStateHelper; Task.FromResult only wraps the value already
        /// computed.
        /// </summary>
        public override async Task<AntivirusEnableState> GetAntivirusEnableState(
            GetAntivirusStateRequest request,
            ServerCallContext context)
        {
            _appStateProvider.AppState.UpdateCurrentUserSid(request.UserSid);
            return await Task.FromResult(AvStateHelper.GetAntivirusEnableState(_appStateProvider.AppState));
        }

        /// <summary>
        /// Same pattern as the enable-state getter, returning engine version information.
        /// </summary>
        public override async Task<AntivirusVersionInfo> GetAntivirusVersionInfo(
            GetAntivirusStateRequest request,
            ServerCallContext context)
        {
            _appStateProvider.AppState.UpdateCurrentUserSid(request.UserSid);
            return await Task.FromResult(AvStateHelper.GetAntivirusVersionInfo(_appStateProvider.AppState));
        }

        /// <summary>
        /// Same pattern, returning the scan overview.
        /// </summary>
        public override async Task<AntivirusScanOverview> GetAntivirusScanOverview(
            GetAntivirusStateRequest request,
            ServerCallContext context)
        {
            _appStateProvider.AppState.UpdateCurrentUserSid(request.UserSid);
            return await Task.FromResult(AvStateHelper.GetAntivirusScanOverview(_appStateProvider.AppState));
        }

        /// <summary>
        /// Same pattern, returning the combined full state.
        /// </summary>
        public override async Task<AntivirusFullState> GetAntivirusFullStateState(
            GetAntivirusStateRequest request,
            ServerCallContext context)
        {
            _appStateProvider.AppState.UpdateCurrentUserSid(request.UserSid);
            return await Task.FromResult(AvStateHelper.GetAntivirusFullState(_appStateProvider.AppState));
        }

        /// <summary>
        /// Starts an on-demand scan and writes one reply saying whether it started. The scan
        /// manager reports through callbacks that set a shared event; the handler blocks on it for
        /// up to ten minutes. It then writes the cached state, which pings have been resending in
        /// the meantime.
        /// </summary>
        public override async Task StartOnDemandScan(
            OnDemandScanRequest request,
            IServerStreamWriter<StartOnDemandScanResponse> responseStream,
            ServerCallContext context)
        {
            Log.Info(_logCat, "Starting StartOnDemandScan");
            // Shared with the ping callback and the start callbacks, which change its State in
            // place.
            var cachedScanStartState = new StartOnDemandScanResponse()
            {
                ScannerId = request.ScannerId,
                State = ScanStartingState.ScannerSetup
            };
            // Until the scan reports starting or failing, pings keep sending the ScannerSetup
            // state.
            var safeReply = SafeReply.CreateWithPingResponse<StartOnDemandScanResponse>(context, responseStream, () =>
            {
                return cachedScanStartState;
            }, 10000, 10000, Features.Features.OnDemandScanStart);

            try
            {
                try
                {
                    // For a free account over 30 days, and only for scans the user started, a
                    // datastore request is sent without awaiting. Any failure in this check is
                    // logged and the scan start continues.
                    if (_appStateProvider.AppState.Account.ToGrpcDto(_appStateProvider.AppState.ApiCredentials, _appStateProvider.AppState.AddonStatus).IsFreeAccountOver30days && !request.IsScheduledScan)
                    {
                        var datastoreReq = new DatastoreRequest("ofa", DateTime.UtcNow.ToUnixTimestamp().ToString(), false);
#pragma warning disable CS4014
                        //Don't await this
                        _appStateProvider.AppState.APIClient.ExecuteAsync(datastoreReq);
#pragma warning restore CS4014
                    }
                }
                catch (Exception ex)
                {
                    Log.Exception(_logCat, ex);
                }

                //Ensure we have Quarantine etc setup in case we were blocked due to server time connection needed
                var appState = _appStateProvider.AppState;
                // With antivirus already initialised the scan starts at once; otherwise the
                // handler first awaits InitialiseAntivirusAsync.
                if (appState.AntivirusInitialisedNonBlocking)
                {
                    Log.Info(_logCat, "Doing fast antivirus initialise in On-DemandScan");
                }
                else
                {
                    Log.Info(_logCat, "Doing slow antivirus initialise in On-DemandScan");
                    await appState.InitialiseAntivirusAsync();
                }

                // Released by either start callback once the scan is running, failed to run, or
                // threw while starting; StartScan itself does not wait for it.
                ManualResetEventSlim scanStartedHandle = new ManualResetEventSlim(false);
                // Marks the cached state as not started when setError is true, then releases the
                // waiting handler; exceptions in here are logged rather than thrown back into the
                // scan manager.
                void SetError(bool setError)
                {
                    try
                    {
                        Log.Info(_logCat, $"Scan start handle set due to {setError}");
                        if (setError) cachedScanStartState.State = ScanStartingState.ScannerErrorNotStarted;
                        scanStartedHandle.Set();
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(_logCat, ex);
                    }
                }

                // Only ScanRunning and ScanFailedToRun release the wait; any other starting state
                // is just logged, and the handler keeps waiting.
                Task OnScanIsStarting(string scannerId, OnDemandScanStartingState startState)
                {
                    Log.Info(_logCat, $"OnScanIsStarting - {request.ScannerId}/{startState}");
                    if (startState == OnDemandScanStartingState.ScanRunning)
                    {
                        // Set before the handle is released, so the handler reads ScannerStarted
                        // when it resumes.
                        cachedScanStartState.State = ScanStartingState.ScannerStarted;
                        SetError(false);

                        //Save this scan id so we know where to view results from later
                        this._appStateProvider.AppState.UpdateMainScanId(request.ScannerId);

                        //Save the last scheduled scan timestamp
                        if (request.IsScheduledScan && (request.ScanType == OnDemandScanType.Quick || request.ScanType == OnDemandScanType.System))
                        {
                            try
                            {
                                // Quick maps to AntivirusScan and System to FullSystemScan; the
                                // enclosing condition admits only these two scan types.
                                ScheduleScanType type = request.ScanType == OnDemandScanType.Quick ? ScheduleScanType.AntivirusScan : ScheduleScanType.FullSystemScan;
                                _appStateProvider.AppState.UpdateLastScheduledScanTimestamp(type, DateTime.UtcNow.ToUnixTimestamp());
                            }
                            catch (Exception ex)
                            {
                                Log.Exception(_logCat, ex);
                            }
                        }
                    }
                    else if (startState == OnDemandScanStartingState.ScanFailedToRun)
                    {
                        // Failing to run releases the wait with the cached state changed to
                        // ScannerErrorNotStarted.
                        SetError(true);
                    }

                    return Task.CompletedTask;
                }

                // A start exception is logged and handled like a failed start.
                Task OnScanStartErrorEx(string scannerId, Exception scanEx)
                {
                    Log.Exception(_logCat, scanEx, $"OnScanStartErrorEx for scanner {scannerId}");
                    SetError(true);
                    return Task.CompletedTask;
                }

                //This one tells us if the scan is actually commencing or not, it doesn't mean scan results are even present yet
                appState.Antivirus.OnDemandScanManager.StartScan(request, OnScanIsStarting, OnScanStartErrorEx);
                try
                {
                    Log.Info(_logCat, "Waiting for scan commencing event");
                    // The wait is capped at 10 minutes, which is 600,000 ms. After a timeout the
                    // reply is sent as ScannerErrorNotStarted.
                    bool scanStarted = scanStartedHandle.Wait(10 * 60 * 1000); //Should have started within 10 minutes
                    Log.Info(_logCat, $"scanStartedHandle.Wait expired: {scanStarted}, will not write to the client stream again");
                    if (!scanStarted)
                    {
                        cachedScanStartState.State = ScanStartingState.ScannerErrorNotStarted;
                    }
                }
                catch (Exception ex)
                {
                    // If the wait itself throws, this is logged and whatever state is cached is
                    // still written below.
                    Log.Exception(_logCat, ex);
                }

                // Only explicit write in this method; the finally then disposes the reply, ending
                // the pings.
                await safeReply.WriteResponse(context, () => responseStream.WriteAsync(cachedScanStartState), $"Notified client of Scanner {request.ScannerId} scan start state response");
            }
            finally
            {
                safeReply?.Dispose();
            }
        }

        /// <summary>
        /// Final update for a scanner: Percentage 1 together with the scanner's own Results.
        /// </summary>
        internal static OnDemandScanProgressUpdate GetCompletedScanResultFromSource(IOnDemandScanner scanner)
        {
            return new OnDemandScanProgressUpdate()
            {
                ScannerId = scanner.ScannerId,
                Percentage = 1,
                Results = scanner.Results
            };
        }

        /// <summary>
        /// Streams progress for one scanner. A finished scanner gets its results in a single
        /// message. An active one gets progress events through a rate limiter, pings of the cached
        /// update, and a totals message, after which the handler returns. An unknown scanner id
        /// ends the call without any message.
        /// </summary>
        public override async Task GetScanStateStream(GetScanStateStreamRequest request, IServerStreamWriter<OnDemandScanProgressUpdate> responseStream, ServerCallContext context)
        {
            Log.Info(_logCat, $"GetScanStateStream for scan {request.ScannerId}");
            // Only logs a warning; the method continues either way.
            if (!_appStateProvider.AppState.AntivirusInitialisedNonBlocking)
            {
                Log.Warning(_logCat, $"AntivirusInitialisedSlow is not true for scanner {request.ScannerId}");
            }

            using SafeReply safeReply = new SafeReply();
            {
                //First try to get an existing finished scanner, so we can instantly send back the results. We don't have to keep TCP stream open
                IOnDemandScanner existingScanner = _appStateProvider.AppState.Antivirus.OnDemandScanManager.GetFinishedScanner(request.ScannerId);
                // A finished scanner is answered at once with its stored results, and no
                // subscription or waiting takes place.
                if (existingScanner != null)
                {
                    var completedData = AntivirusService.GetCompletedScanResultFromSource(existingScanner);
                    Log.Info(_logCat, $"Found finished scanner {request.ScannerId}, results DetectedCount: {completedData.Results.DetectedCount:n0}, MalwareCount: {completedData.Results.MalwareCount:n0}, PuaCount: {completedData.Results.PuaCount:n0}");
                    await safeReply.WriteResponse(context, () => responseStream.WriteAsync(completedData), $"Scanner {existingScanner.ScannerId} scan complete MIBEREX event");
                }
                else
                {
                    IOnDemandScanner? scanner = _appStateProvider.AppState.Antivirus.OnDemandScanManager.GetActiveScanner(request.ScannerId);
                    // Neither finished nor active: the call returns with an empty response stream.
                    if (scanner == null)
                    {
                        Log.Error(_logCat, $"Cannot listen to scanner events from this client for {request.ScannerId} because it cannot be found in the active Scanners(is it no longer running? or never was?");
                        return;
                    }

                    // Seeded from the scanner's current values, so pings sent before the first
                    // progress event carry real data; progress events then update this object in
                    // place.
                    OnDemandScanProgressUpdate? cachedProgressUpdate = new OnDemandScanProgressUpdate()
                    {
                        File = new OnDemandScanProgressFile
                        {
                            NextFile = scanner.LastFile ?? string.Empty
                        },
                        Percentage = scanner.ScanPercent,
                        ScannerId = scanner.ScannerId,
                        DetectionCount = scanner.Detections.Count(),
                        IsPaused = scanner.IsPaused
                    };

                    // Held around both the progress write and the completion write, so those two
                    // never overlap on the response stream, since a gRPC server stream accepts one
                    // write at a time.
                    SemaphoreSlim slimSemaphore = new SemaphoreSlim(1, 1);
                    RateLimiter progressRateLimiter = new RateLimiter(50);
                    // Handler for the scanner's Progress event. Percentage only moves forward: a
                    // cached 0.42 and an incoming 0.40 keep 0.42. The detection count is re-read
                    // from the scanner on every write. Exceptions are logged, so none escape back
                    // to the scanner.
                    async Task OnScanProgressStream(string scannerId, string nextFile, double percentage)
                    {
                        //throttle writes to the scan, because it can generate hundreds a second and block for network requests
                        await progressRateLimiter.ExecuteActionDropAsync(async () =>
                        {
                            try
                            {
                                await slimSemaphore.WaitAsync();
                                try
                                {
                                    //IMPORTANT: We need to keep sending scan percentages even if there are no changes becasue we need to know the scan hasn't deadlocked or crashed
                                    //So we have this method which will just write value which has been cached if a value does not change over a period of time, so we can keep output going
                                    cachedProgressUpdate.Percentage = Math.Max(percentage, cachedProgressUpdate.Percentage);
                                    cachedProgressUpdate.ScannerId = scannerId;
                                    cachedProgressUpdate.File.NextFile = nextFile;
                                    cachedProgressUpdate.DetectionCount = scanner.Detections.Count();
                                    await safeReply.WriteResponse(context, () => responseStream.WriteAsync(cachedProgressUpdate), $"Scanner {scannerId} scan progress MIBEREX event");
                                }
                                finally
                                {
                                    slimSemaphore.Release();
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Exception(_logCat, ex, $"Heartbeat write to client for scanner {scannerId} didn't work");
                            }
                        });
                    }

                    // Set after the completion message has been written, letting the handler
                    // return.
                    ManualResetEventSlim scanCompletedHandle = new ManualResetEventSlim(false);
                    // Complete handler: builds the totals from the scanner itself rather than the
                    // results argument, writes them while holding the semaphore, notifies UI
                    // listeners, then releases the waiting handler.
                    async Task OnScanCompletedTotals(string scannerId, OnDemandScanRequest request, OnDemandScanProgressSummary results)
                    {
                        try
                        {
                            var totalsUpdate = AntivirusService.GetCompletedScanResultFromSource(scanner);

                            Log.Info(_logCat, $"Scan {request.ScannerId} complete notification found, results DetectedCount: {totalsUpdate.Results.DetectedCount:n0}, MalwareCount: {totalsUpdate.Results.MalwareCount:n0}, PuaCount: {totalsUpdate.Results.PuaCount:n0}");

                            await slimSemaphore.WaitAsync();
                            try
                            {
                                await safeReply.WriteResponse(context, () => responseStream.WriteAsync(totalsUpdate), $"Scanner {scannerId} scan complete MIBEREX event");
                                AppState.NotifyUIStateUpdated();
                            }
                            finally
                            {
                                slimSemaphore.Release();
                            }
                            Log.Info(_logCat, "Request complete, stopping IPC stream for this scan");
                            scanCompletedHandle.Set();
                        }
                        catch (Exception ex)
                        {
                            Log.Exception(_logCat, ex, $"Scanner heartbeat to client for scanner {scannerId}");
                        }
                    }

                    try
                    {
                        // Subscribed before the ping reply starts and before FinishedUtc is
                        // checked. The finally removes both handlers, so the scanner keeps no
                        // handlers tied to this call's stream after it ends.
                        scanner.Progress += OnScanProgressStream;
                        scanner.Complete += OnScanCompletedTotals;

                        //We should also send at least one write back, so that the client can determine if this connection will time out
                        safeReply.CreatePingResponse<OnDemandScanProgressUpdate>(context, responseStream, () =>
                        {
                            // The ping callback returns the live cached update, so each ping
                            // reflects the latest progress written.
                            return cachedProgressUpdate;
                        }, 0, 60000, Features.Features.OnDemandScanProgress);

                        //Skip waiting when we know it's already completed
                        if (!scanner.FinishedUtc.HasValue)
                        {
                            // Blocks until completion or until the client's call token is
                            // cancelled; cancellation raises OperationCanceledException after the
                            // finally has removed the handlers.
                            Log.Info(_logCat, $"Waiting for scanner completed event {scanner.ScannerId}");
                            scanCompletedHandle.Wait(context.CancellationToken);
                            Log.Info(_logCat, $"scanCompletedHandle completed {scanner.ScannerId}, is set = {scanCompletedHandle.IsSet}");
                        }
                        else
                        {
                            // The scanner is still listed as active but already has FinishedUtc
                            // set, so the totals are sent directly instead of waiting for a
                            // Complete event.
                            await OnScanCompletedTotals(scanner.ScannerId, scanner.ScanRequest, scanner.Results);
                        }
                    }
                    finally
                    {
                        scanner.Progress -= OnScanProgressStream;
                        scanner.Complete -= OnScanCompletedTotals;
                    }
                }
            }
        }

        /// <summary>
        /// Streams quarantined items filtered by the request's timestamp threshold. A Loading
        /// message goes out first and pings repeat it while the quarantine loads. Each batch from
        /// the source is split into messages of at most ChunkSize items. Errors are reported to the
        /// client as a QuarantineProviderError message rather than as a failed call.
        /// </summary>
        public override async Task GetQuarantinedItems(
            GetQuarantinedItemsRequest request,
            IServerStreamWriter<GetQuarantinedItemsResponse> responseStream,
            ServerCallContext context)
        {
            Log.Info(_logCat, $"GetQuarantinedItems cutoff {request.TimestampThreshold} with ChunkSize {request.ChunkSize}");

            //Known as soon as we start
            QuarantineImplementation? loadingProvider = null;

            // Shared Loading message, sent once up front and then repeated by the ping callback.
            var cachedLoading = new GetQuarantinedItemsResponse { Loading = new Empty() };

            using var safeReply = SafeReply.CreateWithPingResponse(context, responseStream, () =>
            {
                return cachedLoading;
            }, Features.Features.QuarantinedItemsLoading);

            await safeReply.WriteResponse(context, () => responseStream.WriteAsync(cachedLoading));

            try
            {
                // The callback records which quarantine implementation is being loaded, so the
                // outer catch can name it in its error message.
                var source = _appStateProvider.AppState.Antivirus.Quarantine.GetQuarantinedItems(request.TimestampThreshold, implementation => loadingProvider = implementation);
                QuarantineImplementation? iteratingProvider = null;

                try
                {

                    long totalReturned = 0;
                    // Each element of source is itself a collection that Enumerable.Chunk splits
                    // further: 250 items with ChunkSize 100 give messages of 100, 100 and 50. A
                    // ChunkSize below 1 makes Chunk throw.
                    foreach (var chunk in source)
                    {
                        foreach (QuarantinedItem[] chunked in chunk.Chunk(request.ChunkSize))
                        {
                            var resp = new GetQuarantinedItemsResponse { ChunkedItems = new QuarantinedItems() };
                            foreach (QuarantinedItem item in chunked)
                            {
                                resp.ChunkedItems.Items.Add(item);
                                totalReturned++;
                                // With advanced logging on, each item's id, location, time,
                                // category and implementation are logged.
                                if (AppState.IsAdvancedLogging) Log.Info(_logCat, $"Item {item.Id} {item.OriginalLocation}, time {item.QuarantinedTimestampUtc}, {item.Category}, {item.Implementation}");
                            }

                            await safeReply.WriteResponse(context, () => responseStream.WriteAsync(resp), $"GetQuarantinedItems response");
                        }
                    }
                    Log.Info(_logCat, $"Wrote {totalReturned:n0} quarantined results to client");
                }
                catch (Exception ex)
                {
                    Log.Exception(_logCat, ex, $"Unexpected error with quarantine provider {iteratingProvider}");
                    await safeReply.WriteResponse(context, () => responseStream.WriteAsync(new GetQuarantinedItemsResponse { Error = new QuarantineProviderError { Implementation = iteratingProvider!.Value } }),
                        $"Notifying client there was an error with this quarantine region {iteratingProvider!.Value}");
                }
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex, $"Unexpected error with quarantine provider {loadingProvider}");
                await safeReply.WriteResponse(context, () => responseStream.WriteAsync(new GetQuarantinedItemsResponse { Error = new QuarantineProviderError { Implementation = loadingProvider!.Value } }),
                    "Notifying client there was an error with this quarantine region");
            }
        }

        /// <summary>
        /// Reads restore requests one by one and answers each with a success flag. Each restored
        /// file path is added to the allow list. When the stream ends, preferences are saved and
        /// allow-list listeners notified if anything was restored, then the quarantine is
        /// invalidated with the count.
        /// </summary>
        public override async Task RestoreQuarantinedItems(IAsyncStreamReader<RestoreQuarantineItemRequest> requestStream, IServerStreamWriter<RestoreQuarantineProgressResponse> responseStream, ServerCallContext context)
        {
            // Incremented inside the Restore callback, once per restored path it reports, not once
            // per request.
            long successfullyRestoredAndExcludedCount = 0;
            using SafeReply safeReply = new SafeReply();
            await foreach (var request in requestStream.ReadAllAsync())
            {
                // A request is reported as failed only when Restore throws.
                bool success = true;
                try
                {
                    _appStateProvider.AppState.Antivirus.Quarantine.Restore(
                        request.Item,
                        request.UserDesktopFolder,
                        _appStateProvider.AppState.UserPreferences.VirusVaultFailoverPath,
                        restoredFilePath =>
                        {
                            //As this was me authorising it, it's used by me, and can't be a virus now. Safe to add that part of the file to the exclusion list
                            successfullyRestoredAndExcludedCount++;
                            Log.Info("Adding restored file path " + restoredFilePath + " to exclusion list");
                            _appStateProvider.AppState.UserPreferences.AllowedItems.Add(new AllowedItem { Internal = false, Name = restoredFilePath, RequiresDeletion = false, Type = AllowedItemType.File });

                        });
                }
                catch (Exception ex)
                {
                    Log.Exception(_logCat, ex);
                    success = false;
                }
                await safeReply.WriteResponse(context, () => responseStream.WriteAsync(new RestoreQuarantineProgressResponse { Item = request.Item, SuccessfullyRestored = success }));
            }
            // A preference save failure is logged and does not prevent the allow-list notification
            // or the invalidation that follow.
            if (successfullyRestoredAndExcludedCount > 0)
            {
                try
                {
                    LiteDbManager.Save(_appStateProvider.AppState.UserPreferences, true);
                }
                catch (Exception ex)
                {
                    Log.Exception(_logCat, ex);
                }
                AppState.NotifyAllowListUpdated();
            }
            // Runs whatever the count, including zero, with the restored count as the second
            // argument.
            _appStateProvider.AppState.Antivirus.Quarantine.InvalidateQuarantine(0, successfullyRestoredAndExcludedCount, true);
        }

        /// <summary>
        /// Same pattern as restore: each request is deleted and answered with a success flag, then
        /// the quarantine is invalidated with the number of deletes that did not throw.
        /// </summary>
        public override async Task DeleteQuarantinedItems(IAsyncStreamReader<DeleteQuarantineItemsRequest> requestStream, IServerStreamWriter<DeleteQuarantineProgressResponse> responseStream, ServerCallContext context)
        {
            //NOTE: This still notifies for items which did not succesfully delete anyway AND for ERROR states being in quarantine count and not.
            long successfullyDeletedCount = 0;
            using SafeReply safeReply = new SafeReply();
            await foreach (var request in requestStream.ReadAllAsync())
            {
                bool success = true;
                try
                {
                    _appStateProvider.AppState.Antivirus.Quarantine.Delete(request.Item);
                    successfullyDeletedCount++;
                }
                catch (Exception ex)
                {
                    Log.Exception(_logCat, ex);
                    success = false;
                }
                await safeReply.WriteResponse(context, () => responseStream.WriteAsync(new DeleteQuarantineProgressResponse { Item = request.Item, SuccessfullyDeleted = success }));
            }
            _appStateProvider.AppState.Antivirus.Quarantine.InvalidateQuarantine(0, successfullyDeletedCount, true);
        }

        /// <summary>
        /// Applies the requested mode, then replies with the realtime component's own enabled flag
        /// rather than echoing the request; a null flag is sent as false.
        /// </summary>
        public override async Task<RealTimeScanModeResponse> SetRealTimeScanMode(RealTimeScanModeRequest request, ServerCallContext context)
        {
            _appStateProvider.AppState.Antivirus.Realtime.SetScanMode(request.IsActive, true);

            return await Task.FromResult(new RealTimeScanModeResponse
            {
                IsActive = _appStateProvider.AppState.Antivirus.Realtime.IsRealtimeEnabled.GetValueOrDefault()
            });
        }

        /// <summary>
        /// Same as the realtime call, for the web shield and its network protection flag.
        /// </summary>
        public override async Task<WebShieldModeResponse> SetWebShieldMode(WebShieldModeRequest request, ServerCallContext context)
        {
            _appStateProvider.AppState.Antivirus.WebShield.SetScanMode(request.IsActive, true);

            return await Task.FromResult(new WebShieldModeResponse
            {
                IsActive = _appStateProvider.AppState.Antivirus.WebShield.IsNetProtectionEnabled.GetValueOrDefault()
            });
        }

        /// <summary>
        /// Works out what may actually be enabled, applies realtime, web shield and cloud settings
        /// on three parallel tasks, waits for all, then replies with each component's current
        /// state. A realtime or web shield request is turned off when its permission check says it
        /// cannot be enabled: IsRealtimeEnabled true with CanEnable false sets realtime off.
        /// </summary>
        public override async Task<ProtectionStateResponse> SetProtectionState(ProtectionStateRequest request, ServerCallContext context)
        {
            bool isRtEnabled = false;
            if (request.IsRealtimeEnabled)
            {
                RealtimePermissionsInfo permResult = _appStateProvider.AppState.CalculateRealtimePermissions();
                isRtEnabled = permResult.CanEnable;
            }
            // Runs even when turning off, so a disable request is applied as well.
            Task taskRt = Task.Run(() =>
            {
                _appStateProvider.AppState.Antivirus.Realtime.SetScanMode(isRtEnabled, true);
            });

            bool isWsEnabled = false;
            if (request.IsWebshieldEnabled)
            {
                WebShieldPermissionsInfo permissions = _appStateProvider.AppState.CalculateWebShieldPermissions();
                isWsEnabled = permissions.CanEnable;
            }
            Task taskWs = Task.Run(() =>
            {
                _appStateProvider.AppState.Antivirus.WebShield.SetScanMode(isWsEnabled, true);
            });

            Task taskCloud = Task.Run(() =>
            {
                _appStateProvider.AppState.SetCloudScanningAllComponents(request.IsCloudScanningEnabledRealtime, request.IsCloudScanningEnabledWebShield, request.IsCloudScanningEnabledOnDemand, true);
            });

            Log.Info(_logCat, $"SetRealtime {isRtEnabled}, SetWebshield {isWsEnabled}, SetCloud {request.IsCloudScanningEnabledRealtime}/{request.IsCloudScanningEnabledWebShield}/{request.IsCloudScanningEnabledOnDemand}");

            try
            {
                // Task.WaitAll throws an AggregateException if any task failed; it is logged and
                // the reply is still built from the components' current state.
                Task.WaitAll(taskRt, taskWs, taskCloud);
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex);
            }
            return await Task.FromResult(new ProtectionStateResponse
            {
                //Some are CanNeverEnable, so we need to send back even if there was no change being made, this is why we use the source of truth for some properties instead of the recently set
                CloudScanningRealtimeState = _appStateProvider.AppState.Antivirus.Realtime.IsCloudScanningEnabled.GetValueOrDefault(),
                CloudScanningWebShieldState = _appStateProvider.AppState.Antivirus.WebShield.IsCloudScanningEnabled.GetValueOrDefault(),
                CloudScanningOnDemandState = _appStateProvider.AppState.Antivirus.OnDemandScanManager.IsCloudScanningEnabled,
                RealtimeState = _appStateProvider.AppState.Antivirus.Realtime.IsRealtimeEnabled.GetValueOrDefault(),
                WebShieldState = _appStateProvider.AppState.Antivirus.WebShield.IsNetProtectionEnabled.GetValueOrDefault()
            });
        }

        /// <summary>
        /// Passes the scanner id and action to the scan manager and returns Empty; the outcome of
        /// the change is not reported back.
        /// </summary>
        public override async Task<Empty> ChangeOnDemandScanState(ChangeOnDemandScanStateRequest request, ServerCallContext context)
        {
            _appStateProvider.AppState.Antivirus.OnDemandScanManager.UpdateScanState(request.ScannerId, request.Action);
            return await Task.FromResult(new Empty());
        }
    }
}
