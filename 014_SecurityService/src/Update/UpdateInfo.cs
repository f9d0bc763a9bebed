using Newtonsoft.Json;

namespace SecurityService.Update;

/// <summary>
/// The update info file published beside an update package: the AV engine version the package
/// carries and whether installing it asks for a reboot.
/// </summary>
public class UpdateInfo
{
    [JsonProperty("qualeRaEngineVersion")]
    public string QualeRaEngineVersion { get; set; }

    [JsonProperty("promptForReboot")]
    public bool PromptForReboot { get; set; }
}
