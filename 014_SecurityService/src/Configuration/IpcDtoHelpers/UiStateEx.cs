/*
 * Copies the stored UI state into the IPC UIState message so the app can read when each prompt,
 * upsell, scan and notification last happened. Some fields change names on the way. The split-test
 * flags are read from the nested SplitTest object. Lists and dictionaries cannot be assigned in
 * one step, so they are filled after the message is built.
 */
using SecurityService.Configuration.LocalDisk;
using Ipc.Protos.SSApp;
using Utilizr.Extensions;
using UIState = Ipc.Protos.SSApp.UIState;

namespace SecurityService.Configuration.IpcDtoHelpers
{
	internal static class UiStateEx
	{
		internal static UIState ToGrpcDto(this global::SecurityService.Configuration.LocalDisk.UIState uiState)
		{
			// Values are copied one to one even where the names differ: EarlyRenewalOfferShownUtc
			// goes to EarlyRenewalOfferUtc, ExpiredAddonShownUtc to ExpiredUpsellShownUtc, and
			// PasswordVaultExported to IsPasswordVaultExported. The two nullable strings fall back
			// to empty because protobuf string fields reject null.
			var result = new UIState
			{
				AnonymousAccountErrorLastShownUtc = uiState.AnonymousAccountErrorLastShownUtc,
				AutoTrialUpgraded = uiState.AutoTrialUpgraded,
				DataBreachCheckPromptShownUtc = uiState.DataBreachCheckPromptShownUtc,
				EarlyRenewalOfferUtc = uiState.EarlyRenewalOfferShownUtc,
				EvaluationCountdownNotificationLastDayShown = uiState.EvaluationCountdownNotificationLastDayShown,
				EvaluationCountdownNotificationSeriesIndex = uiState.EvaluationCountdownNotificationSeriesIndex,
				ExpiredEvaluationAccountPopupShownUtc = uiState.ExpiredEvaluationAccountPopupShownUtc,
				ExpiredUpsellShownUtc = uiState.ExpiredAddonShownUtc,
				IdProtectUpsellShownUtc = uiState.IdProtectUpsellShownUtc,
				InstalledEstimateUtc = uiState.InstalledEstimatedUtc,
				WasCustomScanSetOnce = uiState.WasCustomScanSetOnce,
				LastOnDemandScanCompleteUtc = uiState.LastOnDemandScanCompletedUtc,
				LastOnDemandScanDetectionCount = uiState.LastOnDemandScanDetectionCount,
				LastOnDemandScanType = uiState.LastOnDemandScanType,
				LastTrialOfferUpgradeTimestampUtc = uiState.LastTrialOfferUpgradeTimestampUtc,
				LastScheduledAntivirusScanStartedUtc = uiState.LastScheduledAntivirusScanStartedUtc,
				LastQuarantineNotificationUtc = uiState.LastQuarantineNotificationUtc,
				LastQuarantineViewedUtc = uiState.LastQuarantineViewedUtc,
				NotificationAddonUpsellShownUtc = uiState.NotificationAddonUpsellShownUtc,
				LoginTimestampUtc = uiState.LoginTimestampUtc,
				NotificationEstimatedPaidUpgradeUtc = uiState.NotificationsEstimatedPaidUpgradeUtc,
				PasswordUpsellShownUtc = uiState.PasswordUpsellShownUtc,
				ElsaToWarningShownUtc = uiState.ElsaToWarningShownUtc,
				TrialRevertedOnce = uiState.TrialRevertedOnce,
				VpnUpsellShownUtc = uiState.VpnUpsellShownUtc,
				IsPasswordVaultExported = uiState.PasswordVaultExported,
				IsReviewSubmitted = uiState.ReviewSubmitted,
				LastShownApiPushNotificationId = uiState.LastShownApiPushNotificationId,
				RateUsShownUtc = uiState.RateUsShownUtc,
				RateUsShowCount = uiState.RateUsShowCount,

				// NOLINTNEXTLINE
				ShowOnboardingScanProgressCookieTrayNotification = uiState.SplitTest.ShowOnboardingScanProgressCookieTrayNotification,
				// NOLINTNEXTLINE
				ShowSmartScanProgressMalwareTrayNotification = uiState.SplitTest.ShowSmartScanProgressMalwareTrayNotification,

				ShowPostOnboardingScanWindow = uiState.SplitTest.ShowPostOnboardingScanWindow,

				ShowTrialUserRatingWindow = uiState.SplitTest.ShowTrialUserRatingWindow,

				ShowFreeUserRatingWindow = uiState.SplitTest.ShowFreeUserRatingWindow,

				ShowVpnAddonRatingWindow = uiState.SplitTest.ShowVpnAddonRatingWindow,

				LastConnectedVpnCountryCode = uiState.LastConnectedVpnServerCountryCode ?? string.Empty,

				MainUiScanId = uiState.MainUiScanId ?? string.Empty,

				BrowserExtensionInstalledAdblock = uiState.BrowserExtensionInstalledAdblock
			};

			// Generated protobuf repeated fields have no setter, so items are appended to the
			// empty lists of the new message.
			result.ShownOnceNotifications.AddRange(uiState.GetShownOnceNotifications());
			result.DismissedCompletedSetupProducts.AddRange(uiState.GetDismissedCompletedSetupProducts());
			result.CrossBrandInstallStarted.AddRange(uiState.GetCrossBrandInstallStarted());

			// Map fields are filled through the indexer, which overwrites a key that already
			// exists instead of throwing the way Add would.
			foreach (var v in uiState.AddonOrderPlacedTimestampsUtc)
			{
				result.AddonOrderedTimestampsUtc[v.Key] = v.Value;
			}

			// Data-breach scan entries are copied key by key in the same way.
			foreach (var v in uiState.DataBreachScans)
			{
				result.DataBreachScans[v.Key] = v.Value;
			}

			return result;
		}
	}
}
