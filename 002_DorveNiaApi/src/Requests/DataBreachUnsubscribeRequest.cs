using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    /// <summary>
    /// Stops breach monitoring of one email address.
    /// </summary>
    public class DataBreachUnsubscribeRequest : ApiRequest<BaseResponse<DataBreachUnsubscribeResponse>>
    {
        public override string Endpoint { get; } = "v1/databreach/unsubscribe";

        public override Method Method => Method.Post;

        public DataBreachUnsubscribeRequest(string email)
            : base()
        {
            // The address goes in the POST body and the endpoint is fixed, so the email never
            // appears in the path.
            Body = new DataBreachUnsubscribeDto(email);
        }
    }

    public class DataBreachUnsubscribeResponse
    {
        [JsonProperty("success")]
        public bool Success { get; set; }
    }
}
