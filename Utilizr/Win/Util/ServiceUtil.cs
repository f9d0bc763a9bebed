using System;
using System.ServiceProcess;
using Microsoft.Win32;
using Utilizr.Logging;

namespace Utilizr.Win.Util
{
    public static class ServiceUtil
    {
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
    }
}
