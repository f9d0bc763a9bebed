/*
 * Serialisable form of one place a startup entry lives, such as a file or a registry value, and
 * its conversion to the IPC StartupProgramData message. The registry type is kept as a string and
 * is turned into a value kind only during conversion. Equality and hashing both rest on Data,
 * Location, StartupProgramType and RegistryType.
 */
using Newtonsoft.Json;
using Utilizr.Win.Util;
using StartupProgramData = Ipc.Protos.StartupPrograms.StartupProgramData;
using StartupProgramType = Ipc.Protos.StartupPrograms.StartupProgramType;
using RegistryViewType = Ipc.Protos.StartupPrograms.RegistryViewType;

namespace SystemTools.StartupPrograms.Model;

[Serializable]
public class JStartupProgramData
{
    [JsonProperty(PropertyName = "data")]
    public string Data { get; set; }

    [JsonProperty(PropertyName = "location")]
    public string Location { get; set; }

    [JsonProperty(PropertyName = "startupType")]
    public StartupProgramType StartupProgramType { get; set; }

    [JsonProperty(PropertyName = "registryType")]
    public string RegistryType { get; set; }

    [JsonProperty(PropertyName = "registryView")]
    public RegistryViewType RegistryView { get; set; }

    public StartupProgramData GetStartupProgramDataEquivalent()
    {
        // RegistryType holds the name written by StartupProgramsState.GetJsonStartupProgram from
        // RegistryDataType.ToString(). It is parsed by RegistryHelper and then mapped back to the
        // gRPC enum.
        return new StartupProgramData()
        {
            Data = Data,
            Location = Location,
            SaveType = StartupProgramType,
            RegistryDataType = Ipc.Protos.StartupPrograms.RegistryValueKindHelper.ToGrpcDto(RegistryHelper.GetRegistryValueKind(RegistryType)),
            RegistryView = RegistryView
        };
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }

        JStartupProgramData toCompare = obj as JStartupProgramData;
        if (toCompare == null)
        {
            return false;
        }

        // RegistryView is not compared, so two entries that differ only in registry view count as
        // equal.
        return Data == toCompare.Data && Location == toCompare.Location && StartupProgramType == toCompare.StartupProgramType && RegistryType == toCompare.RegistryType;
    }

    public override int GetHashCode()
    {
        // The hash comes from the same four fields that Equals compares, so equal objects always
        // hash alike.
        return this.ToString().GetHashCode();
    }

    public override string ToString()
    {
        return string.Format("{0} {1} {2} {3}", Data, Location, StartupProgramType, RegistryType);
    }
}
