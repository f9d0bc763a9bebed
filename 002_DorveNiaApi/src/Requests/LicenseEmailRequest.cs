using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    public class LicenseEmailDto
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        public LicenseEmailDto(string email)
        {
            Email = email;
        }
    }

    /// <summary>
    /// Asks whether the email address holds a licence.
    /// </summary>
    public class LicenseEmailRequest : ApiRequest<BaseResponse<LicenseEmailResponse>>
    {
        public override string Endpoint { get; } = "v1/user/licence/email";

        public override Method Method => Method.Post;

        public LicenseEmailRequest(string email)
            : base()
        {
            // The address goes in the body, so it never appears in the endpoint.
            Body = new LicenseEmailDto(email);
        }
    }

    public class LicenseEmailResponse
    {
        /// <summary>
        /// This is the only field mapped. Other fields in the reply are ignored by Json.NET by
        /// default.
        /// </summary>
        [JsonProperty("success")]
        public bool Success { get; set; }
    }
}
