/*
 * Detects and stops the WebShieldPlus filter driver that the legacy engine installs.
 * IsDriverInstalled requires three things: the driver file under System32\drivers, a successful
 * load through a COM helper, and an installed service. The progress-reporting Uninstall proceeds
 * only when all three hold. It then stops the service inside a DisableRedirectionFS scope and
 * reports progress 1.
 */
using Utilizr.Info;
using System;
using System.IO;
using Utilizr.Win.FileSystem;
using Utilizr.Win.Util;
using Ipc.Protos.Antivirus;
using Utilizr.Extensions;
using Utilizr.Win;
using Utilizr.Crypto;
using Utilizr.Logging;

namespace AntivirusLibrary.Legacy
{
    public class WebshieldFilterUninstaller
    {
		static readonly string _baseDir = Path.Combine(AppInfo.AppDirectory, "savapi");

		/// <summary>
		/// %windir% is expanded once, when the class's static fields are initialised.
		/// </summary>
		static readonly string _driverWinPath = Path.Combine(@"%windir%\System32\drivers".ExpandVars(), DRIVER_FILE_NAME);
        const string _logCat = "webshield-filter-uninstaller";
		const string DRIVER_FILE_NAME = "webshieldfilter.sys";

        public static string DriverName { get { return "WebShieldPlus"; } }

        public static bool IsDriverInstalled()
        {
            using (new DisableRedirectionFS())
            {
                if (!File.Exists(_driverWinPath))
                    return false;
            }

            string deviceName = @"\\.\" + WebshieldFilterUninstaller.DriverName + ".ctl";

            // The helper factory is disposed after the load check and before the service lookup.
            dynamic helperFactory = COMObject.CreateObject("HelperClient.HelperFactory");
            using (helperFactory)
            {
				dynamic helper = helperFactory.CreateHelper(DRIVER_FILE_NAME, DriverName);
				// A status of zero or below is treated as not installed.
				if (helper.EnsureDriverLoaded(deviceName).Status <= 0)
                    return false;
            }

            //Double-check that the driver is actually installed.
            if (!ServiceUtil.IsInstalled(DriverName))
                return false;
			
			return true;
        }

        /// <summary>
        /// On WinXp or earlier the path is savapi\drivers\&lt;arch&gt;\webshieldfilter.sys.
        /// Otherwise it is savapi\webshieldfilter.sys\&lt;os&gt;\&lt;arch&gt;\webshieldfilter.sys.
        /// For example, 64-bit Windows 11 keeps win10 and yields
        /// savapi\webshieldfilter.sys\win10\amd64\webshieldfilter.sys. In the switch, only Vista
        /// maps to win7.
        /// </summary>
        static string DriverSourceFile()
        {
            string osVersion = Platform.Is64BitOS ? "amd64" : "x86";
			string driverName = "webshieldfilter.sys";
            string osPath = "win10";

            switch (Platform.OSVersion)
            {
                case Utilizr.Info.OperatingSystem.WinVista:
                    osPath = "win7";
                    break;
                case Utilizr.Info.OperatingSystem.Win7:
                case Utilizr.Info.OperatingSystem.Win8:
                    osPath = "win10";
                    break;
                case Utilizr.Info.OperatingSystem.Win10:
                case Utilizr.Info.OperatingSystem.Win11:
                    osPath = "win10";
                    break;
            }

            string driverSourcePath;
            if (Platform.OSVersion <= Utilizr.Info.OperatingSystem.WinXp)
            {
                driverSourcePath = Path.Combine(_baseDir, "drivers", osVersion, DRIVER_FILE_NAME);
            }
            else
            {
                driverSourcePath = Path.Combine(_baseDir, driverName, osPath, osVersion, DRIVER_FILE_NAME);
            }

            return driverSourcePath;
        }

        /// <summary>
        /// This only stops the service and waits. A failure is logged and swallowed, so callers
        /// cannot tell whether the stop succeeded.
        /// </summary>
        public static void Uninstall()
        {
            try
            {
                ServiceUtil.StopServiceWait(DriverName);
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex);
            }
        }

        /// <summary>
        /// Returns without reporting any progress when the driver is not detected.
        /// </summary>
        public static void Uninstall(QualeRaHelper.DownloadInstallProgressDelegate progressCallback)
        {
            if (!IsDriverInstalled())
            {
                Log.Info(_logCat, "Not installed");
                return;
            }

            using (new DisableRedirectionFS())
            {
                Uninstall();
            }

            progressCallback?.Invoke(DownloadInstallProgressState.RemovingLegacyEngine, 1);
        }
    }
}
