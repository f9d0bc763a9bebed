/*
 * Carries the options for a disconnect; by default the kill switch is not kept.
 */
using Newtonsoft.Json;

namespace vpn.wrapper
{
    [JsonObject]
    public class DisconnectInfo
    {
        [JsonProperty]
        public bool KeepKillSwitchEnabled { get; set; } = false;
    }
}
