/*
 * Fetches a challenge token with a GET to v1/authenc, the same endpoint AuthEncRequest posts to,
 * and hides that token when the response is logged.
 */
using Newtonsoft.Json;
using Utilizr.Rest.Client;
using RestSharp;

namespace DorveNia.Api.Requests
{
    public class AccountChallengeRequest : ApiRequest<BaseResponse<AccountChallengeResponse>>
    {
        public override Method Method { get; } = Method.Get;

        public override BaseResponse<AccountChallengeResponse> GetObjectForResponseLogging()
        {
            // Replaces the challenge token with the Mask placeholder in the object handed to
            // response logging.
            var v = base.GetObjectForResponseLogging();
            v.Result.ChallengeToken = Mask;
            return v;
        }

        public override string Endpoint { get; } = "v1/authenc";
    }

    public class AccountChallengeResponse
    {
        [JsonProperty("challengeToken")]
        public string ChallengeToken { get; set; } = string.Empty;
    }
}
