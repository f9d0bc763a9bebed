/*
 * Fetches an OpenVPN configuration as a single string by GET. No logging override is defined, and
 * the config defaults to empty when the reply lacks the field.
 */
using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    public class DalrotiaVpnConfigRequest : ApiRequest<BaseResponse<DalrotiaVpnConfigResponse>>
    {
        public override string Endpoint { get; } = CryptoX.Aes.Decrypt("jhArpNjZUWvAkckamKlHXBEDdYV3EpA/zrdpxF00oTMkj6lNaheK4+DS1Xx+7EYkXhOZWu9DNbYSVMc3184/fzZPyIBlucYi43IeX9C1m24=", "6e6b3d5db36114611b08cf6f321514c65958e34c4f9fe2e7a82039f206d11e38", "4c1cd7bc2c6becb8707d697aec772501");
        public override Method Method => Method.Get;
    }

    public class DalrotiaVpnConfigResponse
    {
        [JsonProperty(PropertyName = "config")]
        public string OpenVpnConfig { get; set; } = string.Empty;
    }
}
