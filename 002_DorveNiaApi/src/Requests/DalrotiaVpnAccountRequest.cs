/*
 * Fetches a VPN account token and user name by GET, masks both for logging, and works out when the
 * token expires. GetExpiryTimestamp reads the exp claim from the token's middle dot-separated
 * segment and falls back to the current time plus TTL when that fails.
 */
using System;
using Newtonsoft.Json;
using RestSharp;
using System.Text;
using Utilizr.Extensions;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    public class DalrotiaVpnAccountRequest : ApiRequest<BaseResponse<DalrotiaVpnAccountResponse>>
    {
        [JsonIgnore]
        public static int TTL { get; } = 3600;

        public override string Endpoint { get; } = CryptoX.Aes.Decrypt("uNwjrHYaDXRymYsv2qaPH08QNzgUqQHDVy9pMzZIyPIXXX6GNWhiQNXb+pQhSUkH", "ee0dd0c0c58548cdde43188d400bba79c7a0e6ec06ce54929af1e661a3142e0f", "13812ad2857331fdc361e5bcc0e52220");
        public override Method Method => Method.Get;

        public override BaseResponse<DalrotiaVpnAccountResponse> GetObjectForResponseLogging()
        {
            var result = base.GetObjectForResponseLogging();
            result.Result.AccessToken = Mask;
            result.Result.UserName = Mask;

            return result;
        }
    }

    public class DalrotiaVpnAccountResponse
    {
        [JsonProperty(PropertyName = "data")]
        public string AccessToken { get; set; }

        [JsonProperty(PropertyName = "username")]
        public string UserName { get; set; }

        private class VpnAccountPayload
        {
            [JsonProperty(PropertyName = "jti")]
            public int JTI { get; set; }
            [JsonProperty(PropertyName = "data")]
            public string Data { get; set; }
            [JsonProperty(PropertyName = "exp")]
            public long Expires { get; set; }
            [JsonProperty(PropertyName = "iat")]
            public long IAT { get; set; }
        }

        public long GetExpiryTimestamp()
        {
            try
            {
                var b64 = AccessToken.Split('.')[1];

                // Base64 text must be a multiple of 4 characters long. A 10-character segment
                // gives (4 - 2) % 4 = 2 padding characters; a 12-character segment gives 0.
                var mod4 = (4 - b64.Length % 4) % 4;
                var raw = Convert.FromBase64String(b64.PadRight(b64.Length + mod4, '='));

                var payload = JsonConvert.DeserializeObject<VpnAccountPayload>(Encoding.UTF8.GetString(raw));
                // A null payload, or an exp of zero or less, skips the return. Any exception along
                // the way (null token, no dot, bad base64 or bad JSON) also ends at the fallback.
                if (payload?.Expires > 0)
                {
                    return payload.Expires;
                }
            }
            catch (Exception) {}

            return DateTime.UtcNow.ToUnixTimestamp() + DalrotiaVpnAccountRequest.TTL;
        }
    }
}
