using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    public class RecoverEmailDto : IRequestDto<RecoverEmailDto>
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }

        public RecoverEmailDto(string token, string userId)
        {
            Token = token;
            UserId = userId;
        }

        public RecoverEmailDto Clone()
            => (RecoverEmailDto)MemberwiseClone();
    }

    /// <summary>
    /// Gets back the email of an account from its token and user id, for credentials that lost
    /// the address. On the no-auth list, since the email is what is missing.
    /// </summary>
    public class RecoverEmailRequest : ApiRequest<BaseResponse<RecoverEmailResponse>>
    {
        public RecoverEmailDto RequestDto { get; }

        public override string Endpoint { get; } = "v1/user/recoveremail";

        public override Method Method => Method.Post;

        public RecoverEmailRequest(string token, string userId)
            : base()
        {
            Body = RequestDto = new RecoverEmailDto(token, userId);
        }

        public override object GetObjectForRequestLogging()
        {
            var clone = RequestDto.Clone();
            clone.Token = Mask;
            return clone;
        }
    }

    public class RecoverEmailResponse
    {
        [JsonProperty("email")]
        public string EmailAddress { get; set; }
    }
}
