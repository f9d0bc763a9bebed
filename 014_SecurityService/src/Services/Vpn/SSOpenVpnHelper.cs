/*
 * Starts and stops OpenVPN processes through ProcessManager and reports each outcome to the
 * caller's callback. Before each connect attempt it moves the VPN DNS address to the front of the
 * interface's nameserver list in the registry, at most once per instance. Connect and kill
 * failures are caught, logged and handed to the callback with the exception rather than thrown.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using Utilizr.Logging;
using Utilizr.Vpn.OpenVpn;
using static SecurityService.Strings;

namespace SecurityService.Services.Vpn
{
	public class SSOpenVpnHelper : AbstractOpenVPNHelper
	{
		const string LOG_CAT = "openvpn-helper";

		private string _upScript;
		private string _downScript;
		/// <summary>
		/// Set only after the registry write succeeds, so a missing key, an absent address or an
		/// error leaves it false and the reorder is retried on the next connect.
		/// </summary>
		private bool _dnsPrioritySet;

		public SSOpenVpnHelper(string upScript = null, string downScript = null)
		{
			_upScript = upScript;
			_downScript = downScript;
		}

		protected override void ConnectWorkWithCA(string host, string caFilePath, string mode, int ovpnPort, ConnectWorkCallback callback)
		{
			Exception exc = null;

			// Stays -1 when the launch throws, so the callback then gets -1 together with the
			// exception.
			int actualPort = -1;

			// Runs before the launch and swallows its own errors, so a DNS problem never blocks
			// the connect.
			PrioritiseVpnDns();
			try
			{
				int launchTimeoutSeconds = 30;

				Log.Info(LOG_CAT, $"{Connecting} host={host} mode={mode} timeout={launchTimeoutSeconds}s upScript={_upScript} downScript={_downScript}");
				actualPort = ProcessManager.LaunchOpenVPN(host, caFilePath, mode, ovpnPort, launchTimeoutSeconds, _upScript, _downScript);
			}
			catch (Exception ex)
			{
				exc = ex;
				Log.Exception(LOG_CAT, ex, FailedAsTryingToConnect);
			}

			callback?.Invoke(new CallbackHandlerArgs() { Port = actualPort }, exc);
		}

		protected override void ConnectWorkWithConfig(string host, string configFile, string mode, int ovpnPort, string managementPwd,
			ConnectWorkCallback callback)
		{
			Exception exc = null;

			int actualPort = -1;

			PrioritiseVpnDns();
			try
			{
				Log.Info(LOG_CAT, $"{Connecting} host={host} config={configFile} port={ovpnPort} mode={mode} upScript={_upScript} downScript={_downScript}");
				actualPort = ProcessManager.LaunchOpenVPNWithConfig(host, configFile, _upScript, _downScript, 30, managementPwd, ovpnPort, mode);
			}
			catch (Exception ex)
			{
				exc = ex;
				Log.Exception(LOG_CAT, ex, FailedAsTryingToConnect);
			}

			callback?.Invoke(new CallbackHandlerArgs() { Port = actualPort, ManagementPwd = managementPwd }, exc);
		}

		protected override void KillAllOpenVPNConnectionsWork(KillConnectionCallback callback)
		{

			Exception exc = null;

			try
			{
				Log.Info(LOG_CAT, KillingAllOpenVpnProcesses);
				ProcessManager.StopAllOpenVPNProcesses();
			}
			catch (Exception ex)
			{
				// Here the exception is handed to the callback, as in the connect paths.
				exc = ex;
				Log.Exception(LOG_CAT, ex, FailedAsTryingToConnect);
			}

			callback?.Invoke(exc);
		}

		private void PrioritiseVpnDns()
		{
			if (_dnsPrioritySet)
				return;

			try
			{
				using var iface = Registry.LocalMachine.OpenSubKey(InterfacesRegKey, true);
				if (iface == null) return;

				// A missing or non-multi-string value yields null here, so ToList throws and the
				// catch below logs it without setting the flag.
				var nameServer = iface.GetValue(NameserverKey) as string[];

				var list = nameServer.ToList();
				if (!list.Remove(VpnDnsIp))
					return;

				list.Insert(0, VpnDnsIp);

				iface.SetValue(NameserverKey, list.ToArray(), RegistryValueKind.MultiString);
			}
			catch (Exception ex)
			{
				Log.Exception(LOG_CAT, ex, FailedAsTryingToConnect);
				return;
			}

			_dnsPrioritySet = true;
		}
	}
}
