using Ipc.Protos.Antivirus;
using Newtonsoft.Json;

namespace Ipc.Protos.Inbox.Model;

/// <summary>
/// Represents a real-time detection inbox message.
/// This is the model but is shortened so that payloads don't get bloated.
/// </summary>
public class RealTimeDetectionData
{
    /// <summary>
    /// The name of the detection.
    /// </summary>
    [JsonProperty("a")]
    public string DetectionName
    {
        get; set;
    }
    
    /// <summary>
    /// The location of the file.
    /// </summary>
    [JsonProperty("b")]
    public string FileLocation
    {
        get; set;
    }
    
    /// <summary>
    /// The action taken.
    /// </summary>
    [JsonProperty("c")]
    public VirusDetectedAction Action
    {
        // This is stored as the enum's underlying number, so reordering or renumbering
        // VirusDetectedAction members changes the meaning of existing messages.
        get; set;
    }
}
