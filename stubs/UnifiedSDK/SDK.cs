// Stand-in for the vendor's VPN SDK (UnifiedSDK.SDK). No engine, no pipes, no tunnel: it keeps the
// connection state in memory, raises StateChanged as the real SDK does when a tunnel comes up or
// goes down, and lists the locations of its configuration file (the path in the UNIFIEDSDK_CONFIG
// environment variable, else unifiedsdk.json beside this assembly), e.g.
// { "Locations": [ { "Name": "de-fra", "Description": "Frankfurt", "Country": "DE", "City": "Frankfurt", "Status": "ok" } ] }
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using UnifiedSDK.Core.Model;
using UnifiedSDK.Core.Model.Enums;
using UnifiedSDK.Core.Model.EventArgs;
using UnifiedSDK.Core.RPC;
using UnifiedSDK.Core.RPC.Bypass;
using UnifiedSDK.Core.RPC.RouteViaVpn;
using UnifiedSDK.Core.RPC.Vpn;

namespace UnifiedSDK
{
    public class SDK : IDisposable
    {
        private readonly object _lock = new object();
        private readonly ILogger _logger;
        private bool _initialised;
        private bool _disposed;
        private string _accessToken;
        private OperationalState _state = OperationalState.Disconnected;
        private bool _killSwitchEnabled;

        public event EventHandler<StateChangedEventArgs> StateChanged;
        public event EventHandler<ErrorOccurredEventArgs> ErrorOccurred;
        public event EventHandler<TrafficChangedEventArgs> TrafficChanged;

        public SDK(PipeOptions pipeOptions, MessageFormat messageFormat, ILogger logger = null, bool oneWay = false)
        {
            _logger = logger;
        }

        public Task<MethodResponse> InitializeAsync(InitializeRequest request)
        {
            if (string.IsNullOrEmpty(request?.CarrierId) || string.IsNullOrEmpty(request.DeviceId))
            {
                return Task.FromResult(Fail<MethodResponse>(ResponseResult.UNAUTHORIZED, "carrier and device id are required"));
            }
            _initialised = true;
            Write(LogLevel.Info, "initialised for carrier " + request.CarrierId);
            return Task.FromResult(new MethodResponse());
        }

        public Task<LoginResponse> LoginAsync(LoginRequest request)
        {
            if (!_initialised)
                return Task.FromResult(Fail<LoginResponse>(ResponseResult.SDK_NOT_INITIALIZED, "not initialised"));
            if (string.IsNullOrEmpty(request?.Token))
                return Task.FromResult(Fail<LoginResponse>(ResponseResult.UNAUTHORIZED, "no token"));

            _accessToken = Guid.NewGuid().ToString("N");
            return Task.FromResult(new LoginResponse { AccessToken = _accessToken });
        }

        public Task<MethodResponse> LogoutAsync(LogoutRequest request)
        {
            if (!_initialised)
                return Task.FromResult(Fail<MethodResponse>(ResponseResult.SDK_NOT_INITIALIZED, "not initialised"));
            _accessToken = null;
            return Task.FromResult(new MethodResponse());
        }

        public Task<GetLocationsResponse> GetLocationsAsync(GetLocationsRequest request)
        {
            var denied = Check<GetLocationsResponse>(request?.AccessToken);
            if (denied != null)
                return Task.FromResult(denied);

            var response = new GetLocationsResponse();
            foreach (var entry in ReadConfiguration())
            {
                response.Locations.Add(new Location
                {
                    Name = entry.Name,
                    Description = entry.Description,
                    Status = entry.Status ?? "ok",
                    Labels = new Labels { Country = entry.Country, City = entry.City },
                });
                response.VpnCustomLocations.Add(new VpnCustomLocation { Location = entry.Name });
            }
            return Task.FromResult(response);
        }

        public Task<GetCredentialsResponse> GetCredentialsAsync(GetCredentialsRequest request)
        {
            var denied = Check<GetCredentialsResponse>(request?.AccessToken);
            if (denied != null)
                return Task.FromResult(denied);

            var locations = ReadConfiguration();
            var entry = request.VpnNode switch
            {
                VpnCustomLocation custom => locations.FirstOrDefault(l => l.Name == custom.Location),
                // The first location that is available ("ok", as the wrapper reads the status).
                OptimalLocationNode => locations.FirstOrDefault(l => string.Equals(l.Status ?? "ok", "ok", StringComparison.OrdinalIgnoreCase)),
                _ => null,
            };
            if (entry == null)
                return Task.FromResult(Fail<GetCredentialsResponse>(ResponseResult.NOT_FOUND, "no such location"));

            return Task.FromResult(new GetCredentialsResponse
            {
                Credentials = new Credentials { Country = entry.Country },
            });
        }

