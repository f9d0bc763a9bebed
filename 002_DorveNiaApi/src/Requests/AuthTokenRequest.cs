/*
 * Sends a token in a POST body and expects an API token back, adding request-specific headers and
 * checking the reply. The constructor sets the endpoint, method and body once. PostProcessing then
 * rejects a reply that lacks an API token or a user email by logging an error and throwing. Both
 * logging hooks mask secrets: the request side works on a shallow clone of the DTO, and the
 * response side overwrites the returned token.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using RestSharp;
using Utilizr.Logging;
using Utilizr.Rest.Client;


namespace DorveNia.Api.Requests
{
    public class AuthTokenDto : IRequestDto<AuthTokenDto>
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        public AuthTokenDto(string token)
        {
            Token = token;
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy; because Token is a string, giving the clone a new
        /// value leaves the original body untouched.
        /// </summary>
        public AuthTokenDto Clone()
        {
            return (AuthTokenDto)MemberwiseClone();
        }
    }

    public class AuthTokenRequest : ApiRequest<BaseResponse<AuthTokenResponse>>
    {
        public AuthTokenDto RequestDto { get; }
        public override string Endpoint { get; }
        public override Method Method { get; }

        public AuthTokenRequest(string token) : base(null)
        {
            Endpoint = CryptoX.Aes.Decrypt("bPIIim3TsNaNHiZXbMD0SPlvRBQulyvb6khNRRiyKejRezFYczIzjp0UiFFPpfN3", "4d36fcf2a2c50ba43bb241a2c08fcb790c8d36bc71dfcd37ee3709bc509adb0b", "2eee57b6c80c03472d3ccd0e51bc8255");
            Method = Method.Post;
            // Body and RequestDto point at the same object, so the clone used for logging always
            // mirrors what is actually sent.
            Body = RequestDto = new AuthTokenDto(token);
        }

        /// <summary>
        /// A new dictionary holding one header is built on every call; the header name and value
        /// both come from CryptoX.Aes.Decrypt calls.
        /// </summary>
        public override Dictionary<string, string> GetExtraRequestSpecificHeaders()
        {
            return new Dictionary<string, string>
            {
                { CryptoX.Aes.Decrypt("r+HCPdPNhrLfpnSFOoHXCCQIoxIuLvTnjrQHb3Dg0Hk=", "c37f3913a57118a4b953b4d70774ccf49344243361faa7d43e1ac09a650afcfc", "d0f0ab62f2cc3898069ac96dd997c280"), CryptoX.Aes.Decrypt("iTCaNQQ1wsAf6AskPNQAM1/PzvC2imfXexOifT3vuw4=", "38b919d29e97ac64fd971d7979677ac59a0b3b4d17d39138e02d2be3c4064f3d", "5457cbeef6e36627cc308a4322fc55a6") }
            };
        }

        public override void PostProcessing(BaseResponse<AuthTokenResponse> response)
        {
            // The token is checked before the email, so a reply missing both is reported only as a
            // missing token. The null-conditional access means a null response, Result or Data
            // also counts as missing.
            if (string.IsNullOrEmpty(response?.Result?.ApiToken))
            {
                Log.Error(nameof(AuthTokenRequest), CryptoX.Aes.Decrypt("PLfSudMa+S5atI/hXxDBzniNvu/J81CO6WoE4WE7KxmHcRheBnoQcU0fdtSMN8TN", "0c1f7cd9a4c9bdb6406fccc8c0677f01cd9dfe4d0d52808d1d8d87e57a5beea9", "5731d76fd6dcd6330a34f6c8306fd1dd"));
                throw new InvalidOperationException(CryptoX.Aes.Decrypt("4N5lXcg4cl0QQxFpTyDqz1xfQCvId4vkvWZ0sWGRY/E=", "de7f116f351f0080abdf7a0e52f7ba01cb5ceaa0899919163d7073dc3c54fdd2", "8a6760fe5d19255d422eb64473f72181"));
            }

            if (string.IsNullOrEmpty(response?.Data?.User?.Email))
            {
                Log.Error(nameof(AuthTokenRequest), CryptoX.Aes.Decrypt("/TrEmNN9u508w/nJvePnKPVf5x9n+ZaVythZsDSKqORRGvBJ16WCfGKMoWvBf+DD", "f833b88e9b07222392639058355524c032086daf9bf57a084547b59350d32b40", "2a403db435f11dc892f3efe13c3d7c3e"));
                throw new InvalidOperationException(CryptoX.Aes.Decrypt("NV2s/DMyOALNy5QbeMi6EmudCwTZ4I+3A8/wh/CN+kBDYmBOQEHsWV0wbgLeOTpg", "8bf234184771f7f434b81c917ab31aa2f3aaf5b0a73ac59d6390b649de0530af", "7fda7ced2a014863460ce787384073ea"));
            }
        }

        public override object GetObjectForRequestLogging()
        {
            var clone = RequestDto.Clone();
            clone.Token = Mask;
            return clone;
        }

        public override BaseResponse<AuthTokenResponse> GetObjectForResponseLogging()
        {
            var result = base.GetObjectForResponseLogging();
            result.Result.ApiToken = Mask;

            return result;
        }
    }

    public class AuthTokenResponse
    {
        [JsonProperty("token")]
        public string ApiToken { get; set; } = string.Empty;
    }
}
