using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using Ipc.Protos.SSApp;
using MibeRex;
using MibeRex.Common;
using Microsoft.Extensions.Logging.Abstractions;
using Utilizr.Info;
using AvLibrary = global::AntivirusLibrary.Antivirus;
using EngineHost = global::AvEngine.EngineHost;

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

        // Put together at run time so that no test file holds the test string.
        public static readonly string Eicar = string.Concat(@"X5O!P%@AP[4\PZX54(P^)7CC)7}$EIC", "AR-STANDARD-ANTIV", "IRUS-TEST-FILE!$H+H*");

        /// <summary>
        /// Starts the engine stand-in with its socket and data in <paramref name="root"/>, and a client
        /// connected to it.
        /// </summary>
        public static async Task<(EngineHost Engine, AVClient Client)> StartEngine(string root, params string[] watchFolders)
        {
            Directory.CreateDirectory(root);
            var socket = Path.Combine(root, "engine.sock");
            var engine = await EngineHost.StartAsync(socket, Path.Combine(root, "engine-data"), watchFolders);
            var client = new AVClient(NullLogger<AVClient>.Instance);
            Connect(client, socket);
            return (engine, client);
        }

        /// <summary>
        /// Disconnects and disposes the client, stops the engine and deletes <paramref name="root"/>.
        /// </summary>
        public static async Task StopEngine(string root, EngineHost engine, AVClient client)
        {
            if (client != null)
                Disconnect(client);
            client?.Dispose();
            if (engine != null)
                await engine.DisposeAsync();
            Directory.Delete(root, true);
        }

        /// <summary>
        /// 001's Antivirus with <paramref name="preferences"/>, handed <paramref name="client"/>: it
        /// would start its own (behind the licence check, on the engine's fixed socket path). 001
        /// treats the engine as installed when its folder beside the app holds files, so one is put there.
        /// </summary>
        public static AvLibrary Antivirus(AVClient client, UserPreferences preferences)
        {
            var engineDir = Path.Combine(AppInfo.AppDirectory, "SecurityService");
            Directory.CreateDirectory(engineDir);
            File.WriteAllText(Path.Combine(engineDir, "engine.installed"), "");
            var antivirus = new AvLibrary(null, preferences,
                () => new AntivirusLibrary.Realtime.RealtimePermissionsInfo(true, DateTime.UtcNow.AddDays(30)),
                () => new AntivirusLibrary.WebShield.WebShieldPermissionsInfo(true, true, "account"),
                _ => { }, new Ipc.Protos.SSApp.Account(), 0);
            typeof(AvLibrary).GetField("_avClient", Private)!.SetValue(antivirus, client);
            return antivirus;
        }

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
