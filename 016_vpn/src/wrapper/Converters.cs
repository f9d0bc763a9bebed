/*
 * Translates a ConnectInfo's protocol and transport into the SDK's Protocol value.
 */
using UnifiedSDK.Core.Model.Enums;

namespace vpn.wrapper
{
	internal static class Converters
	{
		public static Protocol ToPangoProtocol(this ConnectInfo connectInfo)
		{
			// For example, OPEN_VPN with ANY gives AUTO, HYDRA with UDP or ANY gives EHYDRA2, and
			// IKEv2 shares IPSec.
			return connectInfo.Protocol switch
			{
				ConnectProtocol.IPSEC => Protocol.IPSec,
				ConnectProtocol.OPEN_VPN => connectInfo.Transport switch
				{
					ConnectTransport.TCP => Protocol.TCP,
					ConnectTransport.UDP => Protocol.UDP,
					_ => Protocol.AUTO,
				},
				ConnectProtocol.WIREGUARD => Protocol.WireGuard,
				ConnectProtocol.IKEv2 => Protocol.IPSec,
				ConnectProtocol.HYDRA => connectInfo.Transport switch
				{
					ConnectTransport.TCP => Protocol.EHYDRA1,
					_ => Protocol.EHYDRA2,
				},
				_ => Protocol.WireGuard,
			};
		}
	}
}
