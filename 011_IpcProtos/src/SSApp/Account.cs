using System;
using System.Linq;
using DorveNia.Api;
using DorveNia.Api.Requests;

namespace Ipc.Protos.SSApp
{
    /// <summary>
    /// The account kinds derived from the plan fields. Expires and Created are unix seconds. An
    /// evaluation has an EvaluationLength above 0; a paid plan has a plan code; every other account
    /// is a free account.
    /// </summary>
    public sealed partial class Account
    {
        /// <summary>Ending of the e-mail address of an account made by an anonymous sign-up.</summary>
        public const string AutoSignupEmailDomain = "@autosignup.invalid";

        private const long SixtyDaysSeconds = 60L * 24 * 60 * 60;

        private static long NowUnix => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        public bool IsAnonymousEmailAccount => IsAnonymousEmail(Email);

        /// <summary>True for an address made by an anonymous sign-up.</summary>
        public static bool IsAnonymousEmail(string email) =>
            !string.IsNullOrEmpty(email) && email.EndsWith(AutoSignupEmailDomain, StringComparison.InvariantCultureIgnoreCase);

        /// <summary>True once the plan's expiry time has passed; an unset expiry (0) never expires.</summary>
        public bool IsExpired => Expires > 0 && Expires < NowUnix;

        public bool IsEvaluationTrial => EvaluationLength > 0;

        public bool IsPaid => !IsEvaluationTrial && !string.IsNullOrEmpty(PlanCode);

        public bool IsFreeScanTrial => !IsPaid && !IsEvaluationTrial;

        public bool IsFreeOrEvaluation => IsFreeScanTrial || IsEvaluationTrial;

        public bool IsPaidAndNotExpired => IsPaid && !IsExpired;

        public bool IsExpiredPaidUser => IsPaid && IsExpired;

        public bool IsEvaluationTrialAndNotExpired => IsEvaluationTrial && !IsExpired;

        public bool IsExpiredEvaluation => IsEvaluationTrial && IsExpired;

        public bool IsExpiredEvaluationOver60Days => IsExpiredEvaluation && Expires < NowUnix - SixtyDaysSeconds;

        /// <summary>A free account created more than 30 days ago.</summary>
        public bool IsFreeAccountOver30days => IsFreeScanTrial && Created > 0 && Created < NowUnix - 30L * 24 * 60 * 60;

        /// <summary>A free account created more than 60 days ago.</summary>
        public bool IsFreeAccountOver60Days => IsFreeScanTrial && Created > 0 && Created < NowUnix - SixtyDaysSeconds;

        /// <summary>Whole days left before the plan expires (0 on the last day or after); null without an expiry.</summary>
        public int? DaysUntilExpiry => Expires > 0 ? (int)Math.Max(0, Math.Ceiling((Expires - NowUnix) / 86400.0)) : null;

        /// <summary>An evaluation that is still running but has at most two days left.</summary>
        public bool IsEvaluationTrialEnding => IsEvaluationTrialAndNotExpired && DaysUntilExpiry <= 2;

        /// <summary>Device licences not yet used.</summary>
        public int RemainingLicences => Math.Max(0, TotalLicenses - UsedLicenses);

        public string ChildDomainDisplayName => ChildDomain;

        /// <summary>
        /// Real-time protection and web shield come with a current paid plan, a running evaluation
        /// or an active antivirus upsell.
        /// </summary>
        public bool CanEnableRealtime => IsPaidAndNotExpired || IsEvaluationTrialAndNotExpired || (AntivirusUpsellActive && !AntivirusUpsellExpired);

        public bool CanEnableWebShield => CanEnableRealtime;

        public bool CanEnableCloudScanning => CanEnableRealtime;

        // The account's original brand, told by its plan code (VPN, password or other products).
        public bool IsOriginalBrandVpn => PlanCodeStartsWith("VPN", PlanCodes.VpnTotal);

        public bool IsOriginalBrandPassword => PlanCodeStartsWith("ELSATO", PlanCodes.ElsaTo, PlanCodes.PwdVault);

