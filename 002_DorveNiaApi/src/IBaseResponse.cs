/*
 * Describes the JSON shape of an API reply: Newtonsoft maps the "meta", "messages" and "data"
 * keys, and the data part holds user, versions, plan and translations.
 */
using DorveNia.Api.Requests;

namespace DorveNia.Api;
using System.Collections.Generic;
using Newtonsoft.Json;

public interface IBaseResponse
{
    [JsonProperty("meta")]
    public Meta Meta { get; set; }

    [JsonProperty("messages")]
    public List<Message> Messages { get; set; }

    [JsonProperty("data")]
    public IData IData { get; }
}

public interface IData
{
    [JsonProperty("user")]
    public UserResponse User { get; set; }

    [JsonProperty("versions")]
    public VersionResponse Versions { get; set; }

    [JsonProperty("plan")]
    public PlanResponse Plan { get; set; }

    /// <summary>
    /// A two-level map read from the "i18n" JSON object, where each outer key holds its own
    /// key-to-text dictionary.
    /// </summary>
    [JsonProperty("i18n")]
    public Dictionary<string, Dictionary<string, string>> I18n { get; set; }
}
