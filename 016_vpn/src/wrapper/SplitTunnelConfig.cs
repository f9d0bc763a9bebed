/*
 * Holds split tunnelling settings as JSON-serialisable data: a mode plus the domains it applies
 * to.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace vpn.wrapper
{
	[JsonObject]
	public class SplitTunnelConfig
	{
		[JsonProperty]
		public SplitTunnelMode Mode { get; set; }

		[JsonProperty]
		public string[] DomainCollection { get; set; } = [];

        [JsonConstructor]
        public SplitTunnelConfig() { }

        public SplitTunnelConfig(SplitTunnelMode mode, IEnumerable<string> domainCollection)
		{
			Mode = mode;
			// ToArray copies the sequence, so later changes to the source don't reach the config;
			// a null sequence throws ArgumentNullException.
			DomainCollection = domainCollection.ToArray();
		}
	}
}
