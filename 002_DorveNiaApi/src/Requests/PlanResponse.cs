using System;
using Newtonsoft.Json;

namespace DorveNia.Api.Requests
{
    /// <summary>
    /// The plan section the server may attach to any response (data.plan).
    /// </summary>
    public class PlanResponse
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("planCode")]
        public string PlanCode { get; set; }

        [JsonProperty("discountPercentage")]
        public double DiscountPercentage { get; set; }

        /// <summary>
        /// Not nullable, so a missing expiry reads as DateTime.MinValue. AutoRenewDisabled, by
        /// contrast, stays null when absent.
        /// </summary>
        [JsonProperty("expiry")]
        public DateTime Expiry { get; set; }

        [JsonProperty("preRenewalEligible")]
        public bool PreRenewalEligible { get; set; }

        [JsonProperty("preRenewalDiscount")]
        public double PreRenewalDiscount { get; set; }

        [JsonProperty("mobileInstalled")]
        public bool MobileInstalled { get; set; }

        [JsonProperty("autoRenewDisabled")]
        public DateTime? AutoRenewDisabled { get; set; }

        /// <summary>
        /// Null rather than empty when the field is missing, so check it before iterating.
        /// </summary>
        [JsonProperty("activeAddonPlanCodes")]
        public string[] ActiveAddonPlanCodes { get; set; }

        /// <summary>
        /// Each add-on has its own Active and Expired flags. Both false looks the same as the
        /// fields being absent, since bool defaults to false.
        /// </summary>
        [JsonProperty("totalAvUpsellActive")]
        public bool TotalAvUpsellActive { get; set; }

        [JsonProperty("totalAvUpsellExpired")]
        public bool TotalAvUpsellExpired { get; set; }

        /// <summary>
        /// Kept as a raw number, not read as a date like Expiry.
        /// </summary>
        [JsonProperty("totalAvUpsellExpiry")]
        public long TotalAvUpsellExpiry { get; set; }

        [JsonProperty("elsaToUpsellActive")]
        public bool ElsaToUpsellActive { get; set; }

        [JsonProperty("elsaToUpsellExpired")]
        public bool ElsaToUpsellExpired { get; set; }

        [JsonProperty("totalCleanerUpsellActive")]
        public bool TotalCleanerUpsellActive { get; set; }

        [JsonProperty("totalCleanerUpsellExpired")]
        public bool TotalCleanerUpsellExpired { get; set; }

        [JsonProperty("totalDriveUpsellActive")]
        public bool TotalDriveUpsellActive { get; set; }

        [JsonProperty("totalDriveUpsellExpired")]
        public bool TotalDriveUpsellExpired { get; set; }

        /// <summary>
        /// Every discount is a double taken as sent, and 0 when absent. The discount and the
        /// IsUpsell flag come from separate fields.
        /// </summary>
        [JsonProperty("vpnDiscountPercentage")]
        public double VpnDiscountPercentage { get; set; }

        [JsonProperty("vpnIsUpsell")]
        public bool VpnIsUpsell { get; set; }

        [JsonProperty("vpnUpsellActive")]
        public bool VpnUpsellActive { get; set; }

        [JsonProperty("vpnUpsellExpired")]
        public bool VpnUpsellExpired { get; set; }

        [JsonProperty("adblockDiscountPercentage")]
        public double AdblockDiscountPercentage { get; set; }

        [JsonProperty("adblockIsUpsell")]
        public bool AdblockIsUpsell { get; set; }

        [JsonProperty("adblockUpsellActive")]
        public bool AdblockUpsellActive { get; set; }

        [JsonProperty("adblockUpsellExpired")]
        public bool AdblockUpsellExpired { get; set; }

        [JsonProperty("pwdVaultDiscountPercentage")]
        public double PwdVaultDiscountPercentage { get; set; }

        [JsonProperty("pwdVaultIsUpsell")]
        public bool PwdVaultIsUpsell { get; set; }

        [JsonProperty("pwdVaultUpsellActive")]
        public bool PwdVaultUpsellActive { get; set; }

        [JsonProperty("pwdVaultUpsellExpired")]
        public bool PwdVaultUpsellExpired { get; set; }

        /// <summary>
        /// The JSON name is idProDiscount, without Percentage, unlike the other discount fields,
        /// and it must match as written.
        /// </summary>
        [JsonProperty("idProDiscount")]
        public double IdProDiscount { get; set; }

        [JsonProperty("idProIsUpsell")]
        public bool IdProIsUpsell { get; set; }

        [JsonProperty("idProUpsellActive")]
        public bool IdProUpsellActive { get; set; }

        [JsonProperty("idProUpsellExpired")]
        public bool IdProUpsellExpired { get; set; }
    }
}
