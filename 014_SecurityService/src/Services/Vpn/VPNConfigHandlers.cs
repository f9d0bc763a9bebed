/*
 * Supplies connection credentials and an OpenVPN config file by asking the app's VPN service
 * provider, writing the config to disk for the caller.
 */
using System.IO;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Vpn;

namespace SecurityService.Services.Vpn
{
	public static class VpnConfigHandlers
	{
		public static UserPass UserPassHandler(ConnectionType connectionType)
		{
			Log.Info("Got userpass");
			return SSApp.AppState.VpnServiceProvider.GetUserPass(connectionType);
		}

		public static string OvpnConfigFileHandler()
		{
			string localFile = Path.Combine(AppInfo.DataDirectory, Strings.TempFile);

			AppInfo.AppProduct product = AppInfo.AppProduct.EssentialsAndroid | AppInfo.AppProduct.EssentialsWindows;
			var config = SSApp.AppState.VpnServiceProvider.GetOpenVpnConfig(product);
			// Overwrites the same temp file each call and returns its path.
			File.WriteAllText(localFile, config);
			return localFile;
		}
	}
}
