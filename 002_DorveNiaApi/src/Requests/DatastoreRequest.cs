using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    /// <summary>
    /// The attribute names are the JSON fields. C# properties can be renamed, but the attribute
    /// strings cannot.
    /// </summary>
    public class DatastoreDto
    {
        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("overwrite")]
        public bool Overwrite { get; set; }

        public DatastoreDto(string key, string value, bool overwrite)
        {
            Key = key;
            Value = value;
            Overwrite = overwrite;
        }
    }

    /// <summary>
    /// Stores one key/value pair against the account on the server.
    /// </summary>
    public class DatastoreRequest : ApiRequest<BaseResponse<DataStoreReponse>>
    {
        public override string Endpoint { get; } = "v1/user/datastore";

        public override Method Method => Method.Post;

        /// <summary>
        /// No argument is checked here, so a null key or value reaches the serializer as it is.
        /// </summary>
        public DatastoreRequest(string key, string value, bool overwrite)
            : base()
        {
            Body = new DatastoreDto(key, value, overwrite);
        }
    }

    public class DataStoreReponse
    {
        [JsonProperty("result")]
        public bool Result { get; set; }
    }
}
