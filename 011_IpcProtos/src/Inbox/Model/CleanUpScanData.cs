using Newtonsoft.Json;

namespace Ipc.Protos.Inbox.Model;

/// <summary>
/// Represents a clean-up scan inbox message.
/// This is the model but is shortened so that payloads don't get bloated.
/// </summary>
public class CleanUpScanData
{
    /// <summary>
    /// Keys run a to p, one letter per field; existing letters must not move, and a new field takes
    /// an unused letter.
    /// </summary>
    [JsonProperty("a")]
    public bool IsScheduled { get; set; }

    [JsonProperty("b")]
    public long ScanStarted { get; set; }

    [JsonProperty("c")]
    public long ScanCompleted { get; set; }

    /// <summary>
    /// Not in the payload; worked out from the two stamps, e.g. started 1000 and completed 1090
    /// gives 90, and negative while ScanCompleted is 0.
    /// </summary>
    [JsonIgnore]
    public long ScanDurationSeconds => ScanCompleted - ScanStarted;

    /// <summary>
    /// Each count is followed by its size in bytes in the next field.
    /// </summary>
    [JsonProperty("d")]
    public long CachedWindowsUpdates { get; set; }

    [JsonProperty("e")]
    public long CachedWindowsUpdatesBytes { get; set; }

    [JsonProperty("f")]
    public long TemporaryFiles { get; set; }

    [JsonProperty("g")]
    public long TemporaryFilesBytes { get; set; }

    [JsonProperty("h")]
    public long ThumbnailFiles { get; set; }

    [JsonProperty("i")]
    public long ThumbnailFilesBytes { get; set; }

    [JsonProperty("j")]
    public long WerFiles { get; set; }

    [JsonProperty("k")]
    public long WerFilesBytes { get; set; }

    [JsonProperty("l")]
    public long WindowsLogs { get; set; }

    [JsonProperty("m")]
    public long WindowsLogsBytes { get; set; }

    [JsonProperty("n")]
    public long TrackingCookies { get; set; }

    [JsonProperty("o")]
    public long StartupProgramsEnabled { get; set; }

    [JsonProperty("p")]
    public long BrowserItems { get; set; }
}
