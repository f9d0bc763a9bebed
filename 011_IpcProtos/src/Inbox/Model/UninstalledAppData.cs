using Newtonsoft.Json;

namespace Ipc.Protos.Inbox.Model;

/// <summary>
/// Represents an uninstalled app.
/// This is the model but is shortened so that payloads don't get bloated.
/// </summary>
public class UninstalledAppData
{
    [JsonProperty("a")]
    public string ApplicationName
    {
        get; set;
    }

    /// <summary>
    /// Date and size are free strings that are passed through without parsing or validation.
    /// </summary>
    [JsonProperty("b")]
    public string InstallDate
    {
        get; set;
    }

    [JsonProperty("c")]
    public string InstallSize
    {
        get; set;
    }
}
