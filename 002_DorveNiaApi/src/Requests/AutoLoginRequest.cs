/*
 * Fetches, with a GET, an auto-login reply holding a token, its lifetime and several URLs, and
 * prepares a masked version of it for logging. The token is replaced outright, while each URL has
 * one query parameter masked so the rest of the link stays readable in logs.
 */
using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    public class AutoLoginRequest : ApiRequest<BaseResponse<AutoLoginResponse>>
    {
        public override string Endpoint { get; } = CryptoX.Aes.Decrypt("9hFU+1wzNS+YQzI724rfxfb86nUBuxIH7cW0lG0XApmnJHPrAeizB7c1fPXHnlSM", "ad3c415c5f9074f4fb35848e2a32627186d503e57292dcfbba914fd70eea629e", "7c0297a404bbf3b517e4e7d2e7d3ee0b");
        public override Method Method => Method.Get;

        public override BaseResponse<AutoLoginResponse> GetObjectForResponseLogging()
        {
            var result = base.GetObjectForResponseLogging();
            result.Result.Token = Mask;
            // The same parameter name is masked in Home, User, ForgotPassword, Help and Upgrade;
            // UrlQuery and Ttl are left as received. Each URL is passed through
            // MaskUrlQueryParameter and the result is written back over the field.
            result.Result.Home = MaskUrlQueryParameter(result.Result.Home, CryptoX.Aes.Decrypt("SeXNYx9+K3vi3SyOhqAp1G==", "587678b93ebdfa9c4051bc14219144900c030f922439b15ea9b001f29a8acca3", "165b117858ef20fdf10950ee862ba219"));
            result.Result.User = MaskUrlQueryParameter(result.Result.User, CryptoX.Aes.Decrypt("SeXNYx9+K3vi3SyOhqAp1G==", "587678b93ebdfa9c4051bc14219144900c030f922439b15ea9b001f29a8acca3", "165b117858ef20fdf10950ee862ba219"));
            result.Result.ForgotPassword = MaskUrlQueryParameter(result.Result.ForgotPassword, CryptoX.Aes.Decrypt("SeXNYx9+K3vi3SyOhqAp1G==", "587678b93ebdfa9c4051bc14219144900c030f922439b15ea9b001f29a8acca3", "165b117858ef20fdf10950ee862ba219"));
            result.Result.Help = MaskUrlQueryParameter(result.Result.Help, CryptoX.Aes.Decrypt("SeXNYx9+K3vi3SyOhqAp1G==", "587678b93ebdfa9c4051bc14219144900c030f922439b15ea9b001f29a8acca3", "165b117858ef20fdf10950ee862ba219"));
            result.Result.Upgrade = MaskUrlQueryParameter(result.Result.Upgrade, CryptoX.Aes.Decrypt("SeXNYx9+K3vi3SyOhqAp1G==", "587678b93ebdfa9c4051bc14219144900c030f922439b15ea9b001f29a8acca3", "165b117858ef20fdf10950ee862ba219"));

            return result;
        }
    }

    public class AutoLoginResponse
    {
        /// <summary>
        /// Ttl defaults to 0 when the field is absent, while the string fields default to empty
        /// rather than null.
        /// </summary>
        [JsonProperty("ttl")]
        public int Ttl { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; } = string.Empty;

        [JsonProperty("urlQuery")]
        public string UrlQuery { get; set; } = string.Empty;

        [JsonProperty("home")]
        public string Home { get; set; } = string.Empty;

        [JsonProperty("user")]
        public string User { get; set; } = string.Empty;

        [JsonProperty("forgotPassword")]
        public string ForgotPassword { get; set; } = string.Empty;

        [JsonProperty("help")]
        public string Help { get; set; } = string.Empty;

        [JsonProperty("upgrade")]
        public string Upgrade { get; set; } = string.Empty;
    }
}
