/*
 * Fetches a VPN host name as one string through a GET with no body; the host defaults to an empty
 * string when the reply omits it.
 */
using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    public class DalrotiaVpnHostRequest : ApiRequest<BaseResponse<DalrotiaVpnHostResponse>>
    {
        public override string Endpoint { get; } = CryptoX.Aes.Decrypt("xsiWzkFVDdq26k8gO2nGIuXqg48/s+L9U7U1RT9CdZTgKN/sWj6OEPqpDX8bFfqE", "1518fc969c1c2c5237f96c38a3edc4db21cea62d1e7ad5b01212b0619a0fe6bf", "89187bc96e31121ce1b8f2a62c315544");
        public override Method Method => Method.Get;
    }

    public class DalrotiaVpnHostResponse
    {
        [JsonProperty(PropertyName = "host")]
        public string Host { get; set; } = string.Empty;
    }
}
