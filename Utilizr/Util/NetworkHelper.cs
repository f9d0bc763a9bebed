using System;
using System.Net.NetworkInformation;

namespace Utilizr.Util
{
    public static class NetworkHelper
    {
        /// <summary>
        /// Whether a network interface other than loopback/tunnel is up with a gateway (a route out).
        /// </summary>
        public static bool HasWorkingInternetConnection()
        {
            try
            {
                if (!NetworkInterface.GetIsNetworkAvailable())
                    return false;

                foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.OperationalStatus != OperationalStatus.Up)
                        continue;
                    if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback || nic.NetworkInterfaceType == NetworkInterfaceType.Tunnel)
                        continue;
                    // A gateway counts as a route out. An interface that is up but has no gateway
                    // does not count.
                    if (nic.GetIPProperties().GatewayAddresses.Count > 0)
                        return true;
                }
                return false;
            }
            catch (Exception)
            {
                // Any failure while querying the interfaces counts as no connection.
                return false;
            }
        }
    }
}
