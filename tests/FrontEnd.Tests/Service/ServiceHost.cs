using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Brand;
using DorveNia.Api;
using Grpc.Net.Client;
using Ipc.Interceptors.Server;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using SecurityService;
using SecurityService.Configuration;
using SecurityService.Configuration.LocalDisk;
using SecurityService.Services;
using SecurityService.Services.Antivirus;
using SecurityService.Services.Browser;
using SecurityService.Services.Vpn;
using SecurityService.Util;
using Utilizr.Info;
using Utilizr.Vpn;

namespace FrontEnd.Tests.Service
{
    /// <summary>
    /// Hosts the service's ten gRPC services in-process, mapped as SecurityServiceImpl maps them and
    /// behind the same interceptor KestrelSetup adds, and hands out a channel to them. The app state
    /// the services read (SSApp.AppState, handed to them by AppStateProvider as in KestrelSetup) is
    /// built as AppState's constructor builds it up to the point where it needs Windows (named
    /// global events, the AV engine): settings from the settings database, the account API client
    /// with its hooks, the VPN controller over the SDK stand-in, and the inbox.
    /// </summary>
    public sealed class ServiceHost : IAsyncDisposable
    {
        private static int _cleanupHooked;
        private readonly WebApplication _app;

        public GrpcChannel Channel { get; }

        public AppState AppState { get; }

        private ServiceHost(WebApplication app, AppState appState)
        {
            _app = app;
            AppState = appState;
            Channel = GrpcChannel.ForAddress("http://localhost", new GrpcChannelOptions { HttpHandler = app.GetTestServer().CreateHandler() });
        }

        /// <summary>
        /// apiServiceUrl is the account API the service's client talks to (the brand config's
        /// ApiServiceUrl in the service), and the web shield API, which the brand config's
        /// WebShieldServiceApi points at the same stand-in; by default a closed port on 127.0.0.1.
        /// antivirus, when given, is the AV library the service's AV jobs use (the service builds
        /// it on named global events; tests build it over the engine stand-in).
        /// </summary>
        public static async Task<ServiceHost> StartAsync(string apiServiceUrl = "http://127.0.0.1:9/v1", AntivirusLibrary.Antivirus antivirus = null)
        {
            // The settings database lives in AppInfo.DataDirectory; LiteDbManager fixes the folder on
            // first use, so every host in the process shares it.
            AppInfo.AppName = "ss-service-tests-" + Environment.ProcessId;
            if (Interlocked.Exchange(ref _cleanupHooked, 1) == 0)
            {
                var root = AppInfo.DirectoryRootPath;
                AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(root, true); } catch (IOException) { } catch (UnauthorizedAccessException) { } };
            }

            var appState = (AppState)RuntimeHelpers.GetUninitializedObject(typeof(AppState));
            foreach (var field in typeof(AppState).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                // The field initializers and the constructor's locks, which an uninitialized object lacks.
                if (field.GetValue(appState) != null) continue;
                if (field.FieldType == typeof(object)) field.SetValue(appState, new object());
                else if (field.FieldType == typeof(ManualResetEvent)) field.SetValue(appState, new ManualResetEvent(false));
                else if (field.FieldType == typeof(Mutex)) field.SetValue(appState, new Mutex(false));
            }

            Set(appState, "Account", LiteDbManager.GetSingle<SecurityService.Configuration.LocalDisk.Account>());
            Set(appState, "AddonStatus", LiteDbManager.GetSingle<AddonStatus>());
            Set(appState, "UIState", LiteDbManager.GetSingle<UIState>());
            Set(appState, "UserPreferences", LiteDbManager.GetSingle<UserPreferences>());
            Set(appState, "ApplicationVersion", SSAppVersion.Version);
            var credentials = LiteDbManager.GetSingle<ApiCredentials>();
            Set(appState, "ApiCredentials", credentials);
            Set(appState, "APIClient", new SSApiClient(apiServiceUrl, credentials.EmailAddress, credentials.Token(), credentials.GetHardwareId(), SSAppVersion.Version));
            Set(appState, "WebShieldApiClient", new Api.WebShield.WebShieldApiClient(apiServiceUrl, SSAppVersion.Version, false, credentials.UserId));
            typeof(AppState).GetMethod("SetupApiHooks", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(appState, null);
            typeof(AppState).GetField("<VpnController>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic)!
                .SetValue(appState, new VpnController(VpnConfigHandlers.UserPassHandler, true, SSApp.GetVpnControllers()));
            Set(appState, "VpnServiceProvider", new PangoVpnServiceProvider(appState, SSApp.PangoVpnProvider));
            Set(appState, "InboxManager", new InboxManager(appState, false));
            if (antivirus != null)
            {
                typeof(AppState).GetField("_antivirus", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(appState, antivirus);
                ((ManualResetEvent)typeof(AppState).GetField("_avReady", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(appState)).Set();
            }
            typeof(SSApp).GetField("_appState", BindingFlags.Static | BindingFlags.NonPublic)!.SetValue(null, appState);

            var builder = WebApplication.CreateBuilder();
            builder.WebHost.UseTestServer();
            builder.Logging.ClearProviders();
            builder.Services.AddSingleton<IAppStateProvider, AppStateProvider>();
            builder.Services.AddGrpc(options =>
            {
                options.EnableDetailedErrors = true;
                options.MaxSendMessageSize = null;
                options.Interceptors.Add<ServerInterceptor>();
            });
            var app = builder.Build();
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
            await app.StartAsync();
            return new ServiceHost(app, appState);
        }

        private static void Set(AppState appState, string property, object value)
        {
            typeof(AppState).GetProperty(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)!
                .SetValue(appState, value);
        }

        public async ValueTask DisposeAsync()
        {
            Channel.Dispose();
            await _app.StopAsync();
            await _app.DisposeAsync();
        }
    }
}
