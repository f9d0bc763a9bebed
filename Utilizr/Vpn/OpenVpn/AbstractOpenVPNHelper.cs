using System;
using System.Threading.Tasks;
using Utilizr.Logging;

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
    /// Runs OpenVPN work on the thread pool; subclasses do the launching.
    /// </summary>
    public abstract class AbstractOpenVPNHelper
    {
        protected abstract void ConnectWorkWithCA(string host, string caFilePath, string mode, int ovpnPort, ConnectWorkCallback callback);

        protected abstract void ConnectWorkWithConfig(string host, string configFile, string mode, int ovpnPort, string managementPwd, ConnectWorkCallback callback);

        protected abstract void KillAllOpenVPNConnectionsWork(KillConnectionCallback callback);

        public Task Connect(string host, string caFilePath, string mode, int ovpnPort, ConnectWorkCallback callback)
            => Run(() => ConnectWorkWithCA(host, caFilePath, mode, ovpnPort, callback));

        public Task ConnectWithConfig(string host, string configFile, string mode, int ovpnPort, string managementPwd, ConnectWorkCallback callback)
            => Run(() => ConnectWorkWithConfig(host, configFile, mode, ovpnPort, managementPwd, callback));

        public Task KillAllOpenVPNConnections(KillConnectionCallback callback)
            => Run(() => KillAllOpenVPNConnectionsWork(callback));

        private static Task Run(Action work)
        {
            return Task.Run(() =>
            {
                try
                {
                    work();
                }
                catch (Exception ex)
                {
                    Log.Exception("openvpn", ex);
                }
            });
        }
    }
}
