/*
 * Removes the legacy scanning engine's on-access driver and detects whether its WebShieldPlus
 * driver services are still present. Uninstall first checks that the engine directory holds files,
 * then reports progress and calls UninstallOADriver. That method records through
 * IsDriverServiceInstalled whether a reboot will be needed, then runs amsutil.exe from the engine
 * directory, passing the setup log path. IsDriverServiceInstalled queries both driver services
 * with sc and compares the MD5 of each installed driver file with the bundled copy. The driver
 * service name comes from WebshieldFilterUninstaller.
 */
using System;
using System.IO;
using Utilizr;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Win.FileSystem;
using Utilizr.Win.Util;
using System.Linq;
using Ipc.Protos.Antivirus;

namespace AntivirusLibrary.Legacy
{
    public static class SavapiUninstaller
    {
        /// <summary>
        /// Both paths sit inside the same engine directory that SavapiDirectory returns, and
        /// amsutil.exe receives the log path as the argument after -dodriverinst.
        /// </summary>
        private static readonly string _amsUtil = Path.Combine(AppInfo.AppDirectory, "savapi", "amsutil.exe");
        private static readonly string _amsSetupLog = Path.Combine(AppInfo.AppDirectory, "savapi", "amssetup.log");
        const string _logCat = "savapi-uninstaller";

        public static string SavapiDirectoryName { get; } = "savapi";
        public static string SavapiDirectory
        {
            get { return Path.Combine(AppInfo.AppDirectory, SavapiDirectoryName); }
        }

        /// <summary>
        /// True only when the engine directory exists and has at least one file directly inside it.
        /// Files in subdirectories alone do not count, because GetFiles without a search option
        /// lists the top level only.
        /// </summary>
        public static bool IsEngineInstalled
        {
            get 
            {
                if (!Directory.Exists(SavapiDirectory))
                    return false;
                return Directory.GetFiles(SavapiDirectory).Length > 0;
            }
        }

        /// <summary>
        /// When the engine is absent this returns without reporting any progress. Otherwise it
        /// reports 0, attempts the driver uninstall, and reports 0.5 even if that attempt threw,
        /// since the exception is only logged. The reboot flag is discarded.
        /// </summary>
        internal static void Uninstall(QualeRaHelper.DownloadInstallProgressDelegate progressCallback)
        {
            if (!IsEngineInstalled)
            {
                Log.Info(_logCat, "Engine not present.");
                return;
            }

            progressCallback?.Invoke(DownloadInstallProgressState.RemovingLegacyEngine, 0);

            try
            {
                bool _;
                UninstallOADriver(out _);
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex);
            }

            progressCallback?.Invoke(DownloadInstallProgressState.RemovingLegacyEngine, 0.5);
        }

        /// <summary>
        /// requiresReboot reflects the driver state before amsutil runs, and stays false if the
        /// check throws. When amsutil.exe is missing, the method returns after the check without
        /// running anything.
        /// </summary>
        public static void UninstallOADriver(out bool requiresReboot)
        {
            requiresReboot = false;

            try
            {
                requiresReboot = IsDriverServiceInstalled();
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }

            if (!File.Exists(_amsUtil))
                return;

            Log.Info(_logCat, "Running OA driver uninstaller...");
            // The error output, standard output and exit code are only logged. A non-zero exit
            // code neither throws nor changes requiresReboot.
            var cmdOut = Shell.Exec(_amsUtil, ["-dodriverinst", _amsSetupLog]);

            Log.Info(_logCat, cmdOut.ErrorOutput + "\n" + cmdOut.Output);
            Log.Info(_logCat, "Exit code: " + cmdOut.ExitCode);
        }

        /// <summary>
        /// Returns true only when sc reports both the WebShieldPlus and WebShieldPlusDevices
        /// services and no installed driver file's hash differs from its bundled copy.
        /// </summary>
        public static bool IsDriverServiceInstalled()
        {
            var queryRes = Shell.Exec("sc", ["query", WebshieldFilterUninstaller.DriverName]);
            // A null Output counts as not installed, and a match is any output line that contains
            // the name as a substring.
            var isInstalled = queryRes.Output?.Split('\n')?.Any(i => i.Contains(WebshieldFilterUninstaller.DriverName)) ?? false;
            Log.Info(_logCat, WebshieldFilterUninstaller.DriverName + " is installed: " + isInstalled);
            Console.WriteLine(WebshieldFilterUninstaller.DriverName + " is installed: " + isInstalled);
            
            if (queryRes.ExitCode != 0 || !isInstalled)
                return false;

            var queryDevicesRes = Shell.Exec("sc", ["query", "WebShieldPlusDevices"]);
            var isDevicesInstalled = queryDevicesRes.Output?.Split('\n')?.Any(i => i.Contains("WebShieldPlusDevices")) ?? false;
            Log.Info(_logCat, "WebShieldPlusDevices is installed: " + isDevicesInstalled);
            Console.WriteLine("WebShieldPlusDevices is installed: " + isDevicesInstalled);

            if (queryDevicesRes.ExitCode != 0 || !isDevicesInstalled)
                return false;


            // A fixed Windows path is used if the folder lookup returns null or empty.
            var windows = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows);
            if (string.IsNullOrEmpty(windows))
                windows = @"C:\Windows";

            try
            {
                var driversToCheck = new[] { WebshieldFilterUninstaller.DriverName, "WebShieldPlusDevices" };
                string osVersion = Platform.IsWin8AndHigher ? "win10" : "win7";
                string osBitVersion = Platform.Is64BitOS ? "x64" : "x86";
                string baseDir = Path.Combine(windows, "System32", "drivers");
                // For example, on 64-bit Windows 10, WebShieldPlus.sys in System32\drivers is
                // hashed against savapi\drivers\x64\win10\WebShieldPlus.sys. A driver whose
                // installed file is missing is skipped rather than failing the check.
                foreach (var drvName in driversToCheck)
                {
                    using(new DisableRedirectionFS())
                    {
                        var driverPath = Path.Combine(baseDir, drvName + ".sys");
                        if (!File.Exists(driverPath))
                        {
                            Log.Info(_logCat, drvName + " file not present at: " + driverPath);
                            continue;
                        }

                        // A missing bundled file makes ReadAllBytes throw, so control goes to the
                        // catch below and the method still returns true.
                        var installedMd5 = Utilizr.Crypto.Hash.MD5(File.ReadAllBytes(driverPath));
                        var data = new[] { AppInfo.AppDirectory, "savapi", "drivers", osBitVersion, osVersion, drvName + ".sys" };
                        var sourceMd5 = Utilizr.Crypto.Hash.MD5(File.ReadAllBytes(Path.Combine(data)));
                        Log.Info(_logCat, $"Driver MD5 compare. Installed: {installedMd5} Expected: {sourceMd5}");

                        if (installedMd5 != sourceMd5)
                            return false;
                    }
                }
            }
            catch(Exception ex)
            {
                //Log here, but still return true so that we don't get stuck in a broken
                //install state.
                Log.Exception(ex, "Failed MD5 check");
            }

            return true;
        }

    }
}
