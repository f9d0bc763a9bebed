using Ipc.Protos.Antivirus;
using Newtonsoft.Json;

namespace Ipc.Protos.Inbox.Model;

/// <summary>
/// Represents a monthly round-up inbox message.
/// This is the model but is shortened so that payloads don't get bloated.
/// </summary>
public class MonthlyRoundUpData
{
    /// <summary>
    /// Keys are the serialised form, so renaming one breaks existing payloads.
    /// </summary>
    [JsonProperty("a")]
    public long ScheduledAvScanCount { get; set; }
    
    [JsonProperty("b")]
    public long ScheduledCleanUpScanCount { get; set; }
    
    /// <summary>
    /// This is derived and not serialised, for example 4 + 2 gives 6.
    /// </summary>
    [JsonIgnore]
    public long ScheduledScanTotalCount => ScheduledAvScanCount + ScheduledCleanUpScanCount;
    
    [JsonProperty("c")]
    public long MalwareBlocks { get; set; }
    
    [JsonProperty("d")]
    public long WebShieldBlocks { get; set; }
    
    [JsonProperty("e")]
    public double EstimatedRealTimeEnabledPercentage {get;set;}
    
    [JsonProperty("f")]
    public double EstimatedWebShieldEnabledPercentage {get;set;}
    
    [JsonProperty("g")]
    public double EstimatedScheduledScanEnabledPercentage {get;set;}
}
