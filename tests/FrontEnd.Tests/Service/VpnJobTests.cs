using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Ipc.Protos.Vpn;
using SecurityService;
using vpn.wrapper;
using Xunit;

namespace FrontEnd.Tests.Service
{
    /// <summary>
    /// VPN connect and disconnect through the Vpn service, the service's VPN controller and the
    /// vendor SDK stand-in. The SDK's engine process is a placeholder process, as in 016's tests:
    /// the SDK would otherwise be downloaded and installed first.
    /// </summary>
    [Collection(FrontEnd.Tests.Utilizr.UtilizrGlobals.Name)]
    public class VpnJobTests : IDisposable
    {
        /// <summary>
        /// Per-instance folder, given to the SDK as its data folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ss-vpn-" + Guid.NewGuid().ToString("N"));
        private readonly Process _engine;
        /// <summary>
        /// Every instance shares one path. The file is written before each test and deleted after
        /// it.
        /// </summary>
        private static readonly string ConfigFile = Path.Combine(AppContext.BaseDirectory, "unifiedsdk.json");

        public VpnJobTests()
        {
            Directory.CreateDirectory(_dir);
            // The stand-in's own configuration file beside the test binaries (016's tests point the
            // UNIFIEDSDK_CONFIG variable elsewhere while they run; both list this location).
            File.WriteAllText(ConfigFile, @"{ ""Locations"": [ { ""Name"": ""de-fra"", ""Description"": ""Frankfurt"", ""Country"": ""DE"", ""City"": ""Frankfurt"", ""Status"": ""ok"" } ] }");
            // "sleep 300" gives a live process for the runner to hold. It needs sleep on the path
            // and ends by itself after 300 seconds.
            _engine = Process.Start(new ProcessStartInfo("sleep", "300") { UseShellExecute = false });
        }

        public void Dispose()
        {
            File.Delete(ConfigFile);
            // Kill throws InvalidOperationException when the process has already exited, and that
            // case needs nothing more.
            try { _engine.Kill(); } catch (InvalidOperationException) { }
            _engine.Dispose();
            Directory.Delete(_dir, true);
        }

        [Fact]
        public async Task ConnectThenDisconnect()
        {
            await using var host = await ServiceHost.StartAsync();
            var wrapper = new PangoSdkWrapper(new PangoSDKConfig(_dir, "Tests_VPN"), enableLogging: false);
            wrapper.CredentialsRequired += (s, e) => e.Credential = new JWTCredential { Jwt = "jwt", CarrierId = "carrier" };
            // The runner's private process field is swapped for the sleep process. A renamed field
            // makes GetField return null and the test throw here.
            var runner = typeof(PangoSdkWrapper).GetField("_sdkRunner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wrapper);
            runner.GetType().GetField("_pangoProcess", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(runner, _engine);
            await SSApp.PangoVpnProvider.Initialise(wrapper);
            // Locations are loaded before connecting, because the connect request names one of
            // them by id.
            await ((ISDKWrapper)wrapper).RefreshLocations();
            var client = new Ipc.Protos.Vpn.Vpn.VpnClient(host.Channel);

            var connected = await client.ConnectAsync(new ConnectRequest { Server = new ServerLocation { Id = "de-fra", CountryCode = "DE", City = "Frankfurt" } });

            Assert.True(connected.WasSuccessful, connected.ErrorMessage);
            Assert.Equal("DE", connected.CountryCode);
            Assert.Equal("de-fra", host.AppState.UIState.LastConnectedVpnServerId);

            var disconnected = await client.DisconnectAsync(new DisconnectRequest());

            Assert.True(disconnected.WasSuccessful, disconnected.ErrorMessage);
            Assert.False(host.AppState.VpnController.IsConnected);
        }

        [Fact]
        public async Task ConnectingToAServerNotListedFails()
        {
            await using var host = await ServiceHost.StartAsync();
            var client = new Ipc.Protos.Vpn.Vpn.VpnClient(host.Channel);

            // "xx-none" is not in the locations file written for these tests.
            var result = await client.ConnectAsync(new ConnectRequest { Server = new ServerLocation { Id = "xx-none" } });

            Assert.False(result.WasSuccessful);
            Assert.False(string.IsNullOrEmpty(result.ErrorMessage));
            Assert.False(host.AppState.VpnController.IsConnected);
        }
    }
}
