using DorveNia.Api;

namespace SecurityService.Configuration.LocalDisk
{
    /// <summary>
    /// Plans and add-ons the app lists. WithTerm gives the code the server uses for each.
    /// </summary>
    public enum PlanCode
    {
        BUNDLE,
        ZENSARELANDVPNWITHDATABREACH,
        ZENSAREL,
        TOTALVPN,
        TOTALVPNWITHDATABREACH,
        TXAVANDTHEGANG,
        IDENTITYPROTECT,
        DATAPROTECT,
        VPN,
        AVESSENTIAL_12M_1DT_1,
        BSAVESSENTIAL_12M_1DT_1,
        ELSATO,
        ADBLOCK,
        PARENTALCONTROL,
        CLEANER,
    }

    public static class PlanCodeEx
    {
        /// <summary>
        /// The server's code for the plan: the one PlanCodes names where it has one, otherwise the
        /// name itself (those names already carry their term).
        /// </summary>
        public static string WithTerm(this PlanCode planCode)
        {
            return planCode switch
            {
                PlanCode.VPN => PlanCodes.VpnSafeBrowsing,
                PlanCode.TOTALVPN => PlanCodes.VpnTotal,
                PlanCode.IDENTITYPROTECT => PlanCodes.IdProtect,
                PlanCode.ADBLOCK => PlanCodes.AdBlock,
                PlanCode.ELSATO => PlanCodes.ElsaTo,
                PlanCode.CLEANER => PlanCodes.Cleaner,
                _ => planCode.ToString(),
            };
        }
    }
}
