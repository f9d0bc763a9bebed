using Ipc.Interceptors.Server;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using SecurityService;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using Utilizr.Logging;


/// <summary>
/// Handles setup for built-in Kestrel HTTP/2 server for inter process communication (IPC)
/// </summary>
public static class KestrelSetup
{
    /// <summary>
    /// Not read by the setup below, which always listens on the named pipe.
    /// </summary>
    public const bool UseUnixSocket = false;

    /// <summary>
    /// Name to be used for underlying Named PIPE which actually accepts and bifurcates communication
    /// </summary>

    public const string NamedPipeName = "jdiss\\ssapp";

    /// <summary>
    /// Sets up endpoint communication and configures gRPC and route callbacks
    /// </summary>
    /// <param name="args"></param>
    /// <param name="serverLocation"></param>
    /// <param name="mapCallback"></param>
    /// <returns></returns>
    public static Task SetupAndRun(string[]? args,
        ServerLocation serverLocation,
        Action<WebApplication> mapCallback,
        out CancellationTokenSource cancelTokenSource,
        Action? startedCallback = null,
        Action? stoppingCallback = null,
        Action? stoppedCallback = null)
    {
        // CreateBuilder is always given a non-null array, so a null from the caller becomes an
        // empty one.
        if (args == null)
        {
            args = [];
        }

        var builder = WebApplication.CreateBuilder(args);

        builder.Host.UseWindowsService(options =>
        {
            // The service name comes from the namespace name, so it stays fixed if classes are
            // renamed.
            options.ServiceName = nameof(SecurityService);
        });

        builder.Services.AddSingleton<IAppStateProvider, AppStateProvider>();

        builder.Services.AddGrpc(options =>
        {
            // Need to enable details for .proto exceptions wants to show but empty error/stack?
            options.EnableDetailedErrors = true;
            // Null removes the send size cap, so large replies are never rejected for size.
            options.MaxSendMessageSize = null;
            options.Interceptors.Add<ServerInterceptor>();
        });

        builder.WebHost.UseNamedPipes(opt =>
        {
            try
            {
                var ps = new PipeSecurity();

                // A failure for one SID is logged and skipped, so the pipe still opens with the
                // rules that did succeed.
                void AllowSidAccess(WellKnownSidType sid)
                {
                    try
                    {
                        Log.Debug(nameof(KestrelSetup), $"Allowing user type: {sid}");


                        ps.AddAccessRule(new PipeAccessRule(
                            new SecurityIdentifier(sid, null),
                            PipeAccessRights.ReadData |
                            PipeAccessRights.WriteData |
                            PipeAccessRights.CreateNewInstance |
                            PipeAccessRights.ReadExtendedAttributes |
                            PipeAccessRights.WriteExtendedAttributes |
                            PipeAccessRights.ReadAttributes |
                            PipeAccessRights.WriteAttributes |
                            PipeAccessRights.ReadPermissions,
                            AccessControlType.Allow));

                        Log.Debug(nameof(KestrelSetup), $"Added access for user type: {sid}");
                    }
                    catch (Exception e)
                    {
                        Log.Exception(nameof(KestrelSetup), e, $"Failed to add pipe access for sid type: {sid}");
                    }
                }

                // Each group gets read, write and new-instance rights but no ownership or ACL
                // change rights.
                AllowSidAccess(WellKnownSidType.InteractiveSid);
                AllowSidAccess(WellKnownSidType.AuthenticatedUserSid);
                AllowSidAccess(WellKnownSidType.BuiltinUsersSid);
                AllowSidAccess(WellKnownSidType.BuiltinAdministratorsSid);
                AllowSidAccess(WellKnownSidType.BuiltinDomainSid);
                AllowSidAccess(WellKnownSidType.LocalSystemSid);

                // Only processes on this machine may connect; remote (network
                // logon) clients are refused.
                ps.AddAccessRule(new PipeAccessRule(
                    new SecurityIdentifier(WellKnownSidType.NetworkSid, null),
                    PipeAccessRights.FullControl,
                    AccessControlType.Deny));

                // Turned off so clients running as other accounts than the service can reach the
                // pipe through the custom ACL.
                opt.CurrentUserOnly = false;

                // This allows for lower integrity level processes to still
                // have access to our named pipe if needed (e.g., the non-admin
                // GUI is run as a lower privileged process to ours). We could
                // revert to the default behaviour by simply not setting this
                // to anything.
                //
                // See https://github.com/dotnet/aspnetcore/issues/38615#issuecomment-1416945187
                //
                // NOTE however this does mean that all non-admin users of the
                // system will then be allowed to COMMUNICATE with the service,
                // hence the name - there is no implied access to call methods
                // which require admin privileges of course.
                opt.PipeSecurity = ps;
            }
            catch (Exception e)
            {
                // If building the ACL throws, PipeSecurity stays unset and Kestrel falls back to
                // its default pipe security.
                Log.Exception(nameof(KestrelSetup), e);
            }
        });

        string? socketPath = null;
        builder.WebHost.ConfigureKestrel(serverOptions =>
        {
            // The connection window is twice the stream window, so two streams at their full 1 MB
            // fit in one connection at once.
            serverOptions.Limits.Http2.InitialConnectionWindowSize = 2 * 1024 * 1024; // 2MB
            serverOptions.Limits.Http2.InitialStreamWindowSize = 1 * 1024 * 1024; // 1MB

            // Defaults apply to every endpoint, while the pipe endpoint below also sets the same
            // options itself.
            serverOptions.ConfigureEndpointDefaults(listenOptions =>
            {
                // Would ideally move connection logging to the gRPC interceptor
                // however cannot seem to find a way to get correlation between
                // connection id and exposed gRPC context as they are generated
                // independently
                // see https://github.com/dotnet/aspnetcore/blob/f1b73d443761eb8854cf9a023b614ee4a9c39bd1/src/Servers/Kestrel/Core/src/Internal/HttpConnectionMiddleware.cs#L82
                listenOptions.Protocols = HttpProtocols.Http2;
                listenOptions.UseConnectionLogging();
            });

            serverOptions.ListenNamedPipe(NamedPipeName, listenOptions =>
            {
                listenOptions.Protocols = HttpProtocols.Http2;
                listenOptions.UseConnectionLogging();
            });
        });

        var app = builder.Build();

        // Routes must be mapped after Build and before the run starts.
        mapCallback(app);

        // The lifetime hooks are registered before RunAsync so the start event cannot fire before
        // its callback is attached.
        if (startedCallback != null)
        {
            app.Lifetime.ApplicationStarted.Register(startedCallback);
        }

        if (stoppingCallback != null)
        {
            app.Lifetime.ApplicationStopping.Register(stoppingCallback);
        }

        if (stoppedCallback != null)
        {
            app.Lifetime.ApplicationStopped.Register(stoppedCallback);
        }

        // The source is created just before RunAsync, so the caller gets it through the out
        // parameter and can stop only this server, not the whole process.
        cancelTokenSource = new CancellationTokenSource();

        // NOTE we do not just app.Run() as we want to control our application life time
        // separate to the whole process as we want the ability to restart the server
        // for configuration while perhaps remaining running...
        return app.RunAsync(cancelTokenSource.Token);
    }

    public enum ServerLocation
    {

        PPLProcess,
        ChildProcess
    }
}
