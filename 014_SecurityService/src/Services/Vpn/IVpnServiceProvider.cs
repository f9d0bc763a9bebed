/*
 * Contract for a VPN backend, picked from the two ServiceProvider values. It covers installation
 * with progress reporting, login and scheduled server fetches, credentials and OpenVPN config,
 * server checks, and kill switch control. The install-progress delegate is nested in the
 * interface, so it is referenced as IVpnServiceProvider.InstallProgressDelegate. PostLoginRequests
 * and FetchServersForSchedule return arrays, so callers get a separate task for each request.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ipc.Protos.Vpn;
using Utilizr.Vpn;

// ReSharper disable once CheckNamespace
namespace SecurityService.Services.Vpn
{
    public enum ServiceProvider
    {
        Dalrotia,
        Pango
    }

    public interface IVpnServiceProvider
    {
        event EventHandler LocationsUpdated;
        event InstallProgressDelegate InstallProgressChanged;

        ServiceProvider ServiceProvider { get; }
        bool IsOnDisk(string appVersion);
        bool IsInstalled { get; }
        bool IsInstalledAndInitialised { get; }

        Task[] PostLoginRequests();
        Task[] FetchServersForSchedule();

        Task RequestFreshVpnCredentials();
        UserPass GetUserPass(ConnectionType connectionType);
        string GetOpenVpnConfig(Utilizr.Info.AppInfo.AppProduct product);

        /// <summary>
        /// forceUpdate defaults to false, so callers that omit it request an ordinary check.
        /// </summary>
        Task RequestServersCheck(vpn.wrapper.ConnectProtocol protocol, vpn.wrapper.ConnectTransport transport, bool forceUpdate = false);
        IList<ServerLocation> CurrentServers();

        bool PreConnectAttempt(Action<Exception> errorCallback, KillSwitchState killSwitchState);

        Task InstallAsync();
        Task PrepareForSoftwareUpdate();
        
        Task<KillSwitchState> GetKillSwitchState();
        Task EnableKillSwitch();
        /// <summary>
        /// With no argument, keepArmedForNextConnection is false.
        /// </summary>
        Task DisableKillSwitch(bool keepArmedForNextConnection = false);

        Task<bool> HasPreviousConnection();

        public delegate void InstallProgressDelegate(VpnInstallProgressState progressType, double progress);
    }
}
