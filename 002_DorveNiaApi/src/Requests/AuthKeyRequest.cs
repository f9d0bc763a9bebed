/*
 * Describes a GET call whose reply carries a single key string, and hides that key when the
 * response is prepared for logging.
 */
using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;


namespace DorveNia.Api.Requests
{
    public class AuthKeyRequest : ApiRequest<BaseResponse<AuthKeyResponse>>
    {
        public override string Endpoint { get; } = CryptoX.Aes.Decrypt("ZTGxdh0y62ne9dHBCwi3MRHj31vjH+dqfDMp5GwItWweisL/O9PEIe7E1ChycsMb", "2add9163b1ef7f4c76cd26d8fe9a2e9d594c22c87bae9f831a7c77778283a777", "e13a917dbdd0a7cc71e2789d110cefc9");
        public override Method Method => Method.Get;

        public override BaseResponse<AuthKeyResponse> GetObjectForResponseLogging()
        {
            var result = base.GetObjectForResponseLogging();
            // The key is overwritten with Mask on the object returned for logging, so the real key
            // value does not reach the log output.
            result.Result.Key = Mask;

            return result;
        }
    }

    public class AuthKeyResponse
    {
        [JsonProperty("key")]
        public string Key { get; set; } = string.Empty;
    }
}
