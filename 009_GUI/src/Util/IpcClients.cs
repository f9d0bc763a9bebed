/*
 * Connects the GUI to a Windows service over gRPC through a named pipe, and keeps a server stream
 * open so the service can push updates to the GUI. Each InvokeAsync call runs on the thread pool.
 * It first calls AssertConnected, which holds a lock, starts the service unless told not to, and
 * builds the channel and every typed client when none exists. It then calls GetClient<T> to get
 * the typed client and passes it to the callback. Subscribe opens the SSApp stream and hands each
 * message to ProcessSubscriptionResponse, which routes it to ServiceState, DetectionHelper or the
 * static events. When the stream fails, a background loop nulls the shared channel and subscribes
 * again, backing off between attempts.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using GUI.ViewModel;
using Utilizr.Extensions;
using Utilizr.WPF.Extension;
using Grpc.Net.Client;
using Grpc.Core;
using Grpc.Core.Interceptors;
using System.Net.Http;
using Action = System.Action;

using Ipc;
using Ipc.Protos.Applications;
using Ipc.Protos.Antivirus;
using Ipc.Protos.Browser;
using Ipc.Protos.JunkCleaner;
using Ipc.Protos.StartupPrograms;
using Ipc.Protos.SSApp;
using Ipc.Protos.Vpn;
using Ipc.Protos.DataBreach;
using Ipc.Protos.Inbox;
using Utilizr;
using Ipc.Interceptors.Client;
using Utilizr.Async;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Win.Extensions;
using Utilizr.Win.Util;

namespace GUI.Util
{
    internal static partial class IpcClients
    {
        /// <summary>
        /// Category tag passed to every Log call in this class, so its IPC messages can be filtered
        /// together.
        /// </summary>
        private const string _logCat = "ipc-client-gui";

        // The generated service classes are lazily constructed upon a new connect. This is so we can replace them if we re-connect.
        private static SSApp.SSAppClient _ssAppClient;
        private static Antivirus.AntivirusClient _antivirusClient;
        private static ApplicationUninstaller.ApplicationUninstallerClient _applicationUninstallerClient;
        private static BrowserCleaner.BrowserCleanerClient _browserCleanerClient;
        private static JunkCleaner.JunkCleanerClient _junkCleanerClient;
        private static StartupPrograms.StartupProgramsClient _startupProgramsClient;
        private static Vpn.VpnClient _vpnClient;
        private static DataBreach.DataBreachClient _dataBreachClient;
        private static Inbox.InboxClient _inboxClient;
        /// <summary>
        /// A null channel means not connected. AssertConnected builds a new channel and all clients
        /// when it finds null, and the resubscribe loop sets it back to null to force that rebuild.
        /// </summary>
        private static GrpcChannel _channel;
        /// <summary>
        /// The channel wrapped with ClientInterceptor. Every typed client is constructed on this
        /// invoker rather than on the raw channel, so every call passes through the interceptor.
        /// </summary>
        private static CallInvoker _callInvoker;

        /// <summary>
        /// Serialises AssertConnected so concurrent invokes on pool threads cannot each build their
        /// own channel and overwrite each other's clients.
        /// </summary>
        private static readonly object CONNECT_LOCK = new object();
        /// <summary>
        /// Manual-reset and initially unsignalled. It is set by every subscription message,
        /// heartbeats included, and reset at the start of each reconnect attempt, so
        /// WaitForSubscription blocks until the current stream has delivered something.
        /// </summary>
        private static readonly ManualResetEvent _subscribedWaitHandle = new ManualResetEvent(false);

        /// <summary>
        /// These two inbox events are raised directly on the stream-reading thread, so handlers
        /// that touch UI objects must marshal to the dispatcher themselves.
        /// </summary>
        public static event NewInboxMessagesDelegate? NewInboxMessages;
        public delegate void NewInboxMessagesDelegate(InboxResponse inboxUpdateResponse);
        public static event RefreshInboxBadgeCountDelegate? RefreshInboxBadgeCount;
        public delegate void RefreshInboxBadgeCountDelegate(GetMessagesOverviewResponse refreshBadgeCount);
        /// <summary>
        /// These five events are raised through the application dispatcher with a null sender, so
        /// handlers run on the UI thread.
        /// </summary>
        public static event EventHandler? AutoAppUpdateStarted;
        public static event EventHandler? AntivirusBroken;
        public static event EventHandler? AntivirusRepaired;
        public static event EventHandler? AntivirusRepairedRebootNeeded;
        public static event EventHandler? VirusVaultInvalidated;

        /// <summary>
        /// Blocking form that keeps the service-running check, which may wait up to two minutes for
        /// the service to start listening.
        /// </summary>
        public static void Invoke<T>(Func<T, Task> callback) where T : ClientBase<T>
        {
            Invoke(false, callback);
        }

        public static void Invoke<T>(bool avoidServiceRunningCheck, Func<T, Task> callback) where T : ClientBase<T>
        {
            // Blocks the caller until the pool task finishes. Task.Wait wraps a failure from the
            // callback or GetClient in an AggregateException.
            InvokeAsync(avoidServiceRunningCheck, callback).Wait();
        }

        public static Task InvokeAsync<T>(Func<T, Task> callback) where T : ClientBase<T>
        {
            return InvokeAsync(false, callback);
        }

        public static Task InvokeAsync<T>(bool avoidServiceRunningCheck, Func<T, Task> callback) where T : ClientBase<T>
        {
            // Task.Run moves the lock, the service start and the callback off the calling thread.
            // Exceptions rethrown inside fault the returned task.
            return Task.Run(async () =>
            {
                string className = typeof(T).Name;
                Log.Info(_logCat, "Started invoke IPC for method in class:" + className);
                await MeasureCpu(callback, async () =>
                {
                    try
                    {
                        // AssertConnected logs and swallows its own failures. A failed connect
                        // therefore shows up only when GetClient<T> returns null or when the gRPC
                        // call itself fails.
                        AssertConnected(avoidServiceRunningCheck);

                        T client = GetClient<T>() ?? throw new Exception("Couldn't get client for " + className);
                        await callback(client);
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(_logCat, ex, "Failed to invoke IPC for method in class:" + className);
                        // Rethrown after logging so the returned task faults and the caller sees
                        // the original exception.
                        throw;
                    }
                });
            });
        }

        public static Task<TResult> InvokeAsync<T, TResult>(Func<T, Task<TResult>> callback) where T : ClientBase<T> where TResult : class
        {
            return InvokeAsync(false, callback);
        }

        /// <summary>
        /// Same flow as the non-generic overload, but it captures the callback's result. Because
        /// TResult is a class, the result starts as null and is returned unchanged if the callback
        /// never assigns it.
        /// </summary>
        public static Task<TResult> InvokeAsync<T, TResult>(bool avoidServiceRunningCheck, Func<T, Task<TResult>> callback) where T : ClientBase<T> where TResult : class
        {
            return Task.Run(async () =>
            {
                Log.Info(_logCat, "Started invoke IPC for method in class:" + typeof(T).Name);
                var result = default(TResult);
                await MeasureCpu(callback, async () =>
                {
                    try
                    {
                        AssertConnected(avoidServiceRunningCheck);

                        T client = GetClient<T>() ?? throw new Exception("Couldn't get client for " + typeof(T).Name);
                        result = await callback(client);
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(_logCat, ex, "Failed to invoke IPC for method in class:" + typeof(T).Name);
                        throw;
                    }
                });
                // Reached only when MeasureCpu completed without throwing; otherwise the task
                // faults before this line.
                return result;
            });
        }

        /// <summary>
        /// Returns early when both the service check and an existing channel pass. Otherwise it
        /// builds a new channel and replaces all nine clients at once, all sharing one call
        /// invoker. Any exception is logged, not thrown.
        /// </summary>
        private static void AssertConnected(bool avoidServiceRunningCheck)
        {
            try
            {
                lock (CONNECT_LOCK)
                {
                    // With avoidServiceRunningCheck true, the || short-circuits and StartService
                    // is never called. Otherwise StartService runs on every invoke, even when a
                    // channel already exists.
                    bool serviceStarted = avoidServiceRunningCheck || StartService();
                    bool channelConnected = _channel != null;
                    if (serviceStarted && channelConnected)
                    {
                        return; // Already working
                    }

                    Log.Info(_logCat, $"Service running? {!serviceStarted}. Connected? {!channelConnected}");

                    // The HTTP handler comes from a connection factory keyed on the GUI pipe name,
                    // so requests travel over that named pipe rather than a TCP socket.
                    var handler = new NamedPipesConnectionFactory(SecurityService.Constants.Pipe.GUI_NAME).CreateSocketHttpHandler();
                    // gRPC needs HTTP/2, so requests default to version 2.0 and the policy allows
                    // that version or higher.
                    var channelOptions = new GrpcChannelOptions()
                    {
                        HttpClient = new HttpClient(handler)
                        {
                            DefaultRequestVersion = Version.Parse("2.0"),
                            DefaultVersionPolicy = HttpVersionPolicy.RequestVersionOrHigher,
                            Timeout = TimeSpan.FromMinutes(5)
                        }
                    };

                    // This URL sets the scheme and authority on each request; the pipe-based
                    // handler built above makes the connection.
                    _channel = GrpcChannel.ForAddress("http://localhost:5000", channelOptions);
                    _callInvoker = _channel.Intercept(new ClientInterceptor());

                    // All clients are rebuilt together, so none of them keeps pointing at a
                    // previous channel's invoker.
                    _ssAppClient = new SSApp.SSAppClient(_callInvoker);
                    _antivirusClient = new Antivirus.AntivirusClient(_callInvoker);
                    _applicationUninstallerClient = new ApplicationUninstaller.ApplicationUninstallerClient(_callInvoker);
                    _browserCleanerClient = new BrowserCleaner.BrowserCleanerClient(_callInvoker);
                    _junkCleanerClient = new JunkCleaner.JunkCleanerClient(_callInvoker);
                    _startupProgramsClient = new StartupPrograms.StartupProgramsClient(_callInvoker);
                    _vpnClient = new Vpn.VpnClient(_callInvoker);
                    _dataBreachClient = new DataBreach.DataBreachClient(_callInvoker);
                    _inboxClient = new Inbox.InboxClient(_callInvoker);
                }
            }

            catch (Exception ex)
            {
                // Swallowed on purpose: the invoke continues, and GetClient<T> or the call itself
                // decides whether it fails.
                Log.Exception(_logCat, ex, "Failed to AssertConnected");
            }
        }

        /// <summary>
        /// Start or restart the service.
        /// </summary>
        /// <param name="throwOnTimeout">Whether or not to throw a <see cref="TimeoutException"/> when we timeout</param>
        /// <returns>
        /// <list type="number">
        /// <item>If we're able to wait for the service to open and start up, we return true.</item>
        /// <item>If we timeout waiting for the service to start up, and <paramref name="throwOnTimeout"/> is false, we return false.</item>
        /// <item>If we fail to start the service, we return false.</item>
        /// </list>
        /// </returns>
        /// <exception cref="TimeoutException">Thrown if we timeout waiting for the service to start up, and <paramref name="throwOnTimeout"/> is true.</exception>
        private static bool StartService(bool throwOnTimeout = false)
        {
            try
            {
                // The start attempt's result is only logged. The method's return value depends
                // solely on the wait below.
                bool serviceStarting = ServiceUtil.StartWindowsService(ServiceUtil.APP_NAME);
                Log.Info(_logCat, $"Tried to start service. Result: {serviceStarting}");
                // Waits up to 120000 ms (two minutes) for the service's KestrelListening handle,
                // and returns whatever that wait reports.
                return SecurityService.Util.ServiceMutex.KestrelListening.SafeWaitOne(120000);
            }
            catch (TimeoutException ex)
            {
                Log.Exception(_logCat, ex, "We timed out waiting for the service to start up");
                if (throwOnTimeout)
                {
                    // Rethrown only on request. AssertConnected uses the default, so a timeout
                    // there yields false.
                    throw;
                }
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex, "Failed to start service");
            }

            return false;
        }

        /// <summary>
        /// Returns once the first stream message has been processed and the GUI has applied the
        /// service's language and theme. Later messages are read on a separate long-running task
        /// that is never awaited.
        /// </summary>
        public static async Task Subscribe(bool isResubscription = false)
        {
            Log.Info(_logCat, "Start subscribing");

            await InvokeAsync<SSApp.SSAppClient>(async ssAppClient =>
            {
                // A new Uuid is sent with every subscribe request, including each resubscription.
                SubscribeRequest request = new SubscribeRequest { Uuid = Guid.NewGuid().ToString() };
                var call = ssAppClient.Subscribe(request);

                // Awaits the first message before returning, so the wait handle is already set
                // once this invoke completes.
                _ = await call.ResponseStream.MoveNext();
                ProcessSubscriptionResponse(call.ResponseStream.Current);

                // Start reading the response stream without awaiting it.
                // https://github.com/grpc/grpc-dotnet/issues/330
                _ = Task.Factory.StartNew(async () =>
                {
                    try // Wrap in try/catch as this needs to be failsafe and we don't want to mess up the reconnect
                    {
                        // Ends when the service completes the stream or the read throws; both
                        // cases fall through to the reconnect loop.
                        await foreach (var response in call.ResponseStream.ReadAllAsync())
                        {
                            ProcessSubscriptionResponse(response);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(_logCat, ex, "Failed to read the subscription response stream");
                    }

                    // When we're here, we've failed the stream. Re-subscribe.
                    int backoffStrategy = 0; // How many times we've failed the reconnect
                    // Starts as the original call, so the first loop pass disposes the stream that
                    // just failed.
                    var reconnectCall = call;
                    // Never exits. Each pass tears down the channel, subscribes again and blocks
                    // reading the new stream, then sleeps before the next pass.
                    while (true)
                    {
                        try
                        {
                            // Reset so that WaitForSubscription callers block until the new stream
                            // delivers a message.
                            _subscribedWaitHandle.Reset();
                        }
                        catch
                        {
                        }

                        try
                        {
                            if (_channel != null)
                            {
                                await _channel.ShutdownAsync();
                            }
                            reconnectCall?.Dispose();
                        }
                        catch (Exception ex)
                        {
                            Log.Exception(_logCat, ex, "Failed to already shutdown channel");
                        }

                        // Clearing the channel makes the next AssertConnected build a new channel
                        // and new clients.
                        _channel = default;

                        try
                        {
                            // This await lasts as long as the new stream stays open. It returns
                            // only when that stream ends or fails, and the loop then reconnects
                            // again.
                            await InvokeAsync<SSApp.SSAppClient>(async reconnectedSsAppClient =>
                            {
                                SubscribeRequest request = new SubscribeRequest { Uuid = Guid.NewGuid().ToString() };
                                reconnectCall = reconnectedSsAppClient.Subscribe(request);

                                await foreach (var response in reconnectCall.ResponseStream.ReadAllAsync())
                                {
                                    ProcessSubscriptionResponse(response);
                                }
                            });
                        }
                        catch (Exception ex)
                        {
                            Log.Exception(_logCat, ex, "Failed to recursively subscribe");
                        }
                        finally
                        {
                            // Counts every attempt, including ones whose stream ran for a long
                            // time, and is never reset.
                            backoffStrategy++;
                        }

                        // Max 1 hour delay
                        Sleeper.Sleep(60000 * Math.Min(backoffStrategy, 60));
                    }
                }, TaskCreationOptions.LongRunning);
            });

            // Get any already started service options
            ServiceState.RefreshState(false);

            // Switches the GUI language only when it differs from the language the service
            // reported.
            if (L.CurrentLanguage != ServiceState.IetfLanguage)
            {
                // This translates all GUI text.
                Log.Info(_logCat, "Setting language to " + ServiceState.IetfLanguage);
                L.SetLanguage(ServiceState.IetfLanguage);
            }

            try
            {
                // Applies the theme from the service's user preferences, then caches both the
                // language and the theme. A failure here is logged and does not fail Subscribe.
                MainWindowViewModel.SetUiTheme(ServiceState.UserPreferences.UiTheme, false);
                ServiceState.UpdateCachedSettings(L.CurrentLanguage, ServiceState.UserPreferences.UiTheme);
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex, "Failed to apply user preferences");
            }
        }

        /// <summary>
        /// Runs on the stream-reading thread. UI-facing events go through
        /// Application.Current.Dispatcher at Normal priority. ServiceState, DetectionHelper and the
        /// inbox events are called directly on this thread. A case with no branch is ignored after
        /// the debug log.
        /// </summary>
        private static void ProcessSubscriptionResponse(SubscribeResponse response)
        {
            Log.Debug(_logCat, "Handling subscription response " + response.UpdateCase);

            try
            {
                // Set before routing, so any message type, including a heartbeat, counts as proof
                // that the subscription is alive.
                _subscribedWaitHandle.Set();
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex, "Failed to set _subscribedWaitHandle");
            }

            if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.HeartBeat)
            {
                // Only used to check for stream failure.
                return;
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.FilesBlocked)
            {
                // File detections go in the first argument; URL detections below pass null there
                // and use the second argument.
                DetectionHelper.HandleDetections(response.FilesBlocked);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.UrlBlocked)
            {
                DetectionHelper.HandleDetections(null, response.UrlBlocked);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.AccountDataUpdated)
            {
                ServiceState.OnAccountUpdated(response.AccountDataUpdated);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.AntivirusEnableState)
            {
                ServiceState.OnAntivirusEnableStateUpdated(response.AntivirusEnableState);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.AntivirusVersionInfo)
            {
                ServiceState.OnAntivirusVersionInfoUpdated(response.AntivirusVersionInfo);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.AntivirusScanOverview)
            {
                ServiceState.OnAntivirusScanOverviewUpdated(response.AntivirusScanOverview);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.AntivirusFullState)
            {
                ServiceState.OnAntivirusFullStateUpdated(response.AntivirusFullState);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.VirusVaultInvalidated)
            {
                Application.Current.Dispatcher.SafeInvoke(() =>
                {
                    VirusVaultInvalidated?.Invoke(null, EventArgs.Empty);
                }, DispatcherPriority.Normal);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.UiStateUpdated)
            {
                ServiceState.OnUiStateUpdated(response.UiStateUpdated);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.UserPreferencesUpdated)
            {
                ServiceState.OnUserPreferencesUpdates(response.UserPreferencesUpdated);
            }

            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.LoginOrSignup)
            {
                ServiceState.OnLoginOrSignUp(response.LoginOrSignup);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.LoggedOut)
            {
                ServiceState.OnLoggedOut(response.LoggedOut);
            }

            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.Notification)
            {
                Application.Current.Dispatcher.SafeInvoke(() =>
                {
                    // The single pushed notification is wrapped in a one-element array for the
                    // handler.
                    MainWindowViewModel.Instance.Notifications.HandleServiceNotifications(new[] { response.Notification });
                }, DispatcherPriority.Normal);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.NewInboxMessages)
            {
                // Invoked on this thread without the dispatcher, unlike the EventHandler events
                // below.
                NewInboxMessages?.Invoke(response.NewInboxMessages);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.RefreshInboxBadgeCount)
            {
                RefreshInboxBadgeCount?.Invoke(response.RefreshInboxBadgeCount);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.ScheduledScanDue)
            {
                ServiceState.OnScheduledScanDue(response.ScheduledScanDue);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.ScheduledScanTargetChanged)
            {
                ServiceState.OnScheduledScanTargetUpdated(response.ScheduledScanTargetChanged);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.VpnServerList)
            {
                ServiceState.OnVpnServerListUpdated(response.VpnServerList);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.VpnComponentInstalled)
            {
                ServiceState.OnVpnComponentInstalled();
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.GameModeStateChange)
            {
                ServiceState.OnGameModeStateChanged(response.GameModeStateChange);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.NewLanguage)
            {
                ServiceState.OnLanguageChanged(response.NewLanguage);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.NewTheme)
            {
                ServiceState.OnThemeChanged(response.NewTheme);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.ApplicationUpdateBackground)
            {
                Log.Info(_logCat, "Ignore ApplicationUpdateBackground response");
                // We're not supposed to do anything with this.
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.AutoAppUpdateStarted)
            {
                Application.Current.Dispatcher.SafeInvoke(() =>
                {
                    AutoAppUpdateStarted?.Invoke(null, EventArgs.Empty);
                }, DispatcherPriority.Normal);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.AntivirusBroken)
            {
                Application.Current.Dispatcher.SafeInvoke(() =>
                {
                    AntivirusBroken?.Invoke(null, EventArgs.Empty);
                }, DispatcherPriority.Normal);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.AntivirusRepaired)
            {
                Application.Current.Dispatcher.SafeInvoke(() =>
                {
                    AntivirusRepaired?.Invoke(null, EventArgs.Empty);
                }, DispatcherPriority.Normal);
            }
            else if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.AntivirusRepairedRebootNeeded)
            {
                Application.Current.Dispatcher.SafeInvoke(() =>
                {
                    AntivirusRepairedRebootNeeded?.Invoke(null, EventArgs.Empty);
                }, DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Awaits action and completes when it does. Any exception from action propagates unchanged
        /// to the InvokeAsync wrapper.
        /// </summary>
        private static async Task MeasureCpu<T>(Func<T, Task> referenceCallback, Func<Task> action) where T : ClientBase<T>
        {
            await action();
        }

        public static void DumpIpcStats()
        {
        }

        /// <summary>
        /// The default of -1 waits indefinitely, until any subscription message arrives after the
        /// last reset.
        /// </summary>
        internal static void WaitForSubscription(int millisecondsTimeout = -1)
        {
            // The wait's result is discarded, so callers cannot tell a timeout from a signalled
            // handle.
            _subscribedWaitHandle.SafeWaitOne(millisecondsTimeout, false);
        }
    }
}
