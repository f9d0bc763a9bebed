using Ipc.Protos.Antivirus;
using Newtonsoft.Json;

namespace Ipc.Protos.Inbox.Model;

/// <summary>
/// Represents an on-demand scan inbox message.
/// This is the model but is shortened so that payloads don't get bloated.
/// </summary>
public class OnDemandScanData
{
    /// <summary>
    /// This is serialised as the enum's number, so reordering the enum changes what stored payloads
    /// mean.
    /// </summary>
    [JsonProperty("a")]
    public OnDemandScanType ScanType
    {
        get; set;
    }
    
    [JsonProperty("b")]
    public long ScanStarted
    {
        get; set;
    }

    [JsonProperty("c")]
    public long ScanCompleted
    {
        get; set;
    }
    
    /// <summary>
    /// For example, a start of 1000 and a completion of 1090 give 90. The result is negative if
    /// completion precedes start.
    /// </summary>
    [JsonIgnore]
    public long ScanDurationSeconds => ScanCompleted - ScanStarted;

    [JsonProperty("d")]
    public ulong FilesScanned
    {
        get; set;
    }

    [JsonProperty("e")]
    public ulong DetectionCount
    {
        get; set;
    }
}
