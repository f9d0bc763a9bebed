/*
 * Requests a purchase token for one add-on by posting its plan code to v1/plan/addonbuy. The reply
 * carries a success flag and the token, which is masked before the response is logged.
 */
using Newtonsoft.Json;
using RestSharp;
using DorveNia.Api;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    public class AddonPurchaseTokenRequestDto
    {
        [JsonProperty("plancode")]
        public string PlanCode { get; set; }

        public AddonPurchaseTokenRequestDto(string planCode)
        {
            PlanCode = planCode;
        }
    }

    public class AddonPurchaseTokenRequest : ApiRequest<BaseResponse<AddonPurchaseTokenResponse>>
    {
        public override string Endpoint { get; } = "v1/plan/addonbuy";

        public override Method Method { get; } = Method.Post;

        public AddonPurchaseTokenRequest(string planCode)
            : base()
        {
            // The body serializes as a JSON object with a single plancode field, e.g.
            // {"plancode":"VPN"} for PlanCodes.VpnSafeBrowsing.
            Body = new AddonPurchaseTokenRequestDto(planCode);
        }

        public override BaseResponse<AddonPurchaseTokenResponse> GetObjectForResponseLogging()
        {
            var v = base.GetObjectForResponseLogging();
            // The purchase token is replaced by the Mask placeholder in the logged object.
            v.Result.RequestPurchaseToken = Mask;
            return v;
        }
    }

    public class AddonPurchaseTokenResponse
    {
        [JsonProperty("result")]
        public bool Result { get; set; }

        [JsonProperty("requestPurchaseToken")]
        public string RequestPurchaseToken { get; set; } = string.Empty;
    }
}
