// Stand-in for the AV engine that MibeRex connects to: hosts the gRPC services on a Unix socket.

using AvEngine.Services;
using Grpc.Health.V1;
using Grpc.HealthCheck;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace AvEngine;

/// <summary>
/// A running engine: the web host and the engine state behind its services.
/// </summary>
public sealed class EngineHost : IAsyncDisposable
{
    private readonly WebApplication _app;

    private EngineHost(WebApplication app, Engine engine)
    {
        _app = app;
        Engine = engine;
    }

    public Engine Engine { get; }

    /// <summary>
    /// watchFolders are the folders real-time protection watches while it is on.
    /// </summary>
    public static async Task<EngineHost> StartAsync(string socketPath, string dataFolder, IEnumerable<string> watchFolders = null)
    {
        if (File.Exists(socketPath))
            File.Delete(socketPath);

        var engine = new Engine(dataFolder, watchFolders);

        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(options =>
            options.ListenUnixSocket(socketPath, listen => listen.Protocols = HttpProtocols.Http2));
        builder.Services.AddSingleton(engine);
        builder.Services.AddGrpc();

        var health = new HealthServiceImpl();
        health.SetStatus(string.Empty, HealthCheckResponse.Types.ServingStatus.Serving);
        builder.Services.AddSingleton(health);

        var app = builder.Build();
        app.MapGrpcService<HealthServiceImpl>();
        app.MapGrpcService<EventServiceImpl>();
        app.MapGrpcService<ConfigurationServiceImpl>();
        app.MapGrpcService<ExtraAuthSessionServiceImpl>();
        app.MapGrpcService<OnDemandScanServiceImpl>();
        app.MapGrpcService<QuarantineServiceImpl>();
        app.MapGrpcService<ScanExclusionsServiceImpl>();
        app.MapGrpcService<RealTimeProtectionServiceImpl>();
        app.MapGrpcService<NetGuardServiceImpl>();
        app.MapGrpcService<AvEngineControlServiceImpl>();
        app.MapGrpcService<WscConfigurationServiceImpl>();

        await app.StartAsync();
        return new EngineHost(app, engine);
    }

    public Task WaitForShutdownAsync() => _app.WaitForShutdownAsync();

    public async ValueTask DisposeAsync()
    {
        Engine.Scanner.Stop();
        Engine.Realtime.Enabled = false;
        await _app.StopAsync();
        await _app.DisposeAsync();
    }
}
