using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    public class SendVerifyLinkDto
    {
        [JsonProperty("sendToPrimary")]
        public bool SendToPrimary { get; set; }

        [JsonProperty("resendVerification")]
        public bool ResendVerification { get; set; }

        [JsonProperty("brand")]
        public string Brand { get; set; }

        public SendVerifyLinkDto(bool sendToPrimary, bool resendVerification, string brand)
        {
            SendToPrimary = sendToPrimary;
            ResendVerification = resendVerification;
            Brand = brand;
        }
    }

    /// <summary>
    /// Sends the email with the link that verifies and links (merges) the accounts.
    /// </summary>
    public class SendVerifyLinkRequest : ApiRequest<BaseResponse<SendVerifyLinkResponse>>
    {
        public override string Endpoint { get; } = "v1/user/verifylink";

        public override Method Method => Method.Post;

        /// <summary>
        /// The two bools are adjacent in both constructors, so swapping them compiles and sends the
        /// flags the wrong way round.
        /// </summary>
        public SendVerifyLinkRequest(bool sendToPrimary, bool resendVerification, string brandName)
            : base()
        {
            // All three arguments go through unchanged. The brand name is sent under the JSON key
            // brand.
            Body = new SendVerifyLinkDto(sendToPrimary, resendVerification, brandName);
        }
    }

    public class SendVerifyLinkResponse
    {
        [JsonProperty("status")]
        public bool Status { get; set; }
    }
}
