/*
 * Describes one connection request in JSON-serialisable form: the target location, the protocol
 * and transport, an optional port, kill switch and IP-leak options, and the split tunnel settings.
 */
using Newtonsoft.Json;

namespace vpn.wrapper
{
    [JsonObject]
    public class ConnectInfo
    {
        [JsonProperty]
        public LocationWrapper Location { get; set; }

        [JsonProperty]
        public ConnectProtocol Protocol { get; set; }

        [JsonProperty]
        public ConnectTransport Transport { get; set; }

        [JsonProperty]
        public int? Port { get; set; }

        [JsonProperty]
        public bool EnableKillswitch { get; set; }

        [JsonProperty]
        public bool EnablePreventIPLeak { get; set; }

        /// <summary>
        /// Starts as an empty configuration, so it is non-null unless explicitly set to null.
        /// </summary>
        [JsonProperty]
        public SplitTunnelConfig SplitTunnelConfig { get; set; } = new SplitTunnelConfig();

        public ConnectInfo(LocationWrapper location)
        {
            Location = location;
        }

        /// <summary>
        /// Used by deserialisation; it starts from the fastest location, which a Location value in
        /// the JSON then replaces.
        /// </summary>
        [JsonConstructor]
        private ConnectInfo() : this(LocationWrapper.FastestLocation()) 
        { }
    }
}
