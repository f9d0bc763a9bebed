using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace vpn.wrapper
{
    public interface ISDKWrapper : IDisposable
    {
        /// <summary>
        /// Occurs when data transfer statistics
        /// is updated.
        /// </summary>
        event EventHandler<TrafficEventWrapper> DataTransferUpdate;
        /// <summary>
        /// Occurs when VPN connection status has been changed.
        /// </summary>
        event EventHandler<ConnectionStatus> VpnConnectionStatusChanged;
        /// <summary>
        /// Occurs when user is logged in.
        /// </summary>
        event EventHandler LoggedIn;
        /// <summary>
        /// Occurs when user is logged out.
        /// </summary>
        event EventHandler LoggedOut;
        /// <summary>
        /// Occurs when user sign in is failed.
        /// </summary>
        event EventHandler AuthenticationError;
        /// <summary>
        /// Occurs when available VPN locations list is refreshed.
        /// </summary>
        event EventHandler LocationsRefreshed;
        /// <summary>
        /// Raised for SDK errors. The provider passes each one on as ConnectError, tagged with the
        /// last attempted location.
        /// </summary>
        event EventHandler<SdkErrorWrapper> ErrorRaised;
        event EventHandler<RequestCredentialsEventArgs> CredentialsRequired;

        ReadOnlyObservableCollection<LocationWrapper> Locations { get; }
        bool Initialised { get; }

        Task InitialiseSDK();
        Task Login(ICredential credential);
        Task Logout();
        /// <summary>
        /// Returns a proxy URI string, which the provider hands back to its own caller unchanged.
        /// </summary>
        Task<string> Connect(ConnectInfo connectInfo);
        Task Disconnect(DisconnectInfo disconnectInfo);
        Task RefreshLocations();
        Task RefreshLocations(ConnectProtocol protocol, ConnectTransport transport);
        ConnectionStatus CurrentStatus { get; }
        /// <summary>
        /// Null when no location is connected. In that case the provider falls back to the last
        /// attempted location.
        /// </summary>
        LocationWrapper? ConnectedLocation();
        Task UninstallThirdPartyServices();
        Task EnableKillswitch();
        Task DisableKillswitch();
        Task<bool> GetKillswitchState();
        Task PrepareForSoftwareUpdate();
        Task AbortSoftwareUpdate();
        Task<bool> HasPreviousConnection();
        Task Shutdown();
    }
}
