using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    /// <summary>
    /// Which variant of each split test the account is in.
    /// </summary>
    public class SplitTestRequest : ApiRequest<BaseResponse<SplitTestResponse>>
    {
        public override string Endpoint { get; } = "v1/user/splittest";

        public override Method Method => Method.Get;
    }

    /// <summary>
    /// A flag the server omits reads as false. A new test needs a new property here, because
    /// unknown keys are ignored.
    /// </summary>
    public class SplitTestResponse
    {
        [JsonProperty("showSmartScanProgressCookieTrayNotification")]
        public bool ShowSmartScanProgressCookieTrayNotification { get; set; }

        [JsonProperty("showSmartScanProgressMalwareTrayNotification")]
        public bool ShowSmartScanProgressMalwareTrayNotification { get; set; }

        [JsonProperty("showPostSmartScanLightbox")]
        public bool ShowPostSmartScanLightbox { get; set; }

        [JsonProperty("showTrialUserRateUsLightbox")]
        public bool ShowTrialUserRateUsLightbox { get; set; }

        [JsonProperty("showFreeUserRateUsLightbox")]
        public bool ShowFreeUserRateUsLightbox { get; set; }

        [JsonProperty("showVpnAddonRateUsLightbox")]
        public bool ShowVpnAddonRateUsLightbox { get; set; }
    }
}
