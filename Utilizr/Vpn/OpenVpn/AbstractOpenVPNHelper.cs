using System;

namespace Utilizr.Vpn.OpenVpn
{
    /// <summary>
    /// What a connect attempt reports: the management port OpenVPN listens on (-1 when it failed).
    /// </summary>
    public class CallbackHandlerArgs
    {
        public int Port { get; set; } = -1;
        public string ManagementPwd { get; set; }
    }

    public delegate void ConnectWorkCallback(CallbackHandlerArgs args, Exception error);

    public delegate void KillConnectionCallback(Exception error);

    /// <summary>
    /// OpenVPN work a subclass does: launching and killing the processes.
    /// </summary>
    public abstract class AbstractOpenVPNHelper
    {
        protected abstract void ConnectWorkWithCA(string host, string caFilePath, string mode, int ovpnPort, ConnectWorkCallback callback);

        protected abstract void ConnectWorkWithConfig(string host, string configFile, string mode, int ovpnPort, string managementPwd, ConnectWorkCallback callback);

        protected abstract void KillAllOpenVPNConnectionsWork(KillConnectionCallback callback);
    }
}
