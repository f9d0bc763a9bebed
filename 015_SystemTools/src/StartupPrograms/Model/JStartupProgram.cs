/*
 * Serialisable record of a startup program that turns back into the IPC StartupProgram message;
 * the message always comes back disabled and not updated, with one data entry per stored
 * JStartupProgramData.
 */
using Newtonsoft.Json;
using StartupProgram = Ipc.Protos.StartupPrograms.StartupProgram;

namespace SystemTools.StartupPrograms.Model;

[Serializable]
public class JStartupProgram
{
    [JsonProperty(PropertyName = "jev")]
    public int Jev { get; set; } = 3;

    [JsonProperty(PropertyName = "name")]
    public string Name { get; set; }

    [JsonProperty(PropertyName = "friendlyname")]
    public string FriendlyName { get; set; }

    [JsonProperty(PropertyName = "publisher")]
    public string Publisher { get; set; }

    [JsonProperty(PropertyName = "data")]
    public List<JStartupProgramData> Data { get; set; }

    public bool IsEquivalentOf(StartupProgram potentialEquivalentArgs)
    {
        // Equivalence is decided by Name alone, compared with case-sensitive ordinal equality;
        // friendly name, publisher and data entries are ignored.
        return Name.Equals(potentialEquivalentArgs.Name);
    }

    public StartupProgram GetStartupProgramEquivalent()
    {
        StartupProgram program = new StartupProgram()
        {
            Name = Name,
            FriendlyName = FriendlyName,
            IsEnabled = false,
            IsUpdated = false,
            Publisher = Publisher,
        };

        // TooltipString is reassigned on every pass, so it ends up holding the Data string of the
        // last entry in the list.
        foreach (JStartupProgramData data in Data)
        {
            Ipc.Protos.StartupPrograms.StartupProgramData programData = data.GetStartupProgramDataEquivalent();
            program.Data.Add(programData);
            program.TooltipString = data.Data;
        }

        return program;
    }
}
