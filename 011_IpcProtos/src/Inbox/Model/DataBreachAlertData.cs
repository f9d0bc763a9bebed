using Ipc.Protos.DataBreach;
using Newtonsoft.Json;

namespace Ipc.Protos.Inbox.Model;

/// <summary>
/// Represents a data breach alert.
/// This is the model but is shortened so that payloads don't get bloated.
/// </summary>
public class DataBreachAlertData
{
    /// <summary>
    /// Keys "a" to "h" are the serialised form, so changing or reusing a key breaks payloads that
    /// were already stored.
    /// </summary>
    [JsonProperty("a")]
    public long Id { get; set; }
    
    [JsonProperty("b")]
    public string Title { get; set; }
    
    [JsonProperty("c")]
    public long AddedTimestamp { get; set; }
    
    [JsonProperty("d")]
    public long BreachTimestamp { get; set; }
    
    [JsonProperty("e")]
    public string LogoPath { get; set; }
    
    [JsonProperty("f")]
    public string BreachType { get; set; }
    
    [JsonProperty("g")]
    public string Domain { get; set; }
    
    [JsonProperty("h")]
    public string[] DataClasses { get; set; }

    /// <summary>
    /// Converts this DBI to a gRPC protobuf DTO.
    /// </summary>
    public DataBreachInfo ToGrpcDto()
    {
        // Only the fields held here are copied, so Description, PwnCount and the breach flags keep
        // their protobuf defaults.
        var info = new DataBreachInfo
        {
            Id = Id,
            Title = Title,
            AddedDateTimestamp = AddedTimestamp,
            BreachDateTimestamp = BreachTimestamp,
            LogoPath = LogoPath,
            BreachType = BreachType,
            Domain = Domain
        };
        
        // DataClasses must not be null here, because AddRange throws on a null collection.
        info.DataClasses.AddRange(DataClasses);

        return info;
    }
}
