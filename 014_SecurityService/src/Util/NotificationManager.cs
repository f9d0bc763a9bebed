/*
 * Decides which toast notification, if any, to raise for the signed-in user, and passes it to
 * subscribers of the ShowNotification event. A System.Threading.Timer fires every 10 minutes, or
 * every minute when the speed-up marker file exists, and its callback runs RunScheduledPopups
 * under a non-blocking lock. That method builds one Account DTO and tries a fixed, prioritised
 * chain of checks, stopping at the first that returns true. Each check reads account flags from
 * the shared AppState, throttles itself with timestamps held in AppState.UIState, and persists
 * them through LiteDbManager. Scheduled and direct toasts alike go through OnShowNotification,
 * which drops a toast when the user's preference for its category is off.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DorveNia.Api.Requests;
using Utilizr.Extensions;
using Utilizr.Logging;
using Utilizr.Rest.Client;
using Utilizr.Util;
using Ipc.Protos.SSApp;
using SecurityService.Configuration.IpcDtoHelpers;
using DorveNia.Api;
using Utilizr;
using Utilizr.Win;
using System.IO;
using SecurityService.Configuration;
using SecurityService.Configuration.LocalDisk;
using System.ServiceProcess;
using Account = Ipc.Protos.SSApp.Account;
using UIState = SecurityService.Configuration.LocalDisk.UIState;
using APIClientWrapper = Utilizr.Rest.Client.AbstractRestClient;

namespace SecurityService.Util
{
	/// <summary>
	/// Owns the popup timer and every throttling rule for tray toasts; the UIState object in
	/// AppState is the memory that keeps the rules apart across ticks and restarts.
	/// </summary>
	public class NotificationManager
	{

		/// <summary>
		/// Signature of ShowNotification handlers; they receive the fully built toast, including
		/// any API-supplied text.
		/// </summary>
		public delegate void NotificationDueDelegate(ToastNotification notification);

		/// <summary>
		/// Raised from OnShowNotification on whichever thread called it, which for scheduled popups
		/// is a thread-pool timer thread.
		/// </summary>
		public event NotificationDueDelegate ShowNotification;

		private const string _logCat = "notification-manager";

        /// <summary>
        /// Static, so it is shared by every instance; SetNotificationTimer rewrites it on each call
        /// before arming the timer.
        /// </summary>
        private static int _timerCallbackMinutes = 10;

        private Timer _popupTimer;

		/// <summary>
		/// Taken with Monitor.TryEnter in the timer callback, so a tick that arrives while the
		/// previous one is still running skips its work instead of queueing behind it.
		/// </summary>
		private readonly object POPUP_SCHEDULE_LOCK = new();

		private readonly AppState _appState;

        /// <summary>
        /// The timer starts only for a logged-in user; otherwise no scheduled popups run until
        /// SetNotificationTimer is called from outside.
        /// </summary>
        internal NotificationManager(AppState appState, bool isLoggedIn)
        {
            _appState = appState;
            if (isLoggedIn == true)
            {
                SetNotificationTimer();
            }
        }

		/// <summary>
		/// Can be called repeatedly: the first call creates the timer, later calls reset both the
		/// due time and the period to the current interval.
		/// </summary>
		public void SetNotificationTimer()
        {
            try
            {
                // The mere presence of the file at Files.SpeedupPopupsPath shortens the interval
                // to one minute; its content is never read.
                if (File.Exists(Files.SpeedupPopupsPath))
                {
                    _timerCallbackMinutes = 1;
                }
                else
                {
                    _timerCallbackMinutes = 10;
                }                
            }
            catch (Exception e)
            {
                // Any file-system error falls back to the normal 10-minute interval, so a failed
                // probe never stops the timer from being armed.
                _timerCallbackMinutes = 10;
                Log.Exception(_logCat, e, "Failed to speed popups for testing");
            }
            
            if (_popupTimer == null)
            {
                // Due time equals the period, so the first check runs a full interval after arming
                // rather than immediately; the value is minutes times 60000 milliseconds, e.g. 10
                // gives 600000 ms.
                _popupTimer = new Timer(PopupTimerCallback, null, _timerCallbackMinutes * 60000, _timerCallbackMinutes * 60000);
            }
            else
            {
                // Change restarts the countdown, so calling this again postpones the next tick by
                // a full interval.
                _popupTimer.Change(_timerCallbackMinutes * 60000, _timerCallbackMinutes * 60000);
            }
        }

        /// <summary>
        /// Timer callback; the state argument is unused, as the timer is created with null state.
        /// </summary>
        private void PopupTimerCallback(object state)
        {
            try
            {
                // TryEnter returns at once; a false result means another tick holds the lock, and
                // this tick then does no scheduling work.
                if (Monitor.TryEnter(POPUP_SCHEDULE_LOCK))
                {
                    RunScheduledPopups();
                }

            }
            catch (Exception e)
            {
                Log.Exception(_logCat, e, "Scheduled popup exception");
            }
            finally
            {
                try
                {
                    Monitor.Exit(POPUP_SCHEDULE_LOCK);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Wraps one check so that an exception is logged and reported as "nothing shown", letting
        /// RunScheduledPopups move on to the next check in the chain.
        /// </summary>
        private bool TryScheduledAction(Func<bool> f)
        {
            try
            {
                return f();
            }
            catch (Exception e)
            {
                Log.Exception(e, message: "Scheduled event failed");
            }

            return false;
        }

		/// <summary>
		/// Priority chain: checks earlier in the list win, so an evaluation countdown outranks
		/// trial offers, which outrank renewal and account-health prompts, upsells, nags and
		/// finally API-driven messages. The first check returning true ends the tick.
		/// </summary>
		public void RunScheduledPopups()
		{
			// Logged-out users get no scheduled popups at all; this is re-checked on each tick,
			// not only at construction.
			if (_appState.ApiCredentials.IsLoggedIn == false)
			{
				return;
			}
			
			// The DTO is built once per tick and shared by all checks, so they all judge the same
			// snapshot of account flags; some checks still read _appState.Account directly.
			var account = _appState.Account.ToGrpcDto(_appState.ApiCredentials, _appState.AddonStatus);

			if (TryScheduledAction(() => RunScheduledEvaluationCountdown(account)))
			{
				return;
			}
			if (TryScheduledAction(() => RunScheduledAutoTrialUpgrade(account)))
			{
				return;
			}
			if (TryScheduledAction(() => RunScheduledOfferTrialUpgrade(account)))
			{
				return;
			}
			if (TryScheduledAction(() => RunScheduledEarlyRenewalOffer(account)))
			{
				return;
			}
			if (TryScheduledAction(() => RunAccountEmailErrorAnonymousAccounts(account)))
			{
				return;
			}
			if (TryScheduledAction(() => RunAccountEmailsBouncingCheck(account)))
			{
				return;
			}
			if (TryScheduledAction(() => RunScheduledEvaluationExpiredPopup(account)))
			{
				return;
			}
			if (TryScheduledAction(() => RunScheduledExpiredPopup(account)))
			{
				return;
			}
			if (TryScheduledAction(() => RunScheduledElsaToNotSetupPopup()))
			{
				return;
			}
			if (TryScheduledAction(() => RunScheduledVpnUpsell(account)))
			{
				return;
			}
			if (TryScheduledAction(() => RunScheduledIdProtectUpsell(account)))
			{
				return;
			}
			if (TryScheduledAction(() => RunScheduledPasswordExtensionUpsell(account)))
			{
				return;
			}
			if (TryScheduledAction(() => RunScheduledAddonExpired(account)))
			{
				return;
			}
			if (TryScheduledAction(() => RunScheduledFeatureEncouragement(account)))
			{
				return;
			}
			if (TryScheduledAction(() => RunScheduledPaidFeatureEncouragement(account)))
			{
				return;
			}
			if (TryScheduledAction(() => RunScheduledFreeUserRealtimeNag(account)))
			{
				return;
			}
			if (TryScheduledAction(() => RunScheduledTrialUserUpgradeNag(account)))
			{
				return;
			}
			if (TryScheduledAction(() => RunDataBreachCheckPrompt(account)))
			{
				return;
			}
			if (TryScheduledAction(() => RunScheduledEmailMergeAccountsNag()))
			{
				return;
			}
			if (TryScheduledAction(() => RunScheduledCompleteSetup()))
			{
				return;
			}
			if (TryScheduledAction(() => RunScheduledApiDrivenNotification()))
			{
				return;
			}
		}

		/// <summary>
		/// Shows one toast per remaining day in the last week of an unexpired evaluation, cycling
		/// through a series of feature-themed messages chosen by GetModeForCountdown.
		/// </summary>
		private bool RunScheduledEvaluationCountdown(Account account)
		{
            if (account.IsEvaluationTrial == false)
            {
                return false;
            }

            if (account.IsExpiredEvaluation == true)
            {
                return false;
            }

			// A missing expiry count becomes -1 and is rejected below, so the countdown only runs
			// with a known value from 0 to 7.
			int daysCountdown = account.DaysUntilExpiry ?? -1;

			if (daysCountdown >= 8 || daysCountdown < 0)
			{
				return false;
			}

			// Remembers the day value last shown, so multiple ticks on the same day do not repeat
			// the toast; e.g. after showing at 5 days left, nothing shows again until the count
			// reaches 4.
			int lastSeenDay = _appState.UIState.EvaluationCountdownNotificationLastDayShown;

			if (daysCountdown == lastSeenDay)
			{
				return false;
			}

			int seriesIndex = _appState.UIState.EvaluationCountdownNotificationSeriesIndex;

			// seriesIndex is passed by ref because GetModeForCountdown may skip steps whose
			// feature was already used; e.g. index 0 with no suite menu is bumped to 1 before a
			// message is picked.
			NotificationId notificationMode = GetModeForCountdown(ref seriesIndex);			

			var toast = new ToastNotification
			{
				Id = notificationMode,
				Category = NotificationCategory.Marketing
			};

			bool wasShown = OnShowNotification(toast);

			// State advances only when the toast really went out, so a suppressed Marketing toast
			// does not consume a day or a series step.
			if (wasShown)
			{
				_appState.UIState.EvaluationCountdownNotificationLastDayShown = daysCountdown;
				// Stores the step after the one actually used, including any steps skipped inside
				// GetModeForCountdown.
				_appState.UIState.EvaluationCountdownNotificationSeriesIndex = seriesIndex + 1;
				LiteDbManager.Save<UIState>(_appState.UIState);
			}

			return wasShown;
		}

		/// <summary>
		/// Automatically converts a free-scan user to an evaluation trial through the API, once,
		/// and announces it. Returns true whenever the server grants the trial, even if the
		/// announcement toast was blocked by preferences.
		/// </summary>
		private bool RunScheduledAutoTrialUpgrade(Account account)
		{
			if (account.IsFreeScanTrial == false)
			{
				return false;
			}

			if (_appState.UIState.AutoTrialUpgraded == true)
            {
                return false;
            }

			if (_appState.UIState.TrialRevertedOnce == true)
            {
                return false;
            }

			// EvaluationLength below 1 means there is no trial to grant, so no request is made.
			if (_appState.Account.EvaluationLength < 1)
			{
				return false;
			}

			if (InstallOptions.Instance.TrialOptions.DisableAutoTrialUpgrade == true)
			{
				return false;
			}

			if (InstallOptions.Instance.PreventAutoTrialUpgrade)
			{
				return false;
			}

			// Unless NoAutoDelay is set, the upgrade waits at least one day after the recorded
			// login time; e.g. a login at 09:00 becomes eligible from 09:00 the next day.
			if (InstallOptions.Instance.TrialOptions.NoAutoDelay == false)
			{
                var firstShow = _appState.UIState.LoginTimestampUtc.ToDateTime(DateTimeKind.Utc).AddDays(1);
                if (firstShow > DateTime.UtcNow)
                {
                    return false;
                }
            }

            try
            {
                // Synchronous API call on the timer thread; a network failure surfaces as an
                // exception and is caught below, returning false.
                var response = _appState.APIClient.Execute(new UserTrialRequest());

                // A false result means the server declined the trial, so nothing is shown or
                // recorded and the check runs again on later ticks.
                if (response.Result.Result == false)
                {
                    return false;
                }

                var toast = new ToastNotification { Id = NotificationId.AutoEvaluation, Category = NotificationCategory.Marketing };

                OnShowNotification(toast);

                // Marked as upgraded after the toast attempt regardless of whether it was
                // displayed, so the upgrade request is never repeated.
                _appState.UIState.AutoTrialUpgraded = true;
                LiteDbManager.SaveAsync<UIState>(_appState.UIState);
            }
            catch (Exception e)
            {
                Log.Exception(e, message: "Auto trial upgrade store logic failure or failure to show notification");
                return false;
            }
            return true;
        }

		/// <summary>
		/// Offers a free-scan user the evaluation trial, first about four hours after login and
		/// then every two days, unless the NoDelay trial option removes the waits.
		/// </summary>
		private bool RunScheduledOfferTrialUpgrade(Account account)
		{
			if (account.IsFreeScanTrial == false)
			{
				return false;
			}

			if (_appState.UIState.TrialRevertedOnce == true)
            {
                return false;
            }
			
			if (_appState.Account.EvaluationLength < 1)
			{
				return false;
			}

            bool noDelay = InstallOptions.Instance.TrialOptions.NoDelay;

			// First sighting only starts the clock: the timestamp is seeded and nothing is shown
			// on this tick.
			if (_appState.UIState.LastTrialOfferUpgradeTimestampUtc <= 0 && noDelay == false)
			{
				//intial
				_appState.UIState.LastTrialOfferUpgradeTimestampUtc = DateTime.UtcNow.ToUnixTimestamp();
				LiteDbManager.Save<UIState>(_appState.UIState);
				return false;
			}

			// Before the first offer the wait is 4 hours from login; after it, 2 days from the
			// previous offer. E.g. last offer Monday 10:00 means the next can show from Wednesday
			// 10:00.
			var nextShow = _appState.UIState.TrialOfferUpgradeShownOnce ?
				_appState.UIState.LastTrialOfferUpgradeTimestampUtc.ToDateTime(DateTimeKind.Utc).AddDays(2) :
				_appState.UIState.LoginTimestampUtc.ToDateTime(DateTimeKind.Utc).AddHours(4);

            if (nextShow > DateTime.UtcNow && noDelay == false)
			{
				return false;
			}

			// The timestamp and shown-once flag are saved before showing, so an offer blocked by
			// the Marketing preference still restarts the two-day wait.
			_appState.UIState.LastTrialOfferUpgradeTimestampUtc = DateTime.UtcNow.ToUnixTimestamp();
            _appState.UIState.TrialOfferUpgradeShownOnce = true;
            LiteDbManager.Save<UIState>(_appState.UIState);

            var toast = new ToastNotification { Id = NotificationId.OfferEvaluation, Category = NotificationCategory.Marketing };

			return OnShowNotification(toast);
		}

		/// <summary>
		/// Paid users the account marks as eligible for early renewal get this offer at most once
		/// every 10 days, counted from the last displayed toast.
		/// </summary>
		private bool RunScheduledEarlyRenewalOffer(Account account)
		{
			if (account.IsPaid == false)
			{
				return false;
			}

			if (_appState.Account.PreRenewalEligible == false)
			{
				return false;
			}

			var lastShown = _appState.UIState.EarlyRenewalOfferShownUtc.ToDateTime(DateTimeKind.Utc);

			if (lastShown.AddDays(10) > DateTime.UtcNow)
			{
				return false;
			}

			var toast = new ToastNotification { Id = NotificationId.EarlyRenewal, Category = NotificationCategory.Marketing };

			var wasShown = OnShowNotification(toast);

			if (wasShown)
			{
				_appState.UIState.EarlyRenewalOfferShownUtc = DateTime.UtcNow.ToUnixTimestamp();
				LiteDbManager.SaveAsync<UIState>(_appState.UIState);
			}

			return wasShown;
		}

		/// <summary>
		/// Nags paid users whose email address is present but not valid, at most every 6 hours.
		/// </summary>
		private bool RunAccountEmailErrorAnonymousAccounts(Account account)
		{
			if (account.IsPaid == false)
			{
				return false;
			}

			//debounce so we don't show to a newly upgraded user
			var cutoff = DateTime.UtcNow.AddMinutes(-90);
			// The 90-minute window is measured from the estimated time of the paid upgrade, so a
			// user who just paid is not told about an account error straight away.
			if (_appState.UIState.NotificationsEstimatedPaidUpgradeUtc > cutoff.ToUnixTimestamp())
			{
				return false;
			}

			if (_appState.ApiCredentials.HasValidEmail == true)
			{
				return false;
			}

			// An empty address is left to other flows; this check only fires when there is an
			// address on file that is not valid.
			if (string.IsNullOrEmpty(_appState.ApiCredentials.EmailAddress))
			{
				return false;
			}

			var lastShownUtc = _appState.UIState.AnonymousAccountErrorLastShownUtc;

			if (lastShownUtc > DateTime.UtcNow.AddHours(-6).ToUnixTimestamp())
			{
				return false;
			}

			// Saved before showing, so the 6-hour wait restarts even if the toast is not
			// displayed.
			_appState.UIState.AnonymousAccountErrorLastShownUtc = DateTime.UtcNow.ToUnixTimestamp();
			LiteDbManager.Save<UIState>(_appState.UIState);

			var toast = new ToastNotification{ Id = NotificationId.AccountError, Category = NotificationCategory.Education};

			return OnShowNotification(toast);
		}

		/// <summary>
		/// Public so callers can ask for the bounced-email toast on demand; canForceShow skips the
		/// two-day wait but not the account checks, and a displayed toast still restarts the wait.
		/// </summary>
		public bool RunAccountEmailsBouncingCheck(Account account, bool canForceShow = false)
		{
			if(account.IsAnonymousEmailAccount == true)
				return false;

			// Only accounts whose email bounced and still await an updated address qualify;
			// anonymous-email accounts are excluded above.
			if(account.EmailBoucnedPendingUpdate == false)
			    return false;

			var lastShownUtc = _appState.UIState.EmailBouncedLastShownUtc;

			var lastShown = lastShownUtc.ToDateTime(DateTimeKind.Utc);

			if(lastShown.AddDays(2) > DateTime.UtcNow && canForceShow == false)
				return false;

			var toast = new ToastNotification{ Id = NotificationId.EmailBouncingFix, Category = NotificationCategory.Education};

			var wasShown = OnShowNotification(toast);

			if(wasShown == true)
			{
				_appState.UIState.EmailBouncedLastShownUtc = DateTime.UtcNow.ToUnixTimestamp();
				LiteDbManager.SaveAsync<UIState>(_appState.UIState);
			}

			return wasShown;
		}

		/// <summary>
		/// Expired evaluation users see this toast at most every 12 hours, counted from the last
		/// time it was actually displayed.
		/// </summary>
		private bool RunScheduledEvaluationExpiredPopup(Account account)
		{
			if (account.IsExpiredEvaluation == false)
			{
				return false;
			}

			long lastShownT = _appState.UIState.ExpiredEvaluationAccountPopupShownUtc;

			// Elapsed time is compared in hours, so e.g. 11.9 hours since the last display still
			// blocks the toast.
			if ((DateTime.UtcNow - lastShownT.ToDateTime(DateTimeKind.Utc)).TotalHours < 12.0)
			{
				return false;
			}

			var toast = new ToastNotification { Id = NotificationId.ExpiredEvaluation, Category = NotificationCategory.Education };

			bool wasShown = OnShowNotification(toast);

			if (wasShown)
			{
				_appState.UIState.ExpiredEvaluationAccountPopupShownUtc = DateTime.UtcNow.ToUnixTimestamp();
				LiteDbManager.SaveAsync<UIState>(_appState.UIState);
			}

			return wasShown;
		}

		/// <summary>
		/// Same 12-hour rule as the expired evaluation popup, with its own timestamp, for paid
		/// subscriptions that have lapsed.
		/// </summary>
		private bool RunScheduledExpiredPopup(Account account)
		{
			if (account.IsExpiredPaidUser == false)
			{
				return false;
			}

            long lastShownT = _appState.UIState.ExpiredAccountPopupShownUtc;

            if ((DateTime.UtcNow - lastShownT.ToDateTime(DateTimeKind.Utc)).TotalHours < 12)
            {
                return false;
            }

			var toast = new ToastNotification { Id = NotificationId.ExpiredPaid, Category = NotificationCategory.Education };

			bool wasShown = OnShowNotification(toast);

			if (wasShown)
			{
				_appState.UIState.ExpiredAccountPopupShownUtc = DateTime.UtcNow.ToUnixTimestamp();
				LiteDbManager.SaveAsync<UIState>(_appState.UIState);
			}

			return wasShown;
		}

		private bool RunScheduledElsaToNotSetupPopup()
		{
			if (Loadable<Brand.Config>.Instance.SupportsPasswordExtension == false)
			{
				return false;
			}

			if (_appState.Account.ElsaToConfigured != false)
			{
				return false;
			}

			if (_appState.Account.ElsaToPurchased < 1)
			{
				return false;
			}

			var purchaseShowDate = _appState.Account.ElsaToPurchased.ToDateTime(DateTimeKind.Utc).AddDays(2);

			if (purchaseShowDate > DateTime.UtcNow)
			{
				return false;
			}
			
			return false;
		}

		/// <summary>
		/// One-time VPN add-on upsell for paid, non-child accounts; it shares a two-day add-on
		/// cooldown with the other upsells.
		/// </summary>
		private bool RunScheduledVpnUpsell(Account account)
		{
			if (account.IsPaid == false)
			{
				return false;
			}

			// An active VPN add-on means there is nothing to sell.
			if (_appState.Account.VpnUpsellActive == true)
			{
				return false;
			}

			if (_appState.Account.IsChildAccount)
			{
				return false;
			}

			if (_appState.UIState.VpnAddonOrderedWithinLast24Hours == true)
			{
				return false;
			}

			// Any non-zero timestamp means this upsell was already displayed once, so it never
			// repeats.
			if(_appState.UIState.VpnUpsellShownUtc != 0)
			{
				return false;
			}

			// Waits one day after the estimated paid-upgrade time, so a brand-new subscriber is
			// not pitched add-ons immediately.
			var noAddonNagCutoff = _appState.UIState.NotificationsEstimatedPaidUpgradeUtc.ToDateTime(DateTimeKind.Utc).AddDays(1);
			if (noAddonNagCutoff > DateTime.UtcNow)
			{
				return false;
			}

			// NotificationAddonUpsellShownUtc is common to the VPN, Identity Protect and password
			// upsells; e.g. a VPN upsell shown today blocks the other two for two days.
			var lastShown = _appState.UIState.NotificationAddonUpsellShownUtc.ToDateTime(DateTimeKind.Utc);

			if (lastShown.AddDays(2) > DateTime.UtcNow)
			{
				return false;
			}

			var toast = new ToastNotification { Id = NotificationId.UpsellVpn, Category = NotificationCategory.Marketing };

			var wasShown = OnShowNotification(toast);

			if (wasShown == true)
			{
				// One timestamp feeds both the shared add-on cooldown and this upsell's one-time
				// marker.
				var n = DateTime.UtcNow.ToUnixTimestamp();
				_appState.UIState.NotificationAddonUpsellShownUtc = n;
				_appState.UIState.VpnUpsellShownUtc = n;
				LiteDbManager.SaveAsync<UIState>(_appState.UIState);
			}

			return wasShown;
		}

		/// <summary>
		/// One-time Identity Protect upsell; same pattern as the VPN upsell, with a seven-day wait
		/// after the paid upgrade and a purchasability check.
		/// </summary>
		private bool RunScheduledIdProtectUpsell(Account account)
		{
			if (account.IsPaid == false)
			{
				return false;
			}

			if (_appState.Account.IdProtectUpsellActive == true)
			{
				return false;
			}

			if (_appState.Account.IsChildAccount)
			{
				return false;
			}

			if (_appState.UIState.IdProtectAddonOrderedWithinLast24Hours == true)
			{
				return false;
			}

			if (_appState.UIState.IdProtectUpsellShownUtc != 0)
			{
				return false;
			}

			// The add-on must be known in AddonStatus and purchasable by this user; a missing
			// entry ends the check quietly.
			var idpAddon = _appState.AddonStatus.GetAddon(KnownAddon.IdentityProtect);
			if (idpAddon == null)
			{
				return false;
			}
			if(idpAddon.UserCanBuy == false)
			{
				return false;
			}

			var noAddonNagCutoff = _appState.UIState.NotificationsEstimatedPaidUpgradeUtc.ToDateTime(DateTimeKind.Utc).AddDays(7);
			if (noAddonNagCutoff > DateTime.UtcNow)
			{
				return false;
			}

			var lastShown = _appState.UIState.NotificationAddonUpsellShownUtc.ToDateTime(DateTimeKind.Utc);

			if (lastShown.AddDays(2) > DateTime.UtcNow)
			{
				return false;
			}

			var toast = new ToastNotification { Id = NotificationId.UpsellIdProtect, Category = NotificationCategory.Marketing };

			var wasShown = OnShowNotification(toast);

			if (wasShown == true)
			{
				var n = DateTime.UtcNow.ToUnixTimestamp();
				_appState.UIState.NotificationAddonUpsellShownUtc = n;
				_appState.UIState.IdProtectUpsellShownUtc = n;
				LiteDbManager.SaveAsync<UIState>(_appState.UIState);
			}

			return wasShown;
		}

		/// <summary>
		/// One-time password upsell for paid, non-child accounts, waiting 14 days after the
		/// estimated paid upgrade and respecting the shared two-day add-on cooldown.
		/// </summary>
		private bool RunScheduledPasswordExtensionUpsell(Account account)
		{
			if(account.IsPaid == false)
			{
				return false;
			}

			if (_appState.Account.PwdVaultUpsellActive == false || _appState.Account.ElsaToConfigured == null)
			{
				return false;
			}

			if (_appState.Account.IsChildAccount)
			{
				return false;
			}

			if (_appState.UIState.PasswordUpsellShownUtc != 0)
			{
				return false;
			}

			var noAddonNagCutoff = _appState.UIState.NotificationsEstimatedPaidUpgradeUtc.ToDateTime(DateTimeKind.Utc).AddDays(14);
			if (noAddonNagCutoff > DateTime.UtcNow)
			{
				return false;
			}

			var lastShown = _appState.UIState.NotificationAddonUpsellShownUtc.ToDateTime(DateTimeKind.Utc);

			if (lastShown.AddDays(2) > DateTime.UtcNow)
			{
				return false;
			}

            var toast = new ToastNotification { Id = NotificationId.UpsellPassword, Category = NotificationCategory.Marketing };
            var wasShown = OnShowNotification(toast);

			if (wasShown == true)
			{
				var n = DateTime.UtcNow.ToUnixTimestamp();
				_appState.UIState.NotificationAddonUpsellShownUtc = n;
				_appState.UIState.PasswordUpsellShownUtc = n;
				LiteDbManager.Save<UIState>(_appState.UIState);
			}

			return wasShown;
		}

		/// <summary>
		/// Paid users get one expired add-on toast at most every 5 days; the shared timestamp is
		/// updated only when a toast was displayed.
		/// </summary>
		private bool RunScheduledAddonExpired(Account account)
		{
			if (account.IsPaid == false)
			{
				return false;
			}

			var lastShown = _appState.UIState.ExpiredAddonShownUtc.ToDateTime(DateTimeKind.Utc);

			if (lastShown.AddDays(5) > DateTime.UtcNow)
			{
				return false;
			}

			var toast = new ToastNotification { Category = NotificationCategory.Education };

			// When several add-ons have expired, VPN is reported first, then Identity Protect,
			// then the password add-on.
			if(_appState.Account.VpnUpsellExpired == true)
			{
				toast.Id = NotificationId.UpsellExpiredVpn;
			}
			else if(_appState.Account.IdProtectUpsellExpired == true)
			{
				toast.Id = NotificationId.UpsellExpiredIdProtect;
			}
			else if(_appState.Account.PwdVaultUpsellExpired == true)
			{
				toast.Id = NotificationId.UpsellExpiredPassword;
			}

			bool wasShown = OnShowNotification(toast);

			if (wasShown)
			{
				_appState.UIState.ExpiredAddonShownUtc = DateTime.UtcNow.ToUnixTimestamp();
				LiteDbManager.Save<UIState>(_appState.UIState);
			}

			return wasShown;
		}

		/// <summary>
		/// Prompts a running evaluation user to try the cleanup feature once, about 36 hours after
		/// the estimated install time.
		/// </summary>
		private bool RunScheduledFeatureEncouragement(Account account)
		{
			if(account.IsEvaluationTrial == false)
			{
				return false;
			}

            if (account.IsExpiredEvaluation == true)
            {
                return false;
            }

            long lastShownT = _appState.UIState.InstalledEstimatedUtc;

            // No install estimate yet: the current time is recorded as the estimate and the
            // 36-hour clock starts, so nothing shows on this tick.
            if (lastShownT < 1)
            {
                _appState.UIState.InstalledEstimatedUtc = DateTime.UtcNow.ToUnixTimestamp();
                LiteDbManager.Save<UIState>(_appState.UIState);
                return false;
            }

            var lastShown = lastShownT.ToDateTime(DateTimeKind.Utc);

            if (lastShown.AddHours(36) > DateTime.UtcNow)
            {
                return false;
            }

            // Once set, this flag stops the trial prompt for good, even though the time checks
            // would keep passing.
            if (_appState.UIState.FeatureEncouragementTrialShownOnce == true)
            {
                return false;
            }

            var toast = new ToastNotification { Id = NotificationId.FeatureEncouragementCleanup, Category = NotificationCategory.Marketing };

            var wasShown = OnShowNotification(toast);

            if (wasShown == true)
            {
                _appState.UIState.FeatureEncouragementTrialShownOnce = true;
                LiteDbManager.Save<UIState>(_appState.UIState);
            }

            return wasShown;
        }

        /// <summary>
        /// Paid counterpart of the feature prompt, shown once at least 30 days after the estimated
        /// install time; it seeds the same InstalledEstimatedUtc field as the trial version.
        /// </summary>
        private bool RunScheduledPaidFeatureEncouragement(Account account)
        {
            if (account.IsPaid == false)
            {
                return false;
            }

            if (account.IsExpired == true)
            {
                return false;
            }

            long lastShownT = _appState.UIState.InstalledEstimatedUtc;

            if (lastShownT < 1)
            {
                _appState.UIState.InstalledEstimatedUtc = DateTime.UtcNow.ToUnixTimestamp();
                LiteDbManager.Save<UIState>(_appState.UIState);
                return false;
            }

            var lastShown = lastShownT.ToDateTime(DateTimeKind.Utc);

            if (lastShown.AddDays(30) > DateTime.UtcNow)
            {
                return false;
            }

            if (_appState.UIState.FeatureEncouragementPaidShownOnce == true)
            {
                return false;
            }

			var toast = new ToastNotification { Id = NotificationId.FeatureEncouragementCleanupPaid, Category = NotificationCategory.Marketing };

			var wasShown = OnShowNotification(toast);

			if(wasShown == true)
			{
				_appState.UIState.FeatureEncouragementPaidShownOnce = true;
				LiteDbManager.Save<UIState>(_appState.UIState);
			}

			return wasShown;
		}

		/// <summary>
		/// Daily upgrade nag for unexpired evaluation users, throttled by its own timestamp.
		/// </summary>
		private bool RunScheduledTrialUserUpgradeNag(Account account)
		{
			if(account.IsEvaluationTrialAndNotExpired == false)
			{
				return false;
			}

			var lastShown = _appState.UIState.TrialUserUpgradeLastShownUtc.ToDateTime(DateTimeKind.Utc);

			if (lastShown.AddDays(1) > DateTime.UtcNow)
			{
				return false;
			}

			var toast = new ToastNotification { Id = NotificationId.UpgradeNag, Category = NotificationCategory.Marketing };

			var wasShown = OnShowNotification(toast);

			if (wasShown == true)
			{
				_appState.UIState.TrialUserUpgradeLastShownUtc = DateTime.UtcNow.ToUnixTimestamp();
				LiteDbManager.Save<UIState>(_appState.UIState);
			}

			return wasShown;
		}

		/// <summary>
		/// Daily nag for free-scan users; it uses the same UpgradeNag toast id as the trial nag but
		/// a separate timestamp, and the two never both apply in one tick.
		/// </summary>
		private bool RunScheduledFreeUserRealtimeNag(Account account)
		{
			if(account.IsFreeScanTrial == false)
			{
				return false;
			}

            var lastShown = _appState.UIState.FreeUserRealtimeLastShownUtc.ToDateTime(DateTimeKind.Utc);

			if (lastShown.AddDays(1) > DateTime.UtcNow)
            {
                return false;
            }

			var toast = new ToastNotification { Id = NotificationId.UpgradeNag, Category = NotificationCategory.Marketing };

			var wasShown = OnShowNotification(toast);

			if (wasShown == true)
			{
				_appState.UIState.FreeUserRealtimeLastShownUtc = DateTime.UtcNow.ToUnixTimestamp();
				LiteDbManager.Save<UIState>(_appState.UIState);
			}

			return wasShown;
		}

		/// <summary>
		/// Invites long-standing free or expired-evaluation users who have run a data breach scan
		/// before to run another one.
		/// </summary>
		private bool RunDataBreachCheckPrompt(Account account)
		{
			// The empty-collection check must stay first: Max below throws on an empty collection.
			if(_appState.UIState.DataBreachScans.Count == 0)
			{
				return false;
			}
			if(account.IsFreeAccountOver60Days == false && account.IsExpiredEvaluationOver60Days == false)
			{
				return false;
			}

			// At most one prompt every 30 days, counted from the last displayed prompt.
			if(_appState.UIState.DataBreachCheckPromptShownUtc.ToDateTime(DateTimeKind.Utc).AddDays(30) > DateTime.UtcNow)
			{
				return false;
			}

			// The most recent value in DataBreachScans is read as a timestamp; a scan within the
			// last day suppresses the prompt.
			if(_appState.UIState.DataBreachScans.Max(p => p.Value).ToDateTime(DateTimeKind.Utc).AddDays(1) > DateTime.UtcNow)
			{
				return false;
			}

			var toast = new ToastNotification{Id = NotificationId.DataBreachCheckPromptWithEmail, Category = NotificationCategory.Marketing};

			if(OnShowNotification(toast) == true)
			{
				_appState.UIState.DataBreachCheckPromptShownUtc = DateTime.UtcNow.ToUnixTimestamp();
				LiteDbManager.Save<UIState>(_appState.UIState);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Public so it can be triggered on demand: forceCheck shows the toast now without moving
		/// the schedule, and userInitiated is passed through on the toast. At most 5 displayed
		/// toasts in total.
		/// </summary>
		public bool RunScheduledEmailMergeAccountsNag(bool forceCheck = false, bool userInitiated = false)
		{
            if(_appState.UIState.VerifyEmailShowCount >= 5)
			{
				return false;
			}

			if(_appState.Account.NotifyMergeUser == false)
			{
				return false;
			}

			// First use seeds the clock with now and an initial 1-hour wait, so the first
			// scheduled nag comes about an hour later.
			if(_appState.UIState.VerifyEmailUtcLastShown == 0)
			{
				_appState.UIState.VerifyEmailUtcLastShown = DateTime.UtcNow.ToUnixTimestamp();
			}

			if(_appState.UIState.VerifyEmailUtcTimeSpanToShow == 0)
			{
				_appState.UIState.VerifyEmailUtcTimeSpanToShow = TimeSpan.FromHours(1).Ticks;
			}

			// The wait is stored in ticks; e.g. a 3-day wait after a nag on day 0 gives a show
			// time at day 3.
			var showTime = _appState.UIState.VerifyEmailUtcLastShown.ToDateTime(DateTimeKind.Utc).AddTicks(_appState.UIState.VerifyEmailUtcTimeSpanToShow);

			if (showTime < _appState.UIState.VerifyEmailUtcLastShown.ToDateTime(DateTimeKind.Utc))
			{
				showTime = DateTime.MaxValue;
			}

			if (DateTime.UtcNow > showTime || forceCheck)
			{
				if (!forceCheck)
				{
					// Escalating waits keyed by the current wait: 1 hour, then 3 days, 7, 15 and
					// 30 days.
					Dictionary<long, long> nextShowByTimeSpan = new Dictionary<long, long>()
																{
																    { TimeSpan.FromHours(1).Ticks, TimeSpan.FromDays(3).Ticks },
																    { TimeSpan.FromDays(3).Ticks, TimeSpan.FromDays(7).Ticks },
																    { TimeSpan.FromDays(7).Ticks, TimeSpan.FromDays(15).Ticks },
																    { TimeSpan.FromDays(15).Ticks, TimeSpan.FromDays(30).Ticks },
																};

					_appState.UIState.VerifyEmailUtcLastShown = DateTime.UtcNow.ToUnixTimestamp();

					if (nextShowByTimeSpan.ContainsKey(_appState.UIState.VerifyEmailUtcTimeSpanToShow))
					{
						// A wait not in the table, including 30 days, is replaced by
						// TimeSpan.MaxValue ticks rather than looked up.
						_appState.UIState.VerifyEmailUtcTimeSpanToShow = nextShowByTimeSpan[_appState.UIState.VerifyEmailUtcTimeSpanToShow];
					}
					else
					{
						_appState.UIState.VerifyEmailUtcTimeSpanToShow = TimeSpan.MaxValue.Ticks;
					}
				}
				var toast = new ToastNotification { Id = NotificationId.MergeAccounts, Category = NotificationCategory.Education, UserInitiated = userInitiated };

				var wasShown = OnShowNotification(toast);

				if(wasShown == true)
				{
					// Only displayed toasts count towards the limit of 5; toasts blocked by
					// preferences do not.
					_appState.UIState.VerifyEmailShowCount++;
				}

				// Saved whether or not the toast showed, so seeded values and the advanced
				// schedule persist even when the toast is suppressed.
				LiteDbManager.Save<UIState>(_appState.UIState);

				return wasShown;
			}
			return false;

		}

		/// <summary>
		/// Suite-menu brands only; at most every 30 days measured from LastCompletedSetupShownUtc.
		/// </summary>
		private bool RunScheduledCompleteSetup()
		{
			if (Loadable<Brand.Config>.Instance.IncludeSuiteMenu == false)
			{
				return false;
			}

			var lastShown = _appState.UIState.LastCompletedSetupShownUtc.ToDateTime(DateTimeKind.Utc);

			if (lastShown.AddDays(30) > DateTime.UtcNow)
			{
				return false;
			}

			var toast = new ToastNotification { Id = NotificationId.CompleteSetupCheck, Category = NotificationCategory.Marketing };

			return OnShowNotification(toast);
		}

		/// <summary>
		/// Shows a marketing message fetched from the API by the numeric id the account carries;
		/// ids must rise, since only an id above the last stored one is fetched.
		/// </summary>
		private bool RunScheduledApiDrivenNotification()
		{
			long ourNotificationId = _appState.Account.NotificationId;
			// Records the id as handled so later ticks skip it; it is called both after a
			// successful fetch and after an ApiException.
			void saveId()
			{
				_appState.UIState.LastShownApiPushNotificationId = ourNotificationId;
				LiteDbManager.Save<UIState>(_appState.UIState);
			}
			try
			{
				// A local override file, when present, replaces the account's id with its integer
				// content and is deleted after reading, so the override applies once.
				if(File.Exists(Files.ApiNotificationIdOverridePath) == true)
				{
					var text = File.ReadAllText(Files.ApiNotificationIdOverridePath);
					ourNotificationId = Convert.ToInt32(text);
					File.Delete(Files.ApiNotificationIdOverridePath);
				}
			}
			catch(Exception e)
			{
				// A bad override file is logged and ignored, leaving the account's own id in use.
				Log.Exception(_logCat, e, $"notification id override file exception notificationId: {ourNotificationId}");
			}

            if (ourNotificationId < 1)
			{
				return false;
			}
			if(_appState.UIState.LastShownApiPushNotificationId >= ourNotificationId)
			{
				return false;
			}
			try
			{
				var response = _appState.APIClient.Execute(new NotificationRequest(ourNotificationId));

				// The id is saved before the content is checked, so a message with a missing
				// title, body or link is skipped permanently rather than retried.
				saveId();

				if(response.Result == null || string.IsNullOrEmpty(response.Result.Title) ||
				   string.IsNullOrEmpty(response.Result.Content) || string.IsNullOrEmpty(response.Result.Link))
				{
					return false;
				}

				// The link is trimmed and a missing button text becomes an empty string; title,
				// content and link are known to be non-empty here.
				var toast = new ToastNotification { Category = NotificationCategory.Marketing, Id = NotificationId.ApiPushNotification, ApiNotification = new ApiPushNotification
						{
						        Title = response.Result.Title,
						        Content = response.Result.Content,
						        WebLink = response.Result.Link.Trim(),
						        ButtonText = string.IsNullOrEmpty(response.Result.ButtonText) ? string.Empty : response.Result.ButtonText,
						    } };


				return OnShowNotification(toast);

			}
			catch(ApiException)
			{
				// An API-level error also marks the id as handled; any other exception is only
				// logged, so that id is tried again on the next tick.
				saveId();
			}
			catch(Exception e)
			{
				Log.Exception(e: e);
			}

			return false;
		}

		/// <summary>
		/// Shows a monthly round-up toast straight away, outside the timer schedule; it is still
		/// filtered by the Marketing preference.
		/// </summary>
		public void ShowMonthlyRoundUpReady(Ipc.Protos.Inbox.InboxMessageType roundUpType)
		{
			var toast = new ToastNotification();
			switch (roundUpType)
			{
				case Ipc.Protos.Inbox.InboxMessageType.MonthlyVpnRoundUpStats:
					toast.Id = NotificationId.MonthlyRoundUpVpn;
					break;
				case Ipc.Protos.Inbox.InboxMessageType.MonthlyScanRoundUpStats:
					toast.Id = NotificationId.MonthlyRoundUpScan;
					break;

				case Ipc.Protos.Inbox.InboxMessageType.MonthlySilentInstalls:
					toast.Id = NotificationId.MonthlyRoundUpAutoInstalls;
					break;
				case Ipc.Protos.Inbox.InboxMessageType.MonthlyThreatsBlocked:
					toast.Id = NotificationId.MonthlyRoundUpThreats;
					break;
                default:
                    // Any other round-up type, including the Identity Protect one, falls into this
                    // branch.
                    toast.Id = NotificationId.MonthlyRoundUpIdProtect;
                    break;
            }
			toast.Category = NotificationCategory.Marketing;
            toast.UserInitiated = false;

            OnShowNotification(toast);
        }

		/// <summary>
		/// Data breach alerts use their own category, which no preference gates in
		/// CanShowTrayNotification, so they always reach subscribers.
		/// </summary>
		public void ShowDataBreachAlert()
		{
			var toast = new ToastNotification { Id = NotificationId.DataBreachAlert, Category = NotificationCategory.DataBreach, UserInitiated = false };

			OnShowNotification(toast);
		}

		/// <summary>
		/// Single gate for every toast: it returns true when the category is allowed, even if no
		/// handler is attached to ShowNotification.
		/// </summary>
		public bool OnShowNotification(ToastNotification notification)
		{
			var canShow = CanShowTrayNotification(notification.Category);
			
			if (canShow == false)
			{
				return false;
			}
			ShowNotification?.Invoke(notification);
			return true;
		}

		/// <summary>
		/// Picks the countdown message for a series position, skipping steps whose feature was used
		/// within the last day and bumping seriesIndex past them; with checkIfDone false it returns
		/// the step at the current index unchecked.
		/// </summary>
		private NotificationId GetModeForCountdown(ref int seriesIndex, bool checkIfDone = true)
		{
			if (seriesIndex < 1)
			{
				if(checkIfDone == false || Loadable<Brand.Config>.Instance.IncludeSuiteMenu == true)
				{
					return NotificationId.Speedup;
				}
				seriesIndex++;
			}
			if (seriesIndex < 2)
			{
				// The data breach step is offered only if the last data breach check is more than
				// a day old.
				if(checkIfDone == false || _appState.UIState.DataBreachLastDoneUtc.ToDateTime(DateTimeKind.Utc).AddDays(1) < DateTime.UtcNow)
				{
					return NotificationId.EvaluationEndingDatabreach;
				}
				seriesIndex++;
			}
			if (seriesIndex < 3)
			{
				if(checkIfDone == false || Loadable<Brand.Config>.Instance.IncludeSuiteMenu == true)
				{
					return NotificationId.SecurityAudit;
				}
				seriesIndex++;
			}
			if (seriesIndex < 4)
			{
				if(checkIfDone == false || _appState.UIState.LastBrowserScanUtc.ToDateTime(DateTimeKind.Utc).AddDays(1) < DateTime.UtcNow)
				{
					return NotificationId.EvaluationEndingBrowser;
				}
				seriesIndex++;
			}
			if (seriesIndex < 5)
			{
				if(checkIfDone == false || _appState.UIState.LastJunkScanUtc.ToDateTime(DateTimeKind.Utc).AddDays(1) < DateTime.UtcNow)
				{
					return NotificationId.EvaluationEndingJunkCleanup;
				}
				seriesIndex++;
			}
			if (seriesIndex < 6)
			{
				if(checkIfDone == false || _appState.UIState.LastBrowserScanUtc.ToDateTime(DateTimeKind.Utc).AddDays(1) < DateTime.UtcNow)
				{
					return NotificationId.AutoScan;
				}
				seriesIndex++;
			}
			// Past the last step the series falls back to a brand-dependent fixed message, so
			// indexes of 6 and above keep showing the same toast.
			if(Loadable<Brand.Config>.Instance.IncludeSuiteMenu == false)
			{
				return NotificationId.EvaluationEndingDatabreach;
			}
			return NotificationId.Speedup;
		}

		/// <summary>
		/// Only Marketing, OnDemandScans, VpnConnections and VpnInsecure are gated by a preference. Every other category,
		/// such as Education and DataBreach, always shows.
		/// </summary>
		public bool CanShowTrayNotification(NotificationCategory notificationCategory)
		{
			bool needsPerms;
			switch (notificationCategory)
			{
				case NotificationCategory.Marketing:
					needsPerms = _appState.UserPreferences.OffersNotificationEnabled;
					break;
					
				case NotificationCategory.OnDemandScans:
					needsPerms = _appState.UserPreferences.AvStartFinishNotificationEnabled;
					break;
					
				case NotificationCategory.VpnConnections:
					needsPerms = _appState.UserPreferences.VpnNotificationEnabled;
					break;
					
				case NotificationCategory.VpnInsecure:
					needsPerms = _appState.UserPreferences.WifiNotificationEnabled;
					break;

				default:
					needsPerms = true;
					break;
			}
			return needsPerms;
		}
	}
}
