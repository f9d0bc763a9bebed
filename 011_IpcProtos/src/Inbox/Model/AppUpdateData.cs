using Newtonsoft.Json;

namespace Ipc.Protos.Inbox.Model;

/// <summary>
/// Represents an app-updated inbox message.
/// This is the model but is shortened so that payloads don't get bloated.
/// </summary>
public class AppUpdateData
{
    [JsonProperty("a")]
    public string Version { get; set; }
}
