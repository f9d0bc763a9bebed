using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    /// <summary>
    /// Claims one of the account's device licences for this device.
    /// </summary>
    public class DeviceLicenceConsumeRequest : ApiRequest<BaseResponse<DeviceLicenceConsumeResponse>>
    {
        public override string Endpoint { get; } = "v1/user/licence/consume";

        public override Method Method => Method.Post;
    }

    public class DeviceLicenceConsumeResponse
    {
        [JsonProperty("status")]
        public bool Status { get; set; }
    }
}
