/*
 * Follows the EPP licence pattern but with a Windows-only key set. A GET returns a licence JSON
 * string, one property inside it is masked for logging, and Desererialise parses it into a
 * PwLicenceCollection holding key bytes and an expiry.
 */
using System;
using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    public class AvPwLicenceRequest : ApiRequest<BaseResponse<AvPwLicenceResponse>>
    {
        public override string Endpoint { get; } = CryptoX.Aes.Decrypt("SFNi6IVHbbjaOOJMueOB3gf7uXpig/Ynrx4a8/M0RSTUumwdoiv6sXltEwt2fAG8", "3c54d966f00d9a2d2b22d3c50117be2077b13c6dec2e74d849634ee6fac80941", "e5f984ce7f1253d5e65f4af7e1eac05a");
        public override Method Method => Method.Get;

        public override BaseResponse<AvPwLicenceResponse> GetObjectForResponseLogging()
        {
            var result = base.GetObjectForResponseLogging();
            // The masked property name comes from the same call as in the EPP licence request, so
            // both licence payloads are masked the same way.
            result.Result.Licence = MaskRawJsonProperty(result.Result.Licence, CryptoX.Aes.Decrypt("raheSflMCfhB63pU0xlgjS8oMaib09Aw453jPFVOyyY=", "63c8dd5c36e8a69245000ffbca81395d0836f88dab9019cba345444d2c09efd3", "23aec15cde29ce84b4b855dbc24ab564"));

            return result;
        }
    }

    public class AvPwLicenceResponse
    {
        [JsonProperty("licence")]
        public string Licence { get; set; } = string.Empty;

        public PwLicenceCollection Desererialise()
        {
            return JsonConvert.DeserializeObject<PwLicenceCollection>(Licence);
        }
    }

    public class PwLicenceCollection
    {
        [JsonProperty("Windows")]
        public PwLicenceKey WindowsKey { get; set; } = new PwLicenceKey(Array.Empty<byte>(), 0);
    }

    public class PwLicenceKey
    {
        [JsonProperty("Key")]
        public byte[] Key { get; set; }

        [JsonProperty("Expires")]
        public long Expires { get; set; }

        /// <summary>
        /// Json.NET builds this class through its only constructor, matching key and expires to the
        /// JSON names. The Windows default is an empty key with expiry 0.
        /// </summary>
        public PwLicenceKey(byte[] key, long expires)
        {
            Key = key;
            Expires = expires;
        }
    }
}
