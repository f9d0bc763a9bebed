using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    /// <summary>
    /// Asks when the account last changed on the server, so the client fetches it only then.
    /// </summary>
    public class UserLastUpdateRequest : ApiRequest<BaseResponse<UserLastUpdateResponse>>
    {
        public override string Endpoint { get; } = "v1/user/lastupdate";

        public override Method Method => Method.Get;
    }

    public class UserLastUpdateResponse
    {
        /// <summary>
        /// Unix timestamp (seconds) of the account's last change.
        /// </summary>
        [JsonProperty("lastUpdateTime")]
        public long LastUpdateTime { get; set; }

        /// <summary>
        /// Seconds to wait before asking again.
        /// </summary>
        [JsonProperty("recheckInterval")]
        public int RecheckInterval { get; set; }
    }
}
