using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace Api.WebShield.Requests
{
    /// <summary>
    /// Asks the web shield backend for the changes to the safelist since the version the service
    /// holds.
    /// </summary>
    public class SafelistRequest : ApiRequest<SafelistResponse>
    {
        private readonly string _version;

        public override string Endpoint => string.IsNullOrEmpty(_version) ? "e3/safelist" : $"e3/safelist?version={Uri.EscapeDataString(_version)}";

        public override Method Method => Method.Get;

        public SafelistRequest(string version)
            : base()
        {
            _version = version;
        }
    }

    public class SafelistResponse
    {
        [JsonProperty("data")]
        public SafelistData Data { get; set; }
    }

    /// <summary>
    /// Names to add to and remove from the server-managed allow list, and whether to drop all of
    /// them; Version is the safelist version these changes lead to.
    /// </summary>
    public class SafelistData
    {
        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("add")]
        public List<string> Add { get; set; } = new List<string>();

        [JsonProperty("remove")]
        public List<string> Remove { get; set; } = new List<string>();

        [JsonProperty("clear")]
        public bool Clear { get; set; }
    }
}
