/*
 * Runs the service child process. It first checks that the parent process is alive and signed with
 * the expected certificate, and exits if the uninstaller holds its mutex. It then starts a gRPC
 * server and launches the app once the server is listening. A background task watches both the
 * parent process and the OS service status; whichever wait ends first sets _waitOnParent,
 * releasing the main thread blocked at the end of RunService so it runs StopEverything. Each early
 * exit uses its own exit code, and unhandled exceptions are reported before the process exits with
 * -1.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using Ipc.Protos.SSApp;
using Mindscape.Raygun4Net;
using SecurityService.Configuration;
using SecurityService.Configuration.LocalDisk;
using SecurityService.Resources.lang;
using SecurityService.Services;
using SecurityService.Services.Browser;
using SecurityService.Services.Vpn;
using SecurityService.Util;
using Utilizr.Async;
using Utilizr.Extensions;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.Win;
using Utilizr.Win.Extensions;
using Utilizr.Win.Security;
using metric_geezer;
using AntivirusLibrary;
using HelperClient;
using SecurityService.Raygun.Users;
using Utilizr.Vpn;
using VPN;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using SecurityService.Configuration.IpcDtoHelpers;
using SecurityService.Services.Antivirus;
using Account = Ipc.Protos.SSApp.Account;

namespace SecurityService
{
    class SecurityServiceImpl
    {
        const string LOG_CAT = "run-service";
        /// <summary>
        /// Space-joined command-line arguments kept for the unhandled-exception report; null args
        /// give an empty string, which is reported as "no arguments".
        /// </summary>
        static string _cachedArgs;

        /// <summary>
        /// Starts unsignaled; the parent watcher sets it and RunService blocks on it before
        /// shutting down.
        /// </summary>
        static ManualResetEvent _waitOnParent = new ManualResetEvent(false);

        static Task _serverRunningTask;
        /// <summary>
        /// Filled by KestrelSetup.SetupAndRun through its out parameter and cancelled in
        /// StopEverything.
        /// </summary>
        static CancellationTokenSource _serverRunningCancelTokenSource;

        public static void RunService(string[] args)
        {
            var dtStarted = DateTime.UtcNow;
            _cachedArgs = string.Join(" ", args ?? new string[0]);

            // Registered before any other work so failures during start-up are also logged,
            // reported and end the process with exit code -1.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            // Analytics start without a user because no account is loaded yet at this point.
            AnalyticsHelper.InitForUnauth(AnalyticsProcess.Child_Service);

            // The parent id comes from the command-line switches. A missing parent exits with code
            // 2, either through the ArgumentException or through the null check.
            int protectedPid = Switches.Instance.RunServiceParentID;
            Process protectedProc = null;

            try
            {
                protectedProc = Process.GetProcessById(protectedPid);
            }
            catch (ArgumentException e)
            {
                Utilizr.Logging.Log.Exception(LOG_CAT, e, "parent process no longer running; exiting");
                Environment.Exit(2);
            }

            if (protectedProc == null)
            {
                Utilizr.Logging.Log.Info(LOG_CAT, "parent process no longer running; exiting");
                Environment.Exit(2);
            }

            var parentFilename = protectedProc.SafeGetProcessFilename();

            // The parent's executable must carry the same certificate thumbprint as the constant.
            // Otherwise a metric holding the thumbprint that was found is sent, and the process
            // exits with code 1 after a pause.
            CertificateHelper.GetDigitalCertificate(parentFilename, out var parentFileCert);
            if (parentFileCert != Constants.SSAppCertificateThumbprint)
            {
                Utilizr.Logging.Log.Info(LOG_CAT, $"parent process exe ({parentFilename}) certificate did not match service cert; exiting");
                var props = new Dictionary<string, object>
                {
                    { HelperMetricConst.Prop_ParentThumbprint, parentFileCert },
                };
                MetricGeezer.Send(p => p.OnInternalFeatureError(HelperMetricConst.Err_BadParentCert, HelperMetricConst.Err_BadParentCert_Msg, HelperMetricConst.Err_BadParentCert_Code, props));
                Sleeper.Sleep(3000); // network access for helper
                Environment.Exit(1);
            }

            try
            {
                // A zero timeout makes this a non-blocking check: if the uninstaller mutex is not
                // available at once, the process exits with code 3. Errors in the check are only
                // logged, and start-up continues.
                if (!ServiceMutex.Uninstaller.SafeWaitOne(0))
                {
                    Utilizr.Logging.Log.Info(LOG_CAT, "uninstaller is active, exiting..");
                    Environment.Exit(3);
                }
            }
            catch (Exception ex)
            {
                Utilizr.Logging.Log.Exception(LOG_CAT, ex, Lang.General_InternalError);
            }

            // Long-running watcher that drives shutdown. It combines a one-off liveness check of
            // the parent after 60 seconds with two blocking waits, and sets _waitOnParent when
            // either wait returns.
            var parentWaiter = new Task(() =>
            {
                try
                {
                    // Fire-and-forget check: one minute after start it looks up the parent id
                    // again. A lookup that throws ArgumentException because the process is gone
                    // exits with code 4.
                    Task.Run(async () =>
                    {
                        await Task.Delay(60000);
                        try
                        {
                            // check if parent is dead, then exit.
                            if (Process.GetProcessById(protectedPid) == null)
                            {
                                Utilizr.Logging.Log.Info(LOG_CAT, "protected process no longer running; exiting (BG)");
                                Environment.Exit(4);
                            }
                        }
                        catch (ArgumentException e)
                        {
                            Utilizr.Logging.Log.Exception(LOG_CAT, e, "protected process no longer running; exiting (BG)");
                            Environment.Exit(4);
                        }
                    });
                }
                catch (Exception ex)
                {
                    Utilizr.Logging.Log.Exception(LOG_CAT, ex, "thread error on watching process");
                }
                var parentThread = new Task(() =>
                {
                    try
                    {
                        Utilizr.Logging.Log.Info(LOG_CAT, "start parent process waiter task");
                        // Blocks this task until the parent process exits.
                        protectedProc.SafeWaitForExit();
                        Utilizr.Logging.Log.Info(LOG_CAT, "end parent process waiter");
                    }
                    catch (Exception ex)
                    {
                        Utilizr.Logging.Log.Exception(LOG_CAT, ex, "thread error on watching process");
                    }
                }, TaskCreationOptions.LongRunning);
                var serviceStartedWaiterThread = new Task(() =>
                {
                    try
                    {
                        Utilizr.Logging.Log.Info(LOG_CAT, "waiting for service to be in OS started state..");
                        // Blocks until the service manager reports the service as StopPending, so
                        // a stop requested through the OS also ends the wait.
                        new ServiceController(Brand.ServiceConfig.SERVICE_NAME).WaitForStatus(ServiceControllerStatus.StopPending);
                        Utilizr.Logging.Log.Info(LOG_CAT, "waiting for for service to be in OS started state.. DONE");
                    }
                    catch (Exception ex)
                    {
                        Utilizr.Logging.Log.Exception(LOG_CAT, ex, "error while waiting for service to be in OS started state..");
                    }
                }, TaskCreationOptions.LongRunning);
                parentThread.Start();
                serviceStartedWaiterThread.Start();

                // awaited is the index of the task that finished: 0 for the service-status wait, 1
                // for the parent wait.
                var awaited = Task.WaitAny(serviceStartedWaiterThread, parentThread);
                Utilizr.Logging.Log.Info(LOG_CAT, $"parent task, {awaited} reported exited");
                // Releases the main thread in RunService, which then calls StopEverything.
                _waitOnParent.Set();
            }, TaskCreationOptions.LongRunning);
            parentWaiter.Start();

            try
            {
                Log.Info(LOG_CAT, "pausing ServiceImpl->AvInitializeDone..");
                // Both events are reset before the server starts, so anything waiting on them
                // blocks until they are set again. KestrelListening is set in the listening
                // callback below.
                ServiceMutex.AvInitializeDone.Reset();
                Log.Info(LOG_CAT, "pausing ServiceImpl->AvInitializeDone.. DONE");
            }
            catch (Exception e)
            {
                Log.Exception(LOG_CAT, e, Lang.General_InternalError);
            }

            try
            {
                Log.Info(LOG_CAT, "pausing ServiceImpl->KestrelListening..");
                ServiceMutex.KestrelListening.Reset();
                Log.Info(LOG_CAT, "pausing ServiceImpl->KestrelListening.. DONE");
            }
            catch (Exception e)
            {
                Log.Exception(LOG_CAT, e, Lang.General_InternalError);
            }

            // run IPC server, alllllllways
            try
            {
                Log.Info(LOG_CAT, "setting up kestrel..");
                // The server runs on its own task, so this call returns while it keeps serving.
                // The first lambda maps every gRPC service, and the out parameter returns the
                // token source used to stop the server. The other three lambdas log and act at the
                // listening, stopping and stopped stages.
                _serverRunningTask = KestrelSetup.SetupAndRun(args, KestrelSetup.ServerLocation.ChildProcess, (WebApplication app) =>
                {
                    app.MapGrpcService<SSAppService>();
                    app.MapGrpcService<AntivirusService>();
                    app.MapGrpcService<ApplicationUninstallerService>();
                    app.MapGrpcService<BrowserCleanerService>();
                    app.MapGrpcService<DataBreachService>();
                    app.MapGrpcService<JunkCleanerService>();
                    app.MapGrpcService<StartupProgramsService>();
                    app.MapGrpcService<VpnService>();
                    app.MapGrpcService<InboxService>();
                    app.MapGrpcService<TesterAppService>();
                }, out _serverRunningCancelTokenSource, () =>
                {
                    // Time from entering RunService to listening, sent below as whole seconds;
                    // e.g. 12.8 s is sent as 12.
                    var elapsed = DateTime.UtcNow - dtStarted;

                    Log.Info(LOG_CAT, "running kestrel..");
                    try
                    {
                        Log.Info(LOG_CAT, "setting ServiceImpl->KestrelListening..");
                        ServiceMutex.KestrelListening.Set();
                    }
                    catch (Exception e)
                    {
                        Log.Exception(e, Lang.General_InternalError);
                    }

                    // Defaults to showing the UI if the preference cannot be read.
                    bool showUi = true;
                    try
                    {
                        showUi = SSApp.AppState.UserPreferences.ShowUiOnStart == UIOnStartType.Show;
                    }
                    catch (Exception e)
                    {
                        Log.Exception(LOG_CAT, e, Lang.General_InternalError);
                    }

                    try
                    {
                        // The update switches are looked up only when args is not null; otherwise
                        // both are false.
                        bool postUpdate = args != null && Switches.PostUpdateArgName.In(args);
                        bool postUpdateUserInitiated = args != null && Switches.PostUpdateUserInitiatedArgName.In(args);
                        // Example: a normal start with DelayStartupGui set waits 300000 ms (five
                        // minutes); a post-update start, or one without that option, waits 60000
                        // ms.
                        var delayTimeMs = !postUpdate && InstallOptions.Instance.DelayStartupGui ? 300000 : 60000;
                        // An OEM install whose installed-and-no-repair check fails forces the UI
                        // to be shown even when the user preference hides it.
                        bool appIsSplitTrack = InstallOptions.Instance.OEM && !QualeRaHelper.IsQualeraInstalledAndRepairNotNeeded;
                        showUi = showUi || appIsSplitTrack;

                        Log.Info($"launching app: showGui: {showUi}, postUpdate: {postUpdate}, postUpdateUserInitiated: {postUpdateUserInitiated}, user preference: {delayTimeMs}ms (0 = immediate), DelayStartupGui: {InstallOptions.Instance.DelayStartupGui}, IsSplitTrack: {appIsSplitTrack}");
                        AppLauncher.LaunchAntivirusAppAsync(
                            forStartup: true,
                            forPostUpdate: postUpdate,
                            forPostUpdateUserInitiated: postUpdateUserInitiated,
                            hideApp: !showUi,
                            delayMs: delayTimeMs,
                            oemSetup: appIsSplitTrack
                        );
                    }
                    catch (Exception e)
                    {
                        Log.Exception(e, Lang.General_InternalError);
                    }

                    MetricGeezer.Send(p => p.OnFeatureEvent(HelperMetricConst.FEAT_ServiceBoot,
                        HelperMetricAction.SERVICE_BOOT,
                        HelperMetricConst.EVENT_ListeningTime,
                        string.Empty,
                        new Dictionary<string, object>
                        {
                            {HelperMetricConst.PROP_parameters, (int)elapsed.TotalSeconds}
                        }));
                }, () =>
                {
                    Log.Info(LOG_CAT, "kestrel stopping..");
                }, () =>
                {
                    Log.Info(LOG_CAT, "kestrel stopped");
                });
            }
            catch (Exception ex)
            {
                // A failed server setup is reported and logged, but start-up goes on.
                // ServiceImplRunning is still set, and the main thread still waits on the parent.
                MetricGeezer.Send(p => p.OnInternalFeatureError(HelperMetricConst.Err_KestrelStart, HelperMetricConst.Err_KestrelStart_Msg, HelperMetricConst.Err_KestrelStart_Code));
                Log.Exception(LOG_CAT, ex, Lang.General_InternalError);
            }

            try
            {
                Log.Info("setting ServiceImpl->ServiceImplRunning..");
                // Signals that the service implementation has started, once the server setup call
                // has returned or failed.
                ServiceMutex.ServiceImplRunning.Set();
                Log.Info("setting ServiceImpl->ServiceImplRunning.. DONE");
            }
            catch (Exception e)
            {
                Log.Exception(e, Lang.General_InternalError);
            }

            // running..
            Log.Info(LOG_CAT, "running");

            SSApp.AppState.SetLanguage(null,false);

            // block and wait
            Log.Info(LOG_CAT, "main thread waiting..");
            try
            {
                // Blocks until the parent watcher reports that the parent exited or that the
                // service is stopping.
                _waitOnParent.SafeWaitOne();
            }
            catch (Exception e)
            {
                Log.Exception(e, "ServiceImpl->waiting on parent thread/process error");
            }

            // service is exiting
            try
            {
                StopEverything();
            }
            catch (Exception e)
            {
                Log.Exception(LOG_CAT, e, Lang.General_InternalError);
            }
        }

        /// <summary>
        /// Shutdown order is AppState first, then the server, then the database. Each step runs
        /// even if the one before it threw. forUpdate only appears in the log.
        /// </summary>
        private static void StopEverything(bool forUpdate = false)
        {
            Log.Info(LOG_CAT, $"StopEverything() forUpdate: {forUpdate}");
            var sw = new Stopwatch();
            sw.Start();
            try
            {
                SSApp.AppState.Shutdown();
            }
            catch (Exception e)
            {
                Log.Exception(LOG_CAT, e, Lang.ERROR_OperationFailed);
            }
            // Each step's duration is logged, with the stopwatch restarted between steps.
            Log.Info($"AppState shutdown: {sw.Elapsed}");

            sw.Restart();
            var timeout = false;
            try
            {
                Log.Info(LOG_CAT, "AppStopper.Cancel()");
                _serverRunningCancelTokenSource.Cancel();
                Log.Info(LOG_CAT, "AppStopper.Cancel().. done");
                // Waits up to 10 seconds on the token's wait handle. timeout records whether that
                // wait ran out and is logged as forced.
                timeout = !_serverRunningCancelTokenSource.Token.WaitHandle.WaitOne(TimeSpan.FromSeconds(10));
            }
            catch (Exception e)
            {
                // AbandonedMutexException and ObjectDisposedException are swallowed without
                // logging. Any other error is logged, and shutdown moves on to the database.
                if (!(e is AbandonedMutexException) && !(e is ObjectDisposedException))
                {
                    Log.Exception(LOG_CAT, e, Lang.General_InternalError);
                }
            }
            Log.Info(LOG_CAT, $"Cancel() ipc elapsed={sw.Elapsed}, forced={timeout}");

            LiteDbManager.Close(false);
        }

        private static void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // A thrown object that is not an Exception is replaced by a placeholder, so logging
            // always receives an Exception.
            Utilizr.Logging.Log.Exception(LogCategory.UnhandledException, e.ExceptionObject as Exception ?? new Exception("No exception object"),
                Lang.General_InternalError);

            var tags = new Dictionary<string, object>();

            try
            {
                // Empty catches here and below keep the report going even if gathering extra
                // details fails.
                tags[HelperMetricConst.PROP_TAG_CLI_ARGS] = string.IsNullOrEmpty(_cachedArgs) ? "no arguments" : _cachedArgs;
            }
            catch (Exception)
            {
            }

            Account accountInfo = null;

            try
            {
                // Reading SSApp.AppState here builds the state if it was not yet created. Any
                // failure leaves accountInfo null, and the report is still sent.
                var appState = SSApp.AppState;
                accountInfo = appState.Account.ToGrpcDto(appState.ApiCredentials, appState.AddonStatus);
            }
            catch
            {
            }

            RaygunHelper.SendRaygunError(accountInfo, e.ExceptionObject as Exception, tags);

            // The process exits with -1 once the report is sent, so each unhandled exception ends
            // the service after one report.
            Environment.Exit(-1);
        }
    }
}