        public bool IsOriginalBrandNotAntivirus => IsOriginalBrandVpn || IsOriginalBrandPassword || PlanCodeStartsWith("ADBLOCK", "IDENTITYPROTECT", "DATAPROTECT", PlanCodes.AdBlock, PlanCodes.IdProtect);

        /// <summary>An account of another brand that has been given the antivirus through an active upsell.</summary>
        public bool HasComplimentaryAccessForNonTavAccount => IsOriginalBrandNotAntivirus && AntivirusUpsellActive && !AntivirusUpsellExpired;

        public bool HasComplimentaryAccessForNonTelderelAccount => HasComplimentaryAccessForNonTavAccount;

        // Add-ons the user holds, matched on the add-on key or plan code (which may carry a term suffix).
        public bool HasVpn => OwnedAddon(PlanCodes.VpnSafeBrowsing, PlanCodes.VpnTotal) != null;

        public bool HasVpnAndNotExpired => OwnedAndNotExpired(PlanCodes.VpnSafeBrowsing, PlanCodes.VpnTotal);

        public bool HasAdBlockAndNotExpired => OwnedAndNotExpired(PlanCodes.AdBlock);

        /// <summary>Ad blocking is part of the user's suite through the add-on or an active upsell.</summary>
        public bool AdblockOverride => HasAdBlockAndNotExpired || (AdBlockUpsellActive && !AdBlockUpsellExpired);

        public bool HasIdProtectAndNotExpired => OwnedAndNotExpired(PlanCodes.IdProtect);

        public bool HasPwdVault => OwnedAddon(PlanCodes.PwdVault) != null;

        public bool HasPwdVaultAndNotExpired => OwnedAndNotExpired(PlanCodes.PwdVault);

        public bool HasPasswordExtension => OwnedAddon(PlanCodes.ElsaTo) != null;

        public bool HasPasswordExtensionAndNotExpired => OwnedAndNotExpired(PlanCodes.ElsaTo);

        public bool HasCleaner => OwnedAddon(PlanCodes.Cleaner) != null;

        public bool HasCleanerAndNotExpired => OwnedAndNotExpired(PlanCodes.Cleaner);

        public bool HasDrive => OwnedAddon(PlanCodes.Drive) != null;

        public bool HasDriveAndNotExpired => OwnedAndNotExpired(PlanCodes.Drive);

        public bool HasCouponExtension => OwnedAddon("HPYSLMBR") != null;

        /// <summary>The web shield browser extension comes with web shield itself.</summary>
        public bool HasWebShieldExtension => CanEnableWebShield;

        /// <summary>
        /// The add-on with that key when the user can buy it in the app; null when there is none, or
        /// when the user already holds it and <paramref name="includeOwned"/> is false.
        /// </summary>
        public Addon GetAddonWithInAppPurchaseChecks(string addonKey, bool includeOwned)
        {
            return Addons.FirstOrDefault(a => string.Equals(a.AddonKey, addonKey, StringComparison.OrdinalIgnoreCase)
                && a.UserCanBuy
                && (includeOwned || !a.UserHasAddon));
        }

        /// <summary>The renewal offer held in AutoRenewalHash; null when there is none or it cannot be read.</summary>
        public AutoRenewalHashResponseDto GetAutoRenewalInfoWithOtherBrandChecks()
        {
            return AutoRenewalHashResponse.DecodeHash(AutoRenewalHash);
        }

        private bool PlanCodeStartsWith(params string[] prefixes)
        {
            return !string.IsNullOrEmpty(PlanCode)
                && prefixes.Any(p => PlanCode.StartsWith(p, StringComparison.OrdinalIgnoreCase));
        }

        private Addon OwnedAddon(params string[] codes)
        {
            return Addons.FirstOrDefault(a => a.UserHasAddon && codes.Any(c =>
                (a.AddonKey ?? string.Empty).StartsWith(c, StringComparison.OrdinalIgnoreCase)
                || (a.RealPlanCode ?? string.Empty).StartsWith(c, StringComparison.OrdinalIgnoreCase)));
        }

        private bool OwnedAndNotExpired(params string[] codes)
        {
            var addon = OwnedAddon(codes);
            return addon != null && !addon.IsExpired;
        }
    }
}
