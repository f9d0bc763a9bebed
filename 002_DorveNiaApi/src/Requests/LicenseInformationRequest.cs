using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    /// <summary>
    /// Device licences of the account: how many it has and how many are in use.
    /// </summary>
    public class LicenseInformationRequest : ApiRequest<BaseResponse<LicenseInformationResponse>>
    {
        public override string Endpoint { get; } = "v1/user/licences";

        public override Method Method => Method.Get;
    }

    public class LicenseInformationResponse
    {
        [JsonProperty("totalLicenses")]
        public int TotalLicenses { get; set; }

        [JsonProperty("usedLicenses")]
        public int UsedLicenses { get; set; }

        [JsonProperty("hasUnlimitedLicenses")]
        public bool HasUnlimitedLicenses { get; set; }
    }
}
