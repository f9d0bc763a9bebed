/*
 * Builds and sends an account-creation POST from a DTO holding a name, email, password, challenge
 * token, language, device name, trial options, affiliate data and an OEM id. The DTO fills in a
 * device name and an empty affiliate block when none are given. For logging, the request side
 * masks the password and challenge token on a shallow clone, and the response side masks the
 * returned auth token. On a failed status code, the error text is built from the response's
 * messages.
 */
using System;
using Newtonsoft.Json;
using RestSharp;
using System.Net;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    public class CreateAccountDto : IRequestDto<CreateAccountDto>
    {
        private const bool FORCE_TRIAL_SIGNUP = false;

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("challengeToken")]
        public string ChallengeToken { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("deviceName")]
        public string DeviceName { get; set; }

        [JsonProperty("requestTrial")]
        public bool RequestTrial { get; set; }

        [JsonProperty("requestTrialLength")]
        public int RequestTrialLength { get; set; }

        [JsonProperty("affiliateTracking")]
        public AffiliateTracking AffiliateTracking { get; set; }

        [JsonProperty("oemId")]
        public string OemId { get; set; }

        /// <summary>
        /// Trial length defaults to 7 and is sent even when requestTrial is false.
        /// </summary>
        public CreateAccountDto(string name, string email, string password, string challengeToken, string language, string deviceName = null, bool requestTrial = false, int trialLength = 7, AffiliateTracking affiliateTracking = null, string oemId = null)
        {
            Name = name;
            Email = email;
            Password = password;
            ChallengeToken = challengeToken;
            Language = language;

            // A null or empty device name falls back to the machine name. If reading the machine
            // name throws, the exception is swallowed and DeviceName keeps the value that was
            // passed in.
            if (string.IsNullOrEmpty(deviceName))
            {
                try
                {
                    deviceName = Environment.MachineName;
                }
                catch (Exception)
                {

                }
            }
            DeviceName = deviceName;
            RequestTrial = requestTrial;
            RequestTrialLength = trialLength;
            // A null tracking argument becomes an empty AffiliateTracking, so the body always
            // carries that object rather than null.
            AffiliateTracking = affiliateTracking ?? new AffiliateTracking();
            OemId = oemId;
        }

        /// <summary>
        /// Makes a shallow copy. Replacing string fields on the clone does not affect the original,
        /// but AffiliateTracking is the same instance in both, so changing its fields would also
        /// change the body that is sent.
        /// </summary>
        public CreateAccountDto Clone()
        {
            return (CreateAccountDto)MemberwiseClone();
        }
    }

    public class CreateAccountRequest : ApiRequest<BaseResponse<CreateAccountResponse>>
    {
        public CreateAccountDto RequestDto { get; }
        public override string Endpoint { get; }
        public override Method Method { get; }

        public CreateAccountRequest(CreateAccountDto dto) : base(null)
        {
            Endpoint = CryptoX.Aes.Decrypt("XWvNQVpDMT6cqgLVlhqz0exfxoQMpFqmM9egYyieWpiU0ztrW+jiJw2Hcy7HFKF8", "1a9787ea7b2e3e1ad55ef39235809be7e3c1ef845c45034c4390af6730fd1341", "657db4443f82cc08c019150a408a6d41");
            Method = Method.Post;
            // Body and RequestDto share the caller's DTO, so any change the caller makes before
            // sending shows up in both.
            Body = RequestDto = dto;
        }

        public override object GetObjectForRequestLogging()
        {
            var clone = RequestDto.Clone();
            clone.Password = Mask;
            clone.ChallengeToken = Mask;

            return clone;
        }

        public override BaseResponse<CreateAccountResponse> GetObjectForResponseLogging()
        {
            var result = base.GetObjectForResponseLogging();
            result.Result.AuthToken = Mask;

            return result;
        }

        public override string GetCustomApiExceptionDescriptionOnUnsuccessfulStatusCode(HttpStatusCode statusCode, BaseResponse<CreateAccountResponse> response)
        {
            // A null response passes null messages to the standard formatter; the status code is
            // not used.
            return SSApiClient.GetStandardErrorMessage(response?.Messages);
        }
    }

    public class CreateAccountResponse
    {
        [JsonProperty("result")]
        public string Result { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("authToken")]
        public string AuthToken { get; set; }
    }

    public class AffiliateTracking
    {
        [JsonProperty("deviceOs")]
        public string DeviceOs { get; set; }

        [JsonProperty("deviceModel")]
        public string DeviceModel { get; set; }

        [JsonProperty("deviceBrand")]
        public string DeviceBrand { get; set; }

        [JsonProperty("advertiserCookie")]
        public string AdvertiserCookie { get; set; }
        [JsonProperty("visitorId")]
        public string VisitorId { get; set; }
    }
}
