using System;
using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    /// <summary>
    /// The account's password product: when it was bought, if it was.
    /// </summary>
    public class ElsaToRequest : ApiRequest<BaseResponse<ElsaToResponse>>
    {
        public override string Endpoint { get; } = "v1/user/elsato";

        public override Method Method => Method.Get;
    }

    public class ElsaToResponse
    {
        [JsonProperty("purchased")]
        public DateTime? Purchased { get; set; }
    }
}
