using System;
using System.IO;
using System.Threading.Tasks;
using Utilizr;
using Utilizr.Logging;
using Utilizr.Win.Util;

namespace vpn.wrapper
{
    /// <summary>
    /// Registers the SDK's network filter driver (used for split tunnelling) as a kernel driver
    /// service, and removes it again.
    /// </summary>
    public class NetFilterInstall
    {
        private readonly string _driverName;
        private readonly string _driverPath;

        public NetFilterInstall(string driverName, string sdkPath)
        {
            _driverName = driverName;
            // The driver file sits in the SDK folder and is named after the driver. For example,
            // driver "x_nf" gives sdkPath\x_nf.sys.
            _driverPath = Path.Combine(sdkPath, driverName + ".sys");
        }

        public static bool IsPlatformSupported()
        {
            // Only Windows 10 or later is supported.
            return OperatingSystem.IsWindowsVersionAtLeast(10);
        }

        public async Task Install()
        {
            // If the driver is already registered, nothing is done, so calling Install again is
            // harmless.
            if (ServiceUtil.IsInstalled(_driverName))
            {
                return;
            }

            Log.Info("installing netfilter driver " + _driverName);
            // With start= demand, the driver loads only when it is started, not at boot. sc.exe
            // needs a space after each "key=", so each key and its value are separate arguments.
            var result = await Shell.ExecAsync("sc.exe", ["create", _driverName, "type=", "kernel", "start=", "demand", "binPath=", _driverPath]);
            result.ThrowIfError();
        }

        public async Task Uninstall()
        {
            if (!ServiceUtil.IsInstalled(_driverName))
            {
                return;
            }

            Log.Info("uninstalling netfilter driver " + _driverName);
            // The result of stop is ignored. A driver that is not running fails to stop but can
            // still be deleted.
            await Shell.ExecAsync("sc.exe", ["stop", _driverName]);
            var result = await Shell.ExecAsync("sc.exe", ["delete", _driverName]);
            result.ThrowIfError();
        }
    }
}
