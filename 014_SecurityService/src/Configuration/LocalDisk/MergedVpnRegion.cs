/*
 * A VPN region stored in LiteDB through BsonField-mapped properties. It holds the region's id,
 * name and nearest flag, plus IKEv2 and OpenVPN endpoints; the OpenVPN endpoint also carries a
 * port and protocol.
 */
using LiteDB;
using System.ComponentModel;
using System.Diagnostics;

namespace SecurityService.Configuration.LocalDisk
{
	[DebuggerDisplay("(Name={Name},Id={Id})")]
	public class MergedVpnRegion
	{
		public event PropertyChangedEventHandler PropertyChanged;

		[BsonField]
		public string Id { get; set; }

		[BsonField]
		public string Name { get; set; }

		[BsonField]
		public bool IsNearest { get; set; }

		[BsonField]
		public string Ikev2IpAddress { get; set; }

		[BsonField]
		public string Ikev2Hostname { get; set; }

		[BsonField]
		public string OpenVpnIpAddress { get; set; }

		[BsonField]
		public string OpenVpnHostname { get; set; }

		[BsonField]
		public int OpenVpnPort { get; set; }

		[BsonField]
		public string OpenVpnProtocol { get; set; }
	}
}
