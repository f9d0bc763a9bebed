/*
 * Builds the IPC Account message from the locally stored account, the API credentials and the
 * addon status. Scalar fields are copied first, then the Addons list is filled in three passes:
 * addons the addon status reports, active plan codes it does not report, and a fixed,
 * brand-dependent list of plan codes that are neither. Later passes search the addons already
 * added, so the order of the passes decides which entries survive. Data-breach subscribed emails
 * are copied last.
 */
using DorveNia.Api.Requests;
using Brand;
using Ipc.Protos.DataBreach;
using Ipc.Protos.SSApp;
using System;
using System.Collections.Generic;
using System.Linq;
using SecurityService.Configuration.LocalDisk;
using Utilizr.Util;
using Utilizr.Extensions;
using Account = Ipc.Protos.SSApp.Account;
using Addon = Ipc.Protos.SSApp.Addon;

namespace SecurityService.Configuration.IpcDtoHelpers
{
	internal static class AccountEx
	{
		/// <summary>
		/// Maps an unknown setting to NotUser so the app can tell it apart from an explicit
		/// false.
		/// </summary>
		private static ElsaToUser ConvertToElsaToUser(bool? elsaToUser)
		{
			if (elsaToUser == null)
				return ElsaToUser.NotUser;

			// Null has already returned above, so the cast reads a real value.
			if ((bool)elsaToUser)
				return ElsaToUser.SetupDone;

			return ElsaToUser.NotSetup;
		}

