using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    /// <summary>
    /// Moves a user of the old password vault onto the password product.
    /// </summary>
    public class ProvisionElsaToForVaultUsersRequest : ApiRequest<BaseResponse<ProvisionElsaToForVaultUsersResponse>>
    {
        public override string Endpoint { get; } = "v1/user/elsato/provision";

        public override Method Method => Method.Post;
    }

    public class ProvisionElsaToForVaultUsersResponse
    {
        [JsonProperty("success")]
        public bool Success { get; set; }
    }
}
