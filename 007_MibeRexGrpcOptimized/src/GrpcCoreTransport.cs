/*
 * Creates Grpc.Core channels to a gRPC server over TCP or a Unix domain socket, and reports
 * whether the loaded Grpc.Core package is new enough for the socket route. The version check reads
 * the package version stamped on the Grpc.Core assembly and compares it with 2.47.1; the result is
 * only logged and returned, so the caller picks ConnectTcp or ConnectUds. Both connect methods log
 * the endpoint and build an insecure channel with the same message size limits, returning null for
 * a null configuration.
 */
using System.Reflection;
using MibeRex.Transport;
using Grpc.Core;
using Microsoft.Extensions.Logging;
using MibeRex.Common;

namespace MibeRex.GrpcOptimized;

public class GrpcCoreTransport : IGrpcCoreTransport
{
    /// <summary>
    /// Cap for both send and receive messages: 100 * 1024 * 1024 = 104,857,600 bytes.
    /// </summary>
    private const int PacketSz = 100 * 1024 * 1024;

    /// <summary>
    /// Returns true only when the Grpc.Core package version is at least 2.47.1,
    /// which supports Unix Domain Socket targets on Windows.
    /// </summary>
    public bool IsOptimizedAvailable(ILogger? logger)
    {
        var assembly = typeof(Channel).Assembly;
        var packageVersion = GetGrpcCorePackageVersion();
        var assemblyVersion = assembly.GetName().Version;

        var minUdsVersion = new Version(2, 47, 1);
        // A missing or unparsable package version gives null, which counts as not optimized; the
        // assembly version is only logged, never compared. Example: "2.46.6" is below 2.47.1, so
        // false.
        var optimized = packageVersion != null
                     && packageVersion >= minUdsVersion;

        logger?.LogInformation(
            "Grpc.Core version: package {PackageVersion}, assembly {AssemblyVersion}; " +
            "optimized Grpc.Core (UDS on Windows) is {OptimizedStatus}",
            packageVersion?.ToString() ?? "unknown",
            assemblyVersion,
            optimized ? "allowed" : "not allowed");

        return optimized;
    }

    public object? ConnectTcp(ILogger? logger, GrpcConnectionConfiguration config)
    {
        if (config == null)
            return null;

        // Example: host "localhost" and port 50051 give "localhost:50051".
        var target = $"{config.TcpHost}:{config.TcpPort}";

        LogSelectedGrpcConnection(logger, "Grpc.Core", "TCP", target);

        return new Channel(target, ChannelCredentials.Insecure,
            CreateCoreChannelOptions());
    }

    public object? ConnectUds(ILogger? logger, GrpcConnectionConfiguration config)
    {
        if (config == null)
            return null;

        LogSelectedGrpcConnection(logger, "Grpc.Core", "UDS", config.UdsSocketPath);

        // Example: "C:\tmp\app.sock" becomes "unix:C:/tmp/app.sock".
        return new Channel(FormatUnixTarget(config.UdsSocketPath), ChannelCredentials.Insecure,
            CreateCoreChannelOptions());
    }

    private static ChannelOption[] CreateCoreChannelOptions()
    {
        return new[]
        {
            new ChannelOption("grpc.max_receive_message_length", PacketSz),
            new ChannelOption("grpc.max_send_message_length", PacketSz),
        };
    }

    private static Version? GetGrpcCorePackageVersion()
    {
        var informationalVersion = typeof(Channel).Assembly
            .GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;

        if (TryParseVersionPrefix(informationalVersion, out var packageVersion))
            return packageVersion;

        return null;
    }

    private static bool TryParseVersionPrefix(string? text, out Version version)
    {
        // The out value must be set before the early return; callers ignore 0.0 when false comes
        // back.
        version = new Version(0, 0);
        if (string.IsNullOrWhiteSpace(text))
            return false;

        // Strip build metadata (+...) and pre-release suffix (-...).
        var clean = text.Split('+', '-', ' ')[0].Trim();
        // Example: "2.47.1-pre+abc" is cut to "2.47.1" and parses; a single number such as "2"
        // fails, since Version needs two to four parts.
        return Version.TryParse(clean, out version);
    }

    private static string FormatUnixTarget(string socketPath)
    {
        // Backslashes are invalid in URI authority/path and break the gRPC
        // name resolver on Windows.
        var normalized = socketPath.Replace('\\', '/');
        return "unix:" + normalized;
    }

    private static void LogSelectedGrpcConnection(ILogger? logger,
        string clientStack, string transport, string endpoint)
    {
        logger?.LogInformation(
            "gRPC channel selected: {ClientStack}, transport {Transport}, endpoint {Endpoint}",
            clientStack, transport, endpoint);
    }
}
