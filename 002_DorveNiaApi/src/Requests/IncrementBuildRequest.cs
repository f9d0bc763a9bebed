using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    /// <summary>
    /// Counts an install of this build; sent without sign-in.
    /// </summary>
    public class IncrementBuildRequest : ApiRequest<BaseResponse<IncrementBuildResponse>>
    {
        public override string Endpoint { get; } = "v1/analytics/build";

        public override Method Method => Method.Post;

        /// <summary>
        /// No body or parameters are set, so every instance sends the same request.
        /// </summary>
        public IncrementBuildRequest()
            : base()
        {
        }
    }

    public class IncrementBuildResponse
    {
        [JsonProperty("result")]
        public bool Result { get; set; }
    }
}
