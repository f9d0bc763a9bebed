using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    /// <summary>
    /// Asks the server to turn the free account into an evaluation trial.
    /// </summary>
    public class UserTrialRequest : ApiRequest<BaseResponse<UserTrialResponse>>
    {
        public override string Endpoint { get; } = "v1/user/trial";

        public override Method Method => Method.Post;
    }

    public class UserTrialResponse
    {
        [JsonProperty("result")]
        public bool Result { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }

    /// <summary>
    /// Length in days of the evaluation trial the account can have.
    /// </summary>
    public class UserTrialLengthRequest : ApiRequest<BaseResponse<UserTrialLengthResponse>>
    {
        public override string Endpoint { get; } = "v1/user/trial/length";

        public override Method Method => Method.Get;
    }

    public class UserTrialLengthResponse
    {
        [JsonProperty("days")]
        public int Days { get; set; }
    }

    /// <summary>
    /// Turns an evaluation trial back into a free account.
    /// </summary>
    public class UserTrialRevertRequest : ApiRequest<BaseResponse<UserTrialRevertResponse>>
    {
        public override string Endpoint { get; } = "v1/user/trial/revert";

        public override Method Method => Method.Post;
    }

    public class UserTrialRevertResponse
    {
        [JsonProperty("result")]
        public bool Result { get; set; }
    }
}
