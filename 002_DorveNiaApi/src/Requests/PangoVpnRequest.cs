using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    /// <summary>
    /// The account's credentials for the VPN provider: its carrier id and a token.
    /// </summary>
    public class PangoVpnRequest : ApiRequest<BaseResponse<PangoVpnResponse>>
    {
        public override string Endpoint { get; } = "v1/vpn/credentials";

        public override Method Method => Method.Get;

        public override BaseResponse<PangoVpnResponse> GetObjectForResponseLogging()
        {
            var result = base.GetObjectForResponseLogging();
            // The token is masked in logs.
            if (result?.Result != null)
                result.Result.Data = Mask;

            return result;
        }
    }

    public class PangoVpnResponse
    {
        [JsonProperty("carrierId")]
        public string CarrierId { get; set; }

        [JsonProperty("data")]
        public string Data { get; set; }
    }
}
