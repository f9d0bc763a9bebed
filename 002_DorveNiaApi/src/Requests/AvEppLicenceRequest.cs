/*
 * Fetches licence data whose licence field is itself a JSON string, masks one property inside that
 * raw JSON for logging, and lets callers parse it into per-platform keys. Desererialise turns the
 * string into an EppLicenceCollection holding a Windows key and a Mac key, each with a product id,
 * key bytes and an expiry.
 */
using System;
using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    public class AvEppLicenceRequest : ApiRequest<BaseResponse<AvEppLicenceResponse>>
    {
        public override string Endpoint { get; } = CryptoX.Aes.Decrypt("NTGEKOAXZ0GUg4GnOChc4dqPy/AMOHPkNJCthDVgXJ3J9LVYtM65tXOd3xje8x8p5+hBQbQzWnszdncfC69Lx7VzYdrA8EbxbJH7qKUibbDEe/aef/6uAFh7fJll67fmit8BAcuZbjmmllSw+BnQCw==", "24b36c278d425f1b90b8f050f6b69057527a811f15f49b929135b7cb3b8d824a", "f1fc7d8c39fc65664ae91e27378024a3");
        public override Method Method => Method.Get;

        public override BaseResponse<AvEppLicenceResponse> GetObjectForResponseLogging()
        {
            var result = base.GetObjectForResponseLogging();
            result.Result.Licence = MaskRawJsonProperty(result.Result.Licence, CryptoX.Aes.Decrypt("raheSflMCfhB63pU0xlgjS8oMaib09Aw453jPFVOyyY=", "63c8dd5c36e8a69245000ffbca81395d0836f88dab9019cba345444d2c09efd3", "23aec15cde29ce84b4b855dbc24ab564"));

            return result;
        }
    }

    public class AvEppLicenceResponse
    {
        [JsonProperty("licence")]
        public string Licence { get; set; } = string.Empty;

        /// <summary>
        /// Parses Licence with Json.NET on every call; nothing is cached, so repeated calls return
        /// new objects.
        /// </summary>
        public EppLicenceCollection Desererialise()
        {
            return JsonConvert.DeserializeObject<EppLicenceCollection>(Licence);
        }
    }

    public class EppLicenceCollection
    {
        [JsonProperty("Windows")]
        public EppLicenceKey WindowsKey { get; set; } = new EppLicenceKey(0, Array.Empty<byte>(), 0);

        [JsonProperty("Mac")]
        public EppLicenceKey MacKey { get; set; } = new EppLicenceKey(0, Array.Empty<byte>(), 0);
    }

    public class EppLicenceKey
    {
        [JsonProperty("ProductId")]
        public int ProductId { get; set; }

        /// <summary>
        /// Json.NET reads a byte array from a base64 string.
        /// </summary>
        [JsonProperty("Key")]
        public byte[] Key { get; set; }

        [JsonProperty("Expires")]
        public long Expires { get; set; }

        public EppLicenceKey(int productId, byte[] key, long expires)
        {
            ProductId = productId;
            Key = key;
            Expires = expires;
        }
    }
}