        public Task<MethodResponse> StartVpnAsync(StartVpnRequest request)
        {
            var denied = Check<MethodResponse>(request?.AccessToken);
            if (denied != null)
                return Task.FromResult(denied);

            if (request.Credentials == null)
            {
                ErrorOccurred?.Invoke(this, new ErrorOccurredEventArgs { Error = SdkError.ConnectionFailed, Message = "no credentials" });
                return Task.FromResult(Fail<MethodResponse>(ResponseResult.NOT_FOUND, "no credentials"));
            }

            _killSwitchEnabled = request.EnableKillSwitch;
            SetState(OperationalState.Connecting);
            SetState(OperationalState.Connected);
            return Task.FromResult(new MethodResponse());
        }

        public Task<MethodResponse> StopVpnAsync(StopVpnRequest request)
        {
            if (!_initialised)
                return Task.FromResult(Fail<MethodResponse>(ResponseResult.SDK_NOT_INITIALIZED, "not initialised"));

            if (!(request?.KeepKillSwitchEnabled ?? false))
                _killSwitchEnabled = false;
            SetState(OperationalState.Disconnected);
            return Task.FromResult(new MethodResponse());
        }

        public Task<ConnectionStateResponse> GetConnectionStateAsync()
        {
            if (!_initialised)
                return Task.FromResult(Fail<ConnectionStateResponse>(ResponseResult.SDK_NOT_INITIALIZED, "not initialised"));
            lock (_lock)
            {
                return Task.FromResult(new ConnectionStateResponse { OperationalState = _state });
            }
        }

        public Task<BypassDomainsResponse> ConfigureBypassDomainsAsync(BypassDomainsRequest request)
        {
            return Task.FromResult(new BypassDomainsResponse { UpdateBypassDomains = Ready() });
        }

        public Task<RouteViaVpnDomainsResponse> ConfigureRouteViaVpnDomainsAsync(RouteViaVpnDomainsRequest request)
        {
            return Task.FromResult(new RouteViaVpnDomainsResponse { UpdateRouteViaVpnDomains = Ready() });
        }

        public Task EnableKillSwitchAsync()
        {
            _killSwitchEnabled = true;
            return Task.CompletedTask;
        }

        public Task DisableKillSwitchAsync()
        {
            _killSwitchEnabled = false;
            return Task.CompletedTask;
        }

        public Task<bool> GetKillSwitchStateAsync()
        {
            return Task.FromResult(_killSwitchEnabled);
        }

        public void Dispose()
        {
            _disposed = true;
            _initialised = false;
        }

        private void SetState(OperationalState state)
        {
            lock (_lock)
            {
                if (_state == state)
                    return;
                _state = state;
            }
            Write(LogLevel.Info, "state " + state);
            StateChanged?.Invoke(this, new StateChangedEventArgs { State = state });
        }

        private MethodResponse Ready()
        {
            return _initialised ? new MethodResponse() : Fail<MethodResponse>(ResponseResult.SDK_NOT_INITIALIZED, "not initialised");
        }

        private T Check<T>(string accessToken) where T : MethodResponse, new()
        {
            if (_disposed || !_initialised)
                return Fail<T>(ResponseResult.SDK_NOT_INITIALIZED, "not initialised");
            if (_accessToken == null || accessToken != _accessToken)
                return Fail<T>(ResponseResult.UNAUTHORIZED, "not logged in");
            return null;
        }

        private static T Fail<T>(ResponseResult result, string message) where T : MethodResponse, new()
        {
            return new T { Result = result, Message = message };
        }

        private void Write(LogLevel level, string message)
        {
            _logger?.Write(level, message);
        }

        private static List<ConfiguredLocation> ReadConfiguration()
        {
            var path = Environment.GetEnvironmentVariable("UNIFIEDSDK_CONFIG");
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(AppContext.BaseDirectory, "unifiedsdk.json");
            if (!File.Exists(path))
                return new List<ConfiguredLocation>();

            var config = JsonSerializer.Deserialize<Configuration>(File.ReadAllText(path));
            return config?.Locations ?? new List<ConfiguredLocation>();
        }

        private class Configuration
        {
            public List<ConfiguredLocation> Locations { get; set; }
        }

        private class ConfiguredLocation
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public string Country { get; set; }
            public string City { get; set; }
            public string Status { get; set; }
        }
    }
}
