using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using MibeRex;
using MibeRex.Common;
using Microsoft.Extensions.Logging.Abstractions;

namespace FrontEnd.Tests.AvEngine
{
    /// <summary>
    /// Puts an <see cref="AVClient"/> (004) into the state it has after a successful handshake, on a
    /// channel to the stand-in engine. Tests start here, behind the licence check, which stays in
    /// force: AVClient.Start with the stand-in licence library always fails (see AvClientEngineTests).
    /// Only AVClient's existing private members are set, by reflection; there is no licence object,
    /// and every method is on the auth-exception list, so no token is ever asked for.
    /// </summary>
    public static class AvClientBehindLicenceCheck
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// Connects <paramref name="client"/> to the engine on <paramref name="socketPath"/> and starts
        /// its event stream.
        /// </summary>
        public static void Connect(AVClient client, string socketPath)
        {
            var config = new GrpcConnectionConfiguration
            {
                ConnectionType = GrpcConnectionType.Uds,
                UdsSocketPath = socketPath,
                ClientStack = GrpcClientStack.GrpcNetClient,
            };
            var mibeRex = typeof(AVClient).Assembly;
            var channel = (ChannelBase)mibeRex.GetType("MibeRex.Helpers.ConnectionManager", true)
                .GetMethod("CreateChannel", BindingFlags.Static | BindingFlags.Public)
                .Invoke(null, new object[] { NullLogger.Instance, config });
            Set(client, "_channel", channel);

            var factory = Get(client, "_serviceClientFactory");
            factory.GetType().GetMethod("Initialize")
                .Invoke(factory, new object[] { null, channel, AllMethodNames(), null, TimeSpan.FromSeconds(5) });

            var cts = new CancellationTokenSource();
            Set(client, "_cts", cts);
            var events = Get(client, "_eventManager");
            events.GetType().GetMethod("Initialize").Invoke(events, new object[] { 0, cts.Token, null });
            var listen = typeof(AVClient).GetMethod("StartListening", Private);
            Set(client, "_streamTask", Task.Run(() => (Task)listen.Invoke(client, new object[] { cts.Token })));

            Set(client, "_connected", true);
            typeof(AVClient).GetProperty("ConnectionState", Private).SetValue(client, AVClientConnectionState.Connected);
        }

        /// <summary>
        /// Ends the stream and closes the channel (AVClient.Stop only does this after a Start).
        /// </summary>
        public static void Disconnect(AVClient client)
        {
            typeof(AVClient).GetMethod("CleanupConnection", Private).Invoke(client, null);
            Set(client, "_connected", false);
        }

        // Every gRPC method of the engine's services and of the health service.
        private static string[] AllMethodNames() =>
            new[] { typeof(Torroren.Sdk.Event).Assembly, typeof(Grpc.Health.V1.Health).Assembly }
                .SelectMany(assembly => assembly.GetTypes())
                .SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
                .Where(field => typeof(IMethod).IsAssignableFrom(field.FieldType))
                .Select(field => ((IMethod)field.GetValue(null)).FullName)
                .Distinct()
                .ToArray();

        private static object Get(AVClient client, string field) => typeof(AVClient).GetField(field, Private).GetValue(client);

        private static void Set(AVClient client, string field, object value) => typeof(AVClient).GetField(field, Private).SetValue(client, value);
    }
}
