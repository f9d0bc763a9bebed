using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using VPN;
using vpn.wrapper;
using Xunit;

namespace FrontEnd.Tests.Vpn
{
    /// <summary>
    /// Runs PangoVpnProvider over the real PangoSdkWrapper and the UnifiedSDK stand-in, whose
    /// location list comes from a configuration file the test writes. The engine process is
    /// started by Windows calls (CreateProcess into a job object), so the test hands the runner a
    /// child process of its own as the running engine.
    /// </summary>
    public class PangoVpnProviderTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "vpn-tests-" + Guid.NewGuid().ToString("N"));
        private readonly Process _engine;
        private readonly PangoSdkWrapper _wrapper;
        private readonly PangoVpnProvider _provider = new PangoVpnProvider();
        private readonly List<string> _states = new List<string>();

        public PangoVpnProviderTests()
        {
            Directory.CreateDirectory(_dir);
            var config = Path.Combine(_dir, "unifiedsdk.json");
            // The first location is unavailable, so the fastest location is not simply the first.
            File.WriteAllText(config, @"{ ""Locations"": [
                { ""Name"": ""nl-ams"", ""Description"": ""Amsterdam"", ""Country"": ""NL"", ""City"": ""Amsterdam"", ""Status"": ""offline"" },
                { ""Name"": ""de-fra"", ""Description"": ""Frankfurt"", ""Country"": ""DE"", ""City"": ""Frankfurt"", ""Status"": ""ok"" } ] }");
            // Environment variables are process-wide, so Dispose clears this one again.
            Environment.SetEnvironmentVariable("UNIFIEDSDK_CONFIG", config);

            _wrapper = new PangoSdkWrapper(new PangoSDKConfig(_dir, "Tests_VPN"), enableLogging: false);
            // Credentials are supplied whenever the wrapper asks for them, so no sign-in step is
            // needed.
            _wrapper.CredentialsRequired += (s, e) => e.Credential = new JWTCredential { Jwt = "jwt", CarrierId = "carrier" };

            // The child process lives 300 seconds, which outlasts a test. Dispose kills it.
            _engine = Process.Start(new ProcessStartInfo("sleep", "300") { UseShellExecute = false });
            // These private fields are reached by name. If either is renamed, GetField returns
            // null and the constructor throws.
            var runner = typeof(PangoSdkWrapper).GetField("_sdkRunner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_wrapper);
            runner.GetType().GetField("_pangoProcess", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(runner, _engine);

            // The handlers record events in order, so the assert can check the sequence
            // Connecting, Connected, Disconnected.
            _provider.Connecting += (s, host, error, context) => _states.Add("Connecting " + host);
            _provider.Connected += (s, host, error, context) => _states.Add("Connected " + host);
            _provider.Disconnected += (s, host, error, context) => _states.Add("Disconnected " + host);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("UNIFIEDSDK_CONFIG", null);
            // Kill throws InvalidOperationException once the process has already exited, and that
            // case is ignored.
            try { _engine.Kill(); } catch (InvalidOperationException) { }
            _engine.Dispose();
            Directory.Delete(_dir, true);
        }

        [Fact]
        public async Task ConnectsToAListedLocationReportsTheStatesAndDisconnects()
        {
            await _provider.Initialise(_wrapper);
            await ((ISDKWrapper)_wrapper).RefreshLocations();
            // Only the location whose status is "ok" is listed.
            var location = Assert.Single(_wrapper.Locations);
            // nl-ams is offline, so de-fra is the only location listed.
            Assert.Equal(("de-fra", "DE", "Frankfurt"), (location.Id, location.CountryCode, location.City));

            // Connect returns the country code of the server it joined.
            var country = await _provider.Connect(new PangoConnectionStartParams(new ConnectInfo(location)));

            Assert.Equal("DE", country);
            Assert.True(_provider.IsConnected);
            Assert.Equal("de-fra", _provider.CurrentServer);

            await Task.Run(() => _provider.Disconnect());

            Assert.False(_provider.IsConnected);
            Assert.Equal(new[] { "Connecting de-fra", "Connected de-fra", "Disconnected de-fra" }, _states);
        }

        [Fact]
        public async Task FastestLocationLetsTheServicePickTheServer()
        {
            await _provider.Initialise(_wrapper);

            // The fastest location names no server. With nl-ams offline, the service picks de-fra,
            // hence "DE".
            var country = await _provider.Connect(new PangoConnectionStartParams(new ConnectInfo(LocationWrapper.FastestLocation())));

            Assert.Equal("DE", country);
            Assert.True(_provider.IsConnected);
        }

        [Fact]
        public async Task ArmedKillSwitchOutlivesTheTunnelUntilDisabled()
        {
            await _provider.Initialise(_wrapper);
            // The kill switch is enabled before connecting, so it stays armed and enabled after
            // the tunnel closes.
            await _provider.EnableKillSwitch();
            await _provider.Connect(new PangoConnectionStartParams(new ConnectInfo(LocationWrapper.FastestLocation()) { EnableKillswitch = true }));

            await Task.Run(() => _provider.Disconnect());

            var afterDisconnect = await _provider.GetKillSwitchState();
            Assert.True(afterDisconnect.IsArmed);
            Assert.True(afterDisconnect.IsEnabled);

            await _provider.DisableKillSwitch(false);

            var afterDisable = await _provider.GetKillSwitchState();
            Assert.False(afterDisable.IsArmed);
            Assert.False(afterDisable.IsEnabled);
        }

        [Fact]
        public async Task ConnectWithASessionTheServiceNoLongerAcceptsFails()
        {
            await _provider.Initialise(_wrapper);
            // Replacing the private access token with a value the service rejects makes Connect
            // throw, and it must leave the provider disconnected.
            typeof(PangoSdkWrapper).GetField("_accessToken", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_wrapper, "expired");

            await Assert.ThrowsAnyAsync<PangoSDKException>(
                () => _provider.Connect(new PangoConnectionStartParams(new ConnectInfo(LocationWrapper.FastestLocation()))));

            Assert.False(_provider.IsConnected);
        }

        [Fact]
        public async Task ConnectingWithNoLocationFailsAndNothingConnects()
        {
            await _provider.Initialise(_wrapper);

            // ThrowsAsync requires exactly this exception type, not a subclass. An empty
            // LocationWrapper must fail before any state event, even Connecting.
            var error = await Assert.ThrowsAsync<NullReferenceException>(
                () => _provider.Connect(new PangoConnectionStartParams(new ConnectInfo(new LocationWrapper()))));

            Assert.Contains("Failed to find location", error.Message);
            Assert.False(_provider.IsConnected);
            Assert.Empty(_states);
        }
    }
}
