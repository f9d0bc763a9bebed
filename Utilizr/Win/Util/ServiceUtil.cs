using System;
using System.ServiceProcess;
using Microsoft.Win32;
using Utilizr.Logging;
using Utilizr.Win32.Advapi32.Flags;

namespace Utilizr.Win.Util
{
    public static class ServiceUtil
    {
        /// <summary>
        /// Name of the product's own Windows service.
        /// </summary>
        public static string APP_NAME { get; set; } = "SecurityService";

        /// <summary>
        /// Whether a service or driver of that name is registered with the service control manager.
        /// </summary>
        public static bool IsInstalled(string serviceName)
        {
            using var key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + serviceName, false);
            return key != null;
        }

        /// <summary>
        /// Stops the service and waits up to 30 seconds for it to stop.
        /// </summary>
        public static void StopServiceWait(string serviceName) => StopWindowsService(serviceName, TimeSpan.FromSeconds(30));

        /// <summary>
        /// Stops the service (if running) and waits up to the timeout for it to stop.
        /// </summary>
        public static void StopWindowsService(string serviceName, TimeSpan timeout)
        {
            using var controller = new ServiceController(serviceName);
            if (controller.Status == ServiceControllerStatus.Stopped)
                return;

            if (controller.Status != ServiceControllerStatus.StopPending)
            {
                Log.Info(nameof(ServiceUtil), "Stopping service {0}", serviceName);
                controller.Stop();
            }
            controller.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
        }
    
        /// <summary>
        /// Starts the service (if not running) and waits up to 30 seconds for it to run.
        /// </summary>
        /// <returns>Whether it runs; false when it could not be started.</returns>
        public static bool StartWindowsService(string serviceName)
        {
            try
            {
                using var controller = new ServiceController(serviceName);
                if (controller.Status == ServiceControllerStatus.Running)
                    return true;
                if (controller.Status != ServiceControllerStatus.StartPending)
                    controller.Start();
                controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                return true;
            }
            catch (Exception ex)
            {
                Log.Exception(nameof(ServiceUtil), ex, "Failed to start service {0}", serviceName);
                return false;
            }
        }

        /// <summary>
        /// Sets the service's start type, when onlyIf (given the current type) allows it.
        /// </summary>
        /// <returns>Whether it was changed.</returns>
        public static bool ChangeServiceStartupType(string serviceName, ServiceStartupType startupType, Func<ServiceStartupType, bool> onlyIf = null)
        {
            using var key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + serviceName, false);
            if (key == null)
                return false;
            var current = (ServiceStartupType)Convert.ToUInt32(key.GetValue("Start", (int)ServiceStartupType.SERVICE_DEMAND_START));
            if (onlyIf != null && !onlyIf(current))
                return false;

            var start = startupType switch
            {
                ServiceStartupType.SERVICE_AUTO_START => "auto",
                ServiceStartupType.SERVICE_DISABLED => "disabled",
                ServiceStartupType.SERVICE_BOOT_START => "boot",
                ServiceStartupType.SERVICE_SYSTEM_START => "system",
                _ => "demand",
            };
            var result = Shell.Exec("sc.exe", "config", serviceName, "start=", start);
            Log.Info(nameof(ServiceUtil), "Start type of {0} to {1}: exit code {2}", serviceName, start, result.ExitCode);
            return result.ExitCode == 0;
        }
    }
}
