using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Win.Info;

namespace Utilizr.Vpn.OpenVpn
{
    /// <summary>
    /// Starts and stops openvpn.exe (from the "openvpn" folder beside the program).
    /// </summary>
    public static class ProcessManager
    {
        private const string LOG_CAT = "openvpn-process";

        public static string OpenVpnExePath => Path.Combine(AppInfo.AppDirectory, "openvpn", "openvpn.exe");

        /// <summary>
        /// Starts OpenVPN against the host with the CA file; returns the management port once it
        /// accepts connections. Throws TimeoutException when it does not within the timeout.
        /// </summary>
        public static int LaunchOpenVPN(string host, string caFilePath, string mode, int ovpnPort, int timeoutSeconds, string upScript, string downScript)
        {
            var args = new List<string> { "--client", "--dev", "tun", "--proto", mode, "--remote", host, ovpnPort.ToString(), "--ca", caFilePath, "--auth-user-pass", "--auth-nocache" };
            return Launch(args, upScript, downScript, timeoutSeconds, null);
        }

        /// <summary>
        /// Starts OpenVPN with a configuration file; returns the management port once it accepts connections.
        /// </summary>
        public static int LaunchOpenVPNWithConfig(string host, string configFile, string upScript, string downScript, int timeoutSeconds, string managementPwd, int ovpnPort, string mode)
        {
            var args = new List<string> { "--config", configFile, "--remote", host, ovpnPort.ToString(), "--proto", mode };
            return Launch(args, upScript, downScript, timeoutSeconds, managementPwd);
        }

        private static int Launch(List<string> args, string upScript, string downScript, int timeoutSeconds, string managementPwd)
        {
            // The OS picks a free loopback port. It is released again before OpenVPN binds it.
            int managementPort = GetFreePort();
            // The management interface listens on loopback only.
            args.AddRange(new[] { "--management", "127.0.0.1", managementPort.ToString() });
            if (!string.IsNullOrEmpty(managementPwd))
            {
                var pwdFile = Path.Combine(AppInfo.DataDirectory, "ovpn-management.txt");
                File.WriteAllText(pwdFile, managementPwd);
                // The file follows host and port as the optional third --management argument,
                // which OpenVPN reads as the password file.
                args.Add(pwdFile);
            }
            if (!string.IsNullOrEmpty(upScript) || !string.IsNullOrEmpty(downScript))
                args.AddRange(new[] { "--script-security", "2" });
            if (!string.IsNullOrEmpty(upScript))
                args.AddRange(new[] { "--up", upScript });
            if (!string.IsNullOrEmpty(downScript))
                args.AddRange(new[] { "--down", downScript });

            var psi = new ProcessStartInfo(OpenVpnExePath) { UseShellExecute = false, CreateNoWindow = true };
            foreach (var arg in args)
                psi.ArgumentList.Add(arg);

            Log.Info(LOG_CAT, "Starting OpenVPN, management port {0}", managementPort);
            // Disposing the Process object on return does not stop openvpn.exe, which keeps
            // running after a successful start.
            using var process = Process.Start(psi);

            var deadline = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            while (DateTime.UtcNow < deadline)
            {
                // Checked before the port, so an early exit reports its exit code instead of
                // running into the timeout.
                if (process.HasExited)
                    throw new InvalidOperationException($"OpenVPN exited with {process.ExitCode}");
                if (CanConnect(managementPort))
                    return managementPort;
                // Each round takes up to 500 ms to probe plus 250 ms of sleep, so the deadline is
                // checked about every 0.75 s.
                Thread.Sleep(250);
            }
            throw new TimeoutException("OpenVPN management interface did not start in time");
        }

        public static void StopAllOpenVPNProcesses() => ProcessHelper.StopAllProcessesByName(LOG_CAT, "openvpn", 5000);

        private static int GetFreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static bool CanConnect(int port)
        {
            try
            {
                using var client = new TcpClient();
                // Wait(500) bounds each probe. A refused connection faults the task and Wait
                // throws, which counts as not ready.
                return client.ConnectAsync(IPAddress.Loopback, port).Wait(500) && client.Connected;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
