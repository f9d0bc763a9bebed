/*
 * Collects the plan and add-on codes the API uses as string constants, with one helper that tells
 * whether a code names one of the two VPN plans.
 */
using System;

namespace DorveNia.Api
{
    public static class PlanCodes
    {
        public const string AdditionalDevices         = "ADDDEV";
        public const string ThreeAdditionalDevices    = "THREEDEV";
        public const string SmartPhoneProtection      = "SPPRO";
        public const string FamilyPack                = "FAMPACK";
        public const string HomeProtection            = "HOMEPRO";
        public const string AvEbook                   = "AVEBOOK";
        public const string VpnSafeBrowsing           = "VPN";
        public const string VpnTotal                  = "TVNAD";
        public const string UnlimitedDevices          = "UNLMDEV";
        public const string FileShredder              = "FSHRED";
        public const string BrowserManager            = "BROMAN";
        public const string RealtimeProtection        = "RTP";
        public const string PrioritySupport           = "PRISUP";
        public const string AdBlock                   = "ADBLOC";
        public const string PwdVault                  = "PASSVA";
        public const string IdProtect                 = "IDPRO1";
        public const string ElsaTo             = "TOTPA";
        public const string TotalAV                   = "TOTAV";
        public const string Cleaner                   = "TOTCLEAN";
        public const string Drive                     = "TOTDRADD";

        /// <summary>
        /// Compares case-insensitively against VpnTotal and VpnSafeBrowsing only, so "vpn" and
        /// "tvnad" return true while any other code, including null, returns false.
        /// </summary>
        public static bool IsVpnPlanCode(string code)
        {
            return VpnTotal.Equals(code, StringComparison.OrdinalIgnoreCase)
                || VpnSafeBrowsing.Equals(code, StringComparison.OrdinalIgnoreCase);
        }
    }
}
