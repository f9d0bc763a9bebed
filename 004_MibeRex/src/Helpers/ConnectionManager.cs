/*
 * Builds a gRPC client channel on one of two stacks: Grpc.Net.Client over HTTP/2 without TLS, or a
 * transport registered in GrpcCoreTransportRegistry. CreateChannel checks the config, asks
 * ShouldUseGrpcNetClient which stack applies, then branches on the connection type to TCP or a
 * Unix domain socket. For Grpc.Net.Client over a socket, the channel's HTTP handler gets a connect
 * callback that opens the socket path itself, so the URI supplies only a nominal authority.
 */
using System;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Grpc.Core;
using Grpc.Net.Client;
using MibeRex.Common;
using Microsoft.Extensions.Logging;
using MibeRex.Transport;

namespace MibeRex.Helpers
{
    internal class ConnectionManager
    {
        /// <summary>
        /// 100 * 1024 * 1024 = 104,857,600 bytes, used as both the send and the receive message
        /// limit of Grpc.Net.Client channels.
        /// </summary>
        private const int PacketSz = 100 * 1024 * 1024;

        public static ChannelBase CreateChannel(
            ILogger logger,
            GrpcConnectionConfiguration config
        )
        {
            if (config == null)
            {
                throw new ArgumentNullException(nameof(config));
            }

            // The stack is chosen first and the connection type second, so a UDS config on macOS
            // lands on ConnectNetUds.
            if (ShouldUseGrpcNetClient(config, logger))
            {
                if (config.ConnectionType == GrpcConnectionType.Uds)
                {
                    return ConnectNetUds(logger, config);
                }

                return ConnectNetTcp(logger, config);
            }

            if (config.ConnectionType == GrpcConnectionType.Uds)
            {
                // The registered transport returns an object, so this cast assumes it is a
                // ChannelBase; any other type throws InvalidCastException here.
                return (ChannelBase)ConnectCore(logger, config, useUds: true);
            }

            return (ChannelBase)ConnectCore(logger, config, useUds: false);
        }

        private static bool ShouldUseGrpcNetClient(GrpcConnectionConfiguration config, ILogger? logger)
        {
            // macOS takes Grpc.Net.Client whatever ClientStack says.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return true;
            }

            var optimizedTransport = GrpcCoreTransportRegistry.Current;
            // With no registered transport, or one that reports itself unavailable, this falls
            // back to Grpc.Net.Client instead of failing; the configured ClientStack decides only
            // when the optimized path is usable.
            if (optimizedTransport == null || !optimizedTransport.IsOptimizedAvailable(logger))
            {
                return true;
            }

            return config.ClientStack == GrpcClientStack.GrpcNetClient;
        }

        private static object ConnectCore(
            ILogger? logger,
            GrpcConnectionConfiguration config,
            bool useUds)
        {
            // Throws when nothing has registered a transport; CreateChannel reaches this only
            // after ShouldUseGrpcNetClient has seen a registered, available one.
            var optimizedTransport = GrpcCoreTransportRegistry.Current
                ?? throw new InvalidOperationException(
                    "Grpc.Core transport requested but SDK.GrpcOptimized is not referenced.");

            return useUds
                ? optimizedTransport.ConnectUds(logger, config)
                : optimizedTransport.ConnectTcp(logger, config);
        }

        private static void EnableHttp2UnencryptedSupport()
        {
            AppContext.SetSwitch("System.Net.Http.SocketsHttpHandler.Http2Support", true);
            AppContext.SetSwitch("System.Net.Http.SocketsHttpHandler.Http2UnencryptedSupport", true);
        }

        private static GrpcChannel ConnectNetTcp(ILogger? logger, GrpcConnectionConfiguration config)
        {
            var address = $"{config.TcpHost}:{config.TcpPort}";
            LogSelectedGrpcConnection(logger, "Grpc.Net.Client", "TCP", address);
            EnableHttp2UnencryptedSupport();
            // TCP passes no config to CreateNetChannelOptions, so the channel keeps its default
            // HTTP handler and dials TcpHost:TcpPort directly; UseProxy is not applied on this
            // path.
            return GrpcChannel.ForAddress($"http://{address}", CreateNetChannelOptions());
        }

        private static GrpcChannel ConnectNetUds(ILogger? logger, GrpcConnectionConfiguration config)
        {
            LogSelectedGrpcConnection(logger, "Grpc.Net.Client", "UDS", config.UdsSocketPath);
            EnableHttp2UnencryptedSupport();
            // The host in this URI is never dialled: the handler's ConnectCallback ignores the
            // requested endpoint and opens UdsSocketPath instead.
            return GrpcChannel.ForAddress("http://localhost", CreateNetChannelOptions(logger, config));
        }

        private static void LogSelectedGrpcConnection(
            ILogger? logger,
            string clientStack,
            string transport,
            string endpoint)
        {
            logger?.LogInformation(
                "gRPC channel selected: {ClientStack}, transport {Transport}, endpoint {Endpoint}",
                clientStack,
                transport,
                endpoint);
        }

        private static GrpcChannelOptions CreateNetChannelOptions(ILogger? logger = null, GrpcConnectionConfiguration? config = null)
        {
            var channelOptions = new GrpcChannelOptions
            {
                MaxRetryAttempts = 1,
                MaxReceiveMessageSize = PacketSz,
                MaxSendMessageSize = PacketSz,
            };

            // Without a config, only the message limits and retry count are set; with one, a
            // custom SocketsHttpHandler routes every new connection through the Unix socket.
            if (config is null)
            {
                return channelOptions;
            }

            channelOptions.HttpHandler = new SocketsHttpHandler
            {
                UseProxy = config.UseProxy,
                ConnectCallback = (context, cancellationToken) =>
                    ConnectUdsStreamValueTaskAsync(logger, config, cancellationToken)
            };

            return channelOptions;
        }

        private static async ValueTask<System.IO.Stream> ConnectUdsStreamValueTaskAsync(
            ILogger? logger,
            GrpcConnectionConfiguration config,
            System.Threading.CancellationToken cancellationToken)
        {
            var endPoint = new System.Net.Sockets.UnixDomainSocketEndPoint(config.UdsSocketPath);
            // ProtocolType.IP serves as the unspecified protocol for a Unix stream socket.
            var connection = new System.Net.Sockets.Socket(
                System.Net.Sockets.AddressFamily.Unix,
                System.Net.Sockets.SocketType.Stream,
                System.Net.Sockets.ProtocolType.IP);

            try
            {
                await connection.ConnectAsync(endPoint, cancellationToken).ConfigureAwait(false);
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                // On a socket error, the unconnected socket is disposed before the IOException is
                // thrown, and the SocketException stays available as its InnerException.
                connection.Dispose();
                throw new System.IO.IOException("Socket connection failed", ex);
            }

            // With ownsSocket set to true, disposing the stream closes the socket, so whoever
            // disposes the returned stream releases the connection.
            return new System.Net.Sockets.NetworkStream(connection, ownsSocket: true);
        }
    }
}
