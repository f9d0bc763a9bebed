/*
 * Handlers that react to account, licence, antivirus, VPN, scan-schedule and game-mode events,
 * mostly by pushing a SubscribeResponse to subscribers through OnQueueSubscriptionResponse.
 * Account and licence handlers also call UpdateAntivirusStateForAccountState with an
 * AccountStateChangeAction. Several handlers save the shared Updates, ApiCredentials, UIState and
 * Account objects through LiteDbManager and send billing metrics through MetricGeezer. The account
 * handlers change antivirus state before testing IsSameAccount, so that change happens for any
 * account, while metrics and inbox messages follow only for the same account.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AntivirusLibrary;
using AppMetricSdk.Model;
using HelperClient;
using Ipc.Protos.Inbox;
using Ipc.Protos.SSApp;
using Ipc.Protos.Vpn;
using metric_geezer;
using SecurityService.Configuration;
using SecurityService.Configuration.IpcDtoHelpers;
using SecurityService.Configuration.LocalDisk;
using SecurityService.Update;
using SecurityService.Util;
using DorveNia.Api.Requests;
using Utilizr.Extensions;
using Utilizr.Logging;
using IpcAccountUpdateType = Ipc.Protos.SSApp.AccountUpdateType;
using Requests = DorveNia.Api.Requests;

namespace SecurityService
{
	public partial class AppState
	{
		/// <summary>
		/// Saves the update details for a downloaded client package. A failure to save is logged
		/// and swallowed, so the notification step after it still runs.
		/// </summary>
		private void ClientPackageDownloaded(bool isUserInitiated, bool isRepair)
		{
			try
			{
				Updates.WasUserInitiated = isUserInitiated;
				Updates.OldVersion = Brand.SSAppVersion.VERSION_STRING;
				// LastRepairUpdateUtc changes only for repair downloads; otherwise the previously
				// stored value is saved again unchanged.
				if (isRepair)
				{
					Updates.LastRepairUpdateUtc = DateTime.UtcNow.ToUnixTimestamp();
				}
				LiteDbManager.Save(Updates);
				Log.Info(nameof(AppState), $"Downloaded new client to '{Updates.OldVersion}', triggeredByUser: {isUserInitiated}, repair: {isRepair}");
			}
			catch (Exception e)
			{
				Log.Exception(nameof(AppState), e, "Failed to save new client details.");
			}

			// Only automatic downloads tell subscribers that an app update has started;
			// user-initiated ones return here.
			if (isUserInitiated) { return; }
			OnQueueSubscriptionResponse(new SubscribeResponse { AutoAppUpdateStarted = new () });
		}

		/// <summary>
		/// Does nothing when the response has a null or empty email, so APIClient and the stored
		/// credentials keep their previous values.
		/// </summary>
		private void UpdateUserFields(string token, UserResponse userResponse)
		{
			if (string.IsNullOrEmpty(userResponse.Email)) { return;}
			APIClient.Token = token.ToSecureString();// Needed for API calls below
			APIClient.EmailAddress = userResponse.Email;// Needed for API calls below
			ApiCredentials.Token(token);
			ApiCredentials.UserId = userResponse.Id;
			ApiCredentials.EmailAddress = userResponse.Email;
			// Only ApiCredentials is saved here; the APIClient fields set above are held only in
			// memory.
			LiteDbManager.Save(ApiCredentials);
		}

		private void HandleLoggedOut(object s, LogoutEventArgs e)
		{
			try
			{
				Log.Info(nameof(AppState), "Stopping any existing scans due to logout event...");
				// StopAllScansAsync is not awaited, so this try covers only an exception thrown
				// before the call returns its task, and logout handling goes on without waiting
				// for scans to stop.
				_antivirus.OnDemandScanManager.StopAllScansAsync();
			}
			catch (Exception ex)
			{
				Log.Exception(ex, "Exception");
			}
			UpdateAntivirusStateForAccountState(AccountStateChangeAction.LoggedOut);
			// WasUserInitiated is true only when the logout reason is UserAction.
			OnQueueSubscriptionResponse(new SubscribeResponse
			{
				LoggedOut = new LogoutResponse { WasUserInitiated = e.Reason == LogoutEventArgs.LogOutReason.UserAction }
			});

			metric_geezer.MetricGeezer.Send(p => p.OnAccountLogout());
		}

		private void HandleLoggedIn(object s, LoginEventArgs e)
		{
			// Login may be handled without notifying subscribers, but the bouncing check, inbox
			// timer and antivirus start below still run.
			if (e.PushEventToSubscribers)
			{
				OnQueueSubscriptionResponse(new SubscribeResponse
				{
					LoginOrSignup = new LoginSignupResponse
					{
						Account = Account.ToGrpcDto(ApiCredentials, AddonStatus),
						Success = true,
						WasSignUp = e.WasSignUp
					}
				});
			}

			// Run email bouncing check in background after login
			try
			{
				if (Account.EmailBouncedPendingUpdate)
				{
					// The bounced-email check runs on the thread pool after a one-minute delay and
					// is not awaited, so login handling returns at once. The catch below covers
					// only starting the task, not the code inside it.
					_ = Task.Run(async () =>
					{
						await Task.Delay(TimeSpan.FromMinutes(1));
						// The account DTO is built after the delay, so it reflects the account
						// state at the time of the check.
						var account = Account.ToGrpcDto(ApiCredentials, AddonStatus);
						NotificationManager.RunAccountEmailsBouncingCheck(account, true);
					});
				}

				InboxManager.SetInboxTimer();
			}
			catch (Exception ex)
			{
				Log.Exception(nameof(AppState), ex, "Exception");
			}

			// Ensure AV is also initialised ...
			if (QualeRaHelper.IsQualeraInstalledAndRepairNotNeeded)
			{
				try
				{
					// Antivirus initialisation is awaited before the DataSynced state update, so
					// that update runs against an initialised engine; definitions are not checked
					// on this path.
					_ = Task.Run(async () =>
					{
						Log.Info(nameof(AppState), "LoggedIn - Start AV");
						await InitialiseAntivirusAsync(doDefinitionsUpdateCheck: false);
						await UpdateAntivirusStateForAccountState(AccountStateChangeAction.DataSynced);
					});
				}
				catch (Exception ex)
				{
					Log.Exception(nameof(AppState), ex, "Exception");
				}
			}
		}

		private void OnAccountUpgradedToTrial(object s, DefaultAccountUpdateEventArgs e)
		{
			UpdateAntivirusStateForAccountState(AccountStateChangeAction.UpgradedToTrial);

			// Metrics and the round-up message below apply only when the event concerns the same
			// account.
			if (!e.IsSameAccount) { return; }
			metric_geezer.MetricGeezer.Send(p => p.OnBillingTrial(CaptureLogLevel.Info, Account.EvaluationLength, Account.PlanExpires));

			// The round-up message is sent at most once per user id and not within a day of the
			// estimated trial start. For example, a trial estimated at 10:00 on day one still
			// returns here at 09:00 on day two, since 10:00 on day two is later than now.
			if (UIState.TrialRoundUpAccountId == ApiCredentials.UserId) { return; }
			if (UIState.AcccountBecameTrialEstimateUtc.ToDateTime(DateTimeKind.Utc).AddDays(1) > DateTime.UtcNow) { return; }

			InboxManager.OnMonthlyRoundUp(InboxMessageType.TrialExpiredNowRoundup, false, null);
			try
			{
				// Recording the user id after sending makes later trial events for the same user
				// stop at the check above.
				UIState.TrialRoundUpAccountId = ApiCredentials.UserId;
				LiteDbManager.SaveAsync(UIState);
			}
			catch (Exception ex)
			{
				Log.Exception(nameof(AppState), ex, "Exception");
			}
		}

		private void OnAccountExpired(object s, DefaultAccountUpdateEventArgs e)
		{
			UpdateAntivirusStateForAccountState(AccountStateChangeAction.Expired);

			if (!e.IsSameAccount) { return; }
			metric_geezer.MetricGeezer.Send(p => p.OnBillingExpire(CaptureLogLevel.Info));
		}

		private void OnAccountUpgradedToPaid(object s, AccountUpgradedToPaidEventArgs e)
		{
			// Unlike the other account handlers, paid upgrades pass two extra true arguments to
			// the antivirus state update.
			UpdateAntivirusStateForAccountState(AccountStateChangeAction.UpgradedToPaid, true, true);

			if (!e.IsSameAccount) { return; }
			// The trial metric is sent only for the same account and only when the account came
			// from an evaluation trial.
			if (!e.WasEvaluationTrial) { return; }
			metric_geezer.MetricGeezer.Send(p => p.OnBillingTrial(CaptureLogLevel.Info, Account.EvaluationLength, Account.PlanExpires));
		}

		private void OnEvaluationEnded(object s, DefaultAccountUpdateEventArgs e)
		{
			UpdateAntivirusStateForAccountState(AccountStateChangeAction.TrialEnded, true, true);
		}

		private void OnTrialStarted(object s, TrialStartedEventArgs e)
		{
			UpdateAntivirusStateForAccountState(AccountStateChangeAction.TrialStarted, true);

			metric_geezer.MetricGeezer.Send(p => p.OnBillingTrial(CaptureLogLevel.Info, e.TrialLength, Account.PlanExpires));
			// This flag is what OnAccountCreated checks, so a trial start already reported here is
			// not reported again when the account-created event arrives.
			UIState.SentBillingTrialStartForCurrentUser = true;
			LiteDbManager.SaveAsync(UIState);

			// The trial length from the event replaces Account.EvaluationLength, which the upgrade
			// handlers later report in their metrics.
			Account.EvaluationLength = e.TrialLength;
			LiteDbManager.SaveAsync(Account);
		}

		private void OnAccountCreated(object s, CreateAccountEventArgs e)
		{
			// Only trial account creations send a metric, and only when no trial start was already
			// sent for the current user.
			if (!e.CreatedTrialAccount) { return; }
			if (UIState.SentBillingTrialStartForCurrentUser) { return; }

			metric_geezer.MetricGeezer.Send(p => p.OnBillingTrial(CaptureLogLevel.Info, e.TrialLength, e.Expiry));
			Account.EvaluationLength = e.TrialLength;
			LiteDbManager.SaveAsync(Account);
		}

		private void OnSyncSubscription(object s, EventArgs e)
		{
			UpdateAntivirusStateForAccountState(AccountStateChangeAction.DataSynced, true);

			// The auto-renewal request is made only when a positive disabled timestamp is stored;
			// zero or negative values return here.
			if (Account.AutoRenewalDisabledTimestamp <= 0) { return; }
			try
			{
				// ExecuteAsync is not awaited, so the catch covers only an exception thrown before
				// the call returns.
				APIClient.ExecuteAsync(new Requests.AutoRenewalHashRequest());
			}
			catch (Exception ex)
			{
				Log.Exception(nameof(AppState), ex, "Exception");
			}
		}

		private void OnIsProStatusChanged(object s, bool isPaid)
		{
			// Only a switch away from paid changes antivirus state; a switch to paid is just
			// logged.
			if (isPaid)
			{
				Log.Info(nameof(AppState), "Account switched to paid. No Action.");
			}
			else
			{
				UpdateAntivirusStateForAccountState(AccountStateChangeAction.Ended);
			}
		}

		private void OnLicenceIdentifierChanged(object s, DeviceLicenceChangedEventArgs e)
		{
			// A licence identifier change deactivates antivirus only when it came from neither an
			// upgrade to paid nor an account type change.
			if (e.UpgradedToPaid || e.AccountTypeChanged)
			{
				Log.Info(nameof(AppState), $"Identifier changed but skipping stop as either upgraded to paid: {e.UpgradedToPaid} or account type changed {e.AccountTypeChanged}");
			}
			else
			{
				UpdateAntivirusStateForAccountState(AccountStateChangeAction.Deactivated);
			}
		}

		void PrepareAccountStateChangeResponse(AccountUpdateType updateTypeFlags)
		{
			try
			{
				// The DTO built here feeds both the web shield client parameters and the response,
				// so both see the same paid flag and id.
				var accountResponse = Account.ToGrpcDto(ApiCredentials, AddonStatus);

				WebShieldApiClient.UpdateApiClientParams(accountResponse.IsPaid , accountResponse.Id);

				var response = new SubscribeResponse
				{
					AccountDataUpdated = new AccountUpdate
					{
						Account = accountResponse,
					}
				};

				// Generic is always the first entry, and the set flags follow in a fixed order. For
				// example, DeviceLicenced | Expired becomes [Generic, DeviceLicenced, AccountExpired].
				response.AccountDataUpdated.UpdateType.Add(IpcAccountUpdateType.Generic);

				if ((updateTypeFlags & AccountUpdateType.DeviceLicenced) != 0)
				{
					response.AccountDataUpdated.UpdateType.Add(IpcAccountUpdateType.DeviceLicenced);
				}
				if ((updateTypeFlags & AccountUpdateType.Reactivated) != 0)
				{
					response.AccountDataUpdated.UpdateType.Add(IpcAccountUpdateType.AccountReactivated);
				}
				if ((updateTypeFlags & AccountUpdateType.TypeChanged) != 0)
				{
					response.AccountDataUpdated.UpdateType.Add(IpcAccountUpdateType.AccountTypeChanged);
				}
				if ((updateTypeFlags & AccountUpdateType.SwitchedFreeToTrial) != 0)
				{
					response.AccountDataUpdated.UpdateType.Add(IpcAccountUpdateType.AccountSwitchedFreeToTrial);
				}
				if ((updateTypeFlags & AccountUpdateType.UpgradedToPaid) != 0)
				{
					response.AccountDataUpdated.UpdateType.Add(IpcAccountUpdateType.AccountUpgradedToPaid);
				}
				if ((updateTypeFlags & AccountUpdateType.Expired) != 0)
				{
					response.AccountDataUpdated.UpdateType.Add(IpcAccountUpdateType.AccountExpired);
				}
				OnQueueSubscriptionResponse(response);
			}
			catch (Exception e)
			{
				Log.Exception(nameof(AppState), e, "Exception");
			}
		}

		private void OnAntivirusUserPreferencesInvalidated(object s, EventArgs e)
		{
			OnQueueUserPreferencesInvalidated(false);
		}

		private void OnAntivirusVersionInfoChanged(object s, EventArgs e)
		{
			OnQueueSubscriptionResponse(new SubscribeResponse { AntivirusVersionInfo = AvStateHelper.GetAntivirusVersionInfo(this) });
		}

		private void OnAntivirusUiStateInvalidated(object s, EventArgs e)
		{
			OnQueueUiStateInvalidated();
		}

		private void OnServersUpdated(object s, EventArgs e)
		{
			var servers = VpnServiceProvider.CurrentServers();
			var response = new SubscribeResponse
			{
				VpnServerList = new CurrentServerListResponse()
			};
			// Only servers marked IsValidForIpc are sent; the rest of the current list is dropped
			// from the response.
			response.VpnServerList.Servers.AddRange(servers.Where(p => p.IsValidForIpc));
			OnQueueSubscriptionResponse(response);
		}

		private void OnVpnUpdateStateChange(VpnInstallProgressState updateType, double progressPercent)
		{
			Log.Debug(nameof(AppState), $"[VPN Install] {updateType}: {progressPercent}");
			// The status object is created on first use and overwritten on each call, so it holds
			// only the latest state and progress.
			LastVpnInstallStatus ??= new InstallProgressResponse();
			LastVpnInstallStatus.Update = updateType;
			LastVpnInstallStatus.Progress = progressPercent;

			// Subscribers hear only about the Done state; earlier progress is kept in
			// LastVpnInstallStatus alone.
			if (updateType == VpnInstallProgressState.Done)
			{
				OnQueueSubscriptionResponse(new SubscribeResponse { VpnComponentInstalled = new () });
			}
		}

		/// <summary>
		/// Shared by the three trigger handlers below, each of which fixes the scan type and passes
		/// the missed flag and targets through from the event.
		/// </summary>
		private void SendScheduledScanDue(ScheduleScanType type, bool wasMissed, ScheduledScanTarget target)
		{
			var scheduledScanDue = new ScheduledScanDue
			{
				ScanType = type,
				WasMissed = wasMissed,
				Targets = target
			};
			OnQueueSubscriptionResponse(new SubscribeResponse { ScheduledScanDue = scheduledScanDue });
		}

		private void OnTriggerScan(object s, TriggerScanEventArgs e)
		{
			SendScheduledScanDue(ScheduleScanType.Short, e.ScanMissed, e.Target);
		}

		private void OnTriggerDeepScan(object s, TriggerScanEventArgs e)
		{
			SendScheduledScanDue(ScheduleScanType.FullSystemScan, e.ScanMissed, e.Target);
		}

		private void OnTriggerCustomScan(object s, TriggerScanEventArgs e)
		{
			SendScheduledScanDue(ScheduleScanType.Custom, e.ScanMissed, e.Target);
		}

		private void OnGameModeDetectionScansPaused()
		{
			// Scans are paused before subscribers are told game mode is on; the resume handler
			// below reverses both steps in the same order.
			_antivirus.OnDemandScanManager.PauseAnyScans();
			Log.Info(nameof(AppState), "Game mode detected");
			OnQueueSubscriptionResponse(new SubscribeResponse { GameModeStateChange = new GameModeStateChange { IsInGameMode = true } });
		}

		private void OnGameModeDetectionScansResumed()
		{
			_antivirus.OnDemandScanManager.ResumeAnyPausedScans();
			Log.Info(nameof(AppState), "Game mode terminated");
			OnQueueSubscriptionResponse(new SubscribeResponse { GameModeStateChange = new GameModeStateChange { IsInGameMode = false } });
		}

		private void OnUiStateInvalidated(object s, EventArgs e)
		{
			OnQueueUiStateInvalidated();
		}

		private void OnUserPreferencesInvalidated(object s, EventArgs e)
		{
			OnQueueUserPreferencesInvalidated(false);
		}

		private void OnProStatusChanged(object s, EventArgs e)
		{
			InstallAndOrInitialisePangoVpn(false);
		}
	}
}