		internal static Account ToGrpcDto(
			this global::SecurityService.Configuration.LocalDisk.Account account, ApiCredentials apiCredentials, AddonStatus addonStatus)
		{
			// The tier returned here is stamped onto every addon built in all three passes, not
			// only those from this dictionary.
			Dictionary<string, DorveNia.Api.Requests.Addon> addonStatuses = addonStatus.GetAddons(out int tier);
			string[] activePlanCodes = addonStatus.GetActivePlanCodes();

			// Two brands put AVESSENTIAL in the ordered list; every other brand uses
			// BSAVESSENTIAL.
			string brandAvDedicatedPlanCode = Config.Instance.BrandID switch
			{
				BrandID.ZensaRel or BrandID.FirstAidKit => PlanCode.AVESSENTIAL_12M_1DT_1.WithTerm(),
				_ => PlanCode.BSAVESSENTIAL_12M_1DT_1.WithTerm(),
			};

			// The order of this list sets the order of the placeholder addons appended in the
			// third pass. PARENTALCONTROL goes last, and only when the account has a child domain.
			List<string> orderedPlanCodes =
			[
				PlanCode.BUNDLE.WithTerm(),
				PlanCode.ZENSARELANDVPNWITHDATABREACH.WithTerm(),
				PlanCode.ZENSAREL.WithTerm(),
				PlanCode.TOTALVPN.WithTerm(),
				PlanCode.TXAVANDTHEGANG.WithTerm(),
				PlanCode.IDENTITYPROTECT.WithTerm(),
				PlanCode.DATAPROTECT.WithTerm(),
				PlanCode.VPN.WithTerm(),
				brandAvDedicatedPlanCode,
				PlanCode.ELSATO.WithTerm(),
				PlanCode.ADBLOCK.WithTerm(),
			];

			if (!string.IsNullOrEmpty(account.ChildDomain))
				orderedPlanCodes.Add(PlanCode.PARENTALCONTROL.WithTerm());

			// Null strings become string.Empty because protobuf string fields reject null. Expires
			// falls back to the antivirus upsell expiry only when the plan has already expired and
			// that upsell is active. For example, with PlanExpires 1000, a current time of 2000
			// and an upsell expiry of 5000, Expires is 5000.
			var result = new Account
			{
				Id = apiCredentials.UserId ?? string.Empty,
				Created = account.AccountCreatedTimestamp,
				Email = apiCredentials.EmailAddress ?? string.Empty,
				DisplayEmail = account.DisplayEmail ?? string.Empty,
				FullName = apiCredentials.Name ?? string.Empty,
				Expires = (account.PlanExpires < DateTime.UtcNow.ToUnixTimestamp()) && account.AntivirusUpsellActive
					? account.AntivirusUpsellExpiryTimestamp
					: account.PlanExpires,
				PlanCode = account.PlanCode ?? string.Empty,
				IsDeviceLicenced = account.IsDeviceLicenced,
				PlanName = account.PlanName ?? string.Empty,
				DiscountPercentage = (double)account.DiscountPercentage,
				PreRenewalDiscount = account.PreRenewalDiscount,
				PreRenewalEligible = account.PreRenewalEligible,
				EvaluationLength = account.EvaluationLength,
				Country = account.Country ?? string.Empty,
				AntivirusUpsellActive = account.AntivirusUpsellActive,
				AntivirusUpsellExpired = account.AntivirusUpsellExpired,
				AntivirusUpellExpiry = account.AntivirusUpsellExpiryTimestamp,
				VpnIsUpsellForBrand = account.VpnIsUpsellForBrand,
				VpnDiscountPercentage = account.VpnDiscountPercentage,
				VpnUpsellActive = account.VpnUpsellActive,
				VpnUpsellExpired = account.VpnUpsellExpired,
				PwdVaultIsUpsellForBrand = account.PwdVaultIsUpsellForBrand,
				PwdVaultDiscountPercentage = account.PwdVaultDiscountPercentage,
				PwdVaultUpsellActive = account.PwdVaultUpsellActive,
				PwdVaultUpsellExpired = account.PwdVaultUpsellExpired,
				AdBlockIsUpsellForBrand = account.AdBlockIsUpsellForBrand,
				AdBlockDiscountPercentage = account.AdBlockDiscountPercentage,
				AdBlockUpsellActive = account.AdBlockUpsellActive,
				AdBlockUpsellExpired = account.AdBlockUpsellExpired,
				IdProtectIsUpsellForBrand = account.IdProtectIsUpsellForBrand,
				IdProtectDiscountPercentage = account.IdProtectDiscountPercentage,
				IdProtectUpsellActive = account.IdProtectUpsellActive,
				IdProtectUpsellExpired = account.IdProtectUpsellExpired,
				ElsaToConfigured = ConvertToElsaToUser(account.ElsaToConfigured),
				PasswordExtensionUpsellActive = account.PasswordExtensionUpsellActive,
				PasswordExtensionUpsellExpired = account.PasswordExtensionUpsellExpired,
				CleanerUpsellActive = account.TotalCleanerUpsellActive,
				CleanerUpsellExpired = account.TotalCleanerUpsellExpired,
				DriveUpsellActive = account.TotalDriveUpsellActive,
				DriveUpsellExpired = account.TotalDriveUpsellExpired,
				Sso = new Sso
				{
					Token = apiCredentials.SSOToken()
						?.ToUnsecureString() ?? string.Empty,
					Expires = apiCredentials.SSOExpiryTimestamp,
					QueryParam = apiCredentials.SSOQueryParam ?? string.Empty
				},
				MobileInstalled = account.MobileInstalled,
				MobileAppDownloadQrCodeAntivirus = account.MobileAppDownloadQrCodeAntivirus ?? string.Empty,
				MobileAppDownloadQrCodeAntivirusUpdatedUtc = account.MobileDownloadQrCodeAntivirusUpdatedUtc,
				MobileAppDownloadQrCodeAdblock = account.MobileAppDownloadQrCodeAdblock ?? string.Empty,
				MobileAppDownloadQrCodeAdblockUpdatedUtc = account.MobileDownloadQrCodeAdblockUpdatedUtc,
				MobileAppDownloadQrCodePassword = account.MobileAppDownloadQrCodePassword ?? string.Empty,
				MobileAppDownloadQrCodePasswordUpdatedUtc = account.MobileDownloadQrCodePasswordUpdatedUtc,
				MobileAppDownloadQrCodeDrive = account.MobileAppDownloadQrCodeDrive ?? string.Empty,
				MobileAppDownloadQrCodeUpdatedUtc = account.MobileDownloadQrCodeDriveUpdatedUtc,
				TotalLicenses = apiCredentials.TotalLicenses,
				UsedLicenses = apiCredentials.UsedLicenses,
				HasUnlimitedLicenses = apiCredentials.HasUnlimitedLicenses,
				ChildDomain = account.ChildDomain ?? string.Empty,
				AutoRenewalHash = account.AutoRenewalHash ?? string.Empty,
				AutoRenewalDisabledTimestamp = account.AutoRenewalDisabledTimestamp,
				EmailBoucnedPendingUpdate = account.EmailBouncedPendingUpdate
			};

			// First pass: one Addon for each entry the addon status reports, keyed by its
			// dictionary key.
			foreach (var item in addonStatuses)
			{
				// Each listed plan code takes its expiry from the account flag named in its arm.
				// Any other plan code is never marked expired.
				bool IsExpired = item.Value.PlanCode switch
				{
					var pc when pc == PlanCode.DATAPROTECT.WithTerm() => account.AdBlockUpsellExpired,
					var pc when pc == PlanCode.VPN.WithTerm() => account.PwdVaultUpsellExpired,
					var pc when pc == PlanCode.BSAVESSENTIAL_12M_1DT_1.WithTerm() || pc == PlanCode.AVESSENTIAL_12M_1DT_1.WithTerm() => account.VpnUpsellExpired,
					var pc when pc == PlanCode.IDENTITYPROTECT.WithTerm() => account.IdProtectUpsellExpired,
					_ => false,
				};

				// A free or evaluation account sees DATAPROTECT only if it already owns it.
				if (item.Value.PlanCode == PlanCode.DATAPROTECT.WithTerm() && result.IsFreeOrEvaluation && !item.Value.UserHasAddon)
					continue;

				// VPN also counts as owned when the VPN plan code is among the active plans.
				bool UserHasAddon = (item.Value.PlanCode == PlanCode.VPN.WithTerm())
					? item.Value.UserHasAddon || activePlanCodes.Contains(PlanCode.VPN.WithTerm())
					: item.Value.UserHasAddon;

				// While TOTALVPNWITHDATABREACH is active, the reported VPN entry is left out.
				if (activePlanCodes.Contains(PlanCode.TOTALVPNWITHDATABREACH.WithTerm()) && item.Value.PlanCode == PlanCode.VPN.WithTerm())
					continue;

				var addon = new Addon
				{
					Currency = item.Value.Currency,
					Description = item.Value.Description,
					Discount = item.Value.Discount,
					Name = item.Value.Name,
					AddonKey = item.Key,
					RealPlanCode = item.Value.PlanCode,
					Price = item.Value.Price,
					RegularPrice = item.Value.RegularPrice,
					Term = item.Value.Term,
					UserCanBuy = item.Value.UserCanBuy,
					UserHasAddon = UserHasAddon,
					Tier = tier,
					IsExpired = IsExpired
				};

				result.Addons.Add(addon);
			}

			// Matches RealPlanCode without regard to case against whatever result.Addons holds at
			// the moment of the call, so its answer depends on how far the passes have got.
			bool TrySelectActivePlanAddon(string planCode, out Addon? addon)
			{
				addon = result.Addons.FirstOrDefault(p => planCode.Equals(p.RealPlanCode, StringComparison.OrdinalIgnoreCase));
				return addon != null;
			}

			// Lets at most one bundle-style plan code through per pass. It is reset before the
			// third pass.
			bool usedAddOn = false;
			// Second pass: active plan codes with no reported addon of exactly the same plan code.
			foreach (var p in activePlanCodes.Where(p => !addonStatuses.Where(q => q.Value.PlanCode == p).Any()))
			{
				// Without an addon status id, this pass adds nothing.
				if (addonStatus.AddonStatusId == null)
					continue;

				Addon? version = null;
				// An active code that already has an addon is skipped so it is not listed twice.
				// Either antivirus code counts as a match for the other.
				if (p == PlanCode.TOTALVPNWITHDATABREACH.WithTerm() && TrySelectActivePlanAddon(PlanCode.TOTALVPNWITHDATABREACH.WithTerm(), out version))
					continue;
				if (p == PlanCode.VPN.WithTerm() && TrySelectActivePlanAddon(PlanCode.VPN.WithTerm(), out version))
					continue;
				if (p == PlanCode.BSAVESSENTIAL_12M_1DT_1.WithTerm() && (TrySelectActivePlanAddon(PlanCode.BSAVESSENTIAL_12M_1DT_1.WithTerm(), out version) || TrySelectActivePlanAddon(PlanCode.AVESSENTIAL_12M_1DT_1.WithTerm(), out version)))
					continue;
				if (p == PlanCode.AVESSENTIAL_12M_1DT_1.WithTerm() && (TrySelectActivePlanAddon(PlanCode.AVESSENTIAL_12M_1DT_1.WithTerm(), out version) || TrySelectActivePlanAddon(PlanCode.BSAVESSENTIAL_12M_1DT_1.WithTerm(), out version)))
					continue;
				// Bundle-style codes are skipped when TOTALVPN is active. Otherwise only the first
				// one met is kept: with BUNDLE and ZENSAREL both active and unreported, only the
				// one earlier in activePlanCodes is added.
				if (p == PlanCode.BUNDLE.WithTerm() || p == PlanCode.ZENSARELANDVPNWITHDATABREACH.WithTerm() || p == PlanCode.ZENSAREL.WithTerm() || p == PlanCode.CLEANER.WithTerm())
				{
					if (activePlanCodes.Any(c => c.Equals(PlanCode.TOTALVPN.WithTerm(), StringComparison.OrdinalIgnoreCase)) || usedAddOn)
						continue;
					usedAddOn = true;
				}

				// Active codes are shown as owned and not buyable, and they share the account's
				// own expired state.
				var addon = new Addon
				{
					UserCanBuy = false,
					UserHasAddon = true,
					Tier = tier,
					IsExpired = result.IsExpired,
					RealPlanCode = p,
					AddonKey = version?.AddonKey ?? string.Empty
				};
				result.Addons.Add(addon);
			}

			usedAddOn = false;
			// Third pass: ordered codes that are neither active nor reported, compared without
			// regard to case against the reported plan codes.
			foreach (var p in orderedPlanCodes.Where(p => !activePlanCodes.Contains(p) && !addonStatuses.Any(q => q.Value.PlanCode.Equals(p, StringComparison.OrdinalIgnoreCase))))
			{
				// With no addon status id, the loop ends at once, so no placeholders are added.
				if (addonStatus.AddonStatusId == null)
					break;

				// These three codes never get a placeholder entry.
				if (p == PlanCode.DATAPROTECT.WithTerm() || p == PlanCode.TXAVANDTHEGANG.WithTerm() || p == PlanCode.TOTALVPN.WithTerm())
					continue;

				if (p == PlanCode.BUNDLE.WithTerm() || p == PlanCode.ZENSARELANDVPNWITHDATABREACH.WithTerm() || p == PlanCode.ZENSAREL.WithTerm())
				{
					// Free or evaluation accounts get no bundle-style placeholder. Other accounts
					// get at most one, and none while TOTALVPN is active.
					if (result.IsFreeOrEvaluation)
						continue;
					if (activePlanCodes.Any(c => c.Equals(PlanCode.TOTALVPN.WithTerm(), StringComparison.OrdinalIgnoreCase)) || usedAddOn)
						continue;
					usedAddOn = true;
				}

				// IDENTITYPROTECT is added only if result already holds an addon with exactly this
				// code.
				if (p == PlanCode.IDENTITYPROTECT.WithTerm() && result.Addons.All(a => a.RealPlanCode != p))
					continue;

				// Either VPN variant is skipped when an addon for one of them already exists.
				if (
					(p == PlanCode.VPN.WithTerm() || p == PlanCode.TOTALVPNWITHDATABREACH.WithTerm())
					&& (TrySelectActivePlanAddon(PlanCode.TOTALVPNWITHDATABREACH.WithTerm(), out var version1) || TrySelectActivePlanAddon(PlanCode.VPN.WithTerm(), out version1)))
					continue;

				// Placeholders are not owned. The one exception is PARENTALCONTROL, which counts
				// as owned under an active antivirus upsell or complimentary access.
				var UserHasAddon = false;
				if (p == PlanCode.PARENTALCONTROL.WithTerm())
					UserHasAddon = result.AntivirusUpsellActive || result.HasComplimentaryAccessForNonTavAccount;

				// The plan code itself serves as the addon key, since these entries have no key
				// from the addon status.
				var addon = new Addon
				{
					UserCanBuy = false,
					UserHasAddon = UserHasAddon,
					Tier = tier,
					IsExpired = false,
					RealPlanCode = p,
					AddonKey = p
				};
				result.Addons.Add(addon);
			}

			// A missing verification value becomes an empty string, and a missing breach time
			// becomes the default value.
			foreach (var bc in account.GetBreachSubscribedEmails())
			{
				result.DataBreachSubscribedEmails.Add(
					new DataBreachSubscribedEmail
					{
						Email = bc.Email,
						SubscriptionVerified = bc.SubscriptionVerified ?? string.Empty,
						MostRecentBreachUtc = bc.MostRecentBreachUtc.GetValueOrDefault(),
					});
			}

			return result;
		}
	}
}
