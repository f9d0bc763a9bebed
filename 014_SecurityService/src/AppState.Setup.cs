/*
 * Connects AppState to the update manager, the antivirus engine's repair helper, account, VPN,
 * game-mode, scan-schedule and data-breach events, and sends their outcomes to analytics or to
 * connected clients through OnQueueSubscriptionResponse. The setup methods only attach handlers,
 * so each should run once; a second call attaches every handler again. InitialiseAntivirusAsync
 * loads the engine on a worker thread and then attaches the repair handlers, whose success path
 * initialises the engine again and recomputes its enable state.
 * UpdateAntivirusStateForAccountState turns the current account into realtime, web shield and
 * cloud-scan settings, and always ends by publishing the antivirus enable state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SecurityService.Configuration;
using SecurityService.Configuration.LocalDisk;
using SecurityService.Services;
using SecurityService.Services.Vpn;
using SecurityService.Update;
using SecurityService.Util;
using AntivirusLibrary;
using AntivirusLibrary.Realtime;
using AntivirusLibrary.WebShield;
using AppMetricSdk.Model;
using MibeRex;
using Google.Protobuf.WellKnownTypes;
using HelperClient;
using Ipc.Protos.SSApp;
using metric_geezer;
using Microsoft.Win32;
using SecurityService.Configuration.IpcDtoHelpers;
using SecurityService.Services.Antivirus;
using DorveNia.Api;
using DorveNia.Api.Requests;
using Utilizr.Async;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Rest.Client;
using Utilizr.Threading;
using Utilizr.Util;
using Utilizr.Vpn;
using Account = Ipc.Protos.SSApp.Account;
using Utilizr.Win;
using Utilizr.Win.Info;
using vpn.wrapper;

namespace SecurityService
{
	public partial class AppState
	{
		/// <summary>
		/// Holds the last breach-by-email result; the DataBreachScanPreformed handler clears it so
		/// a later request has to fetch a fresh result.
		/// </summary>
		private Ipc.Protos.DataBreach.CheckEmailResponse _cachedDataBreachScanByEmailResult;

		/// <summary>
		/// Links update manager events to the status reported to clients, the rules that decide
		/// whether an update check may run, and the success and failure analytics.
		/// </summary>
		private void SetupUpdateManagerEvents(UpdateManager updateManager)
		{
			updateManager.UpdateStatusChanged += (isUserAction, progress, status) =>
			{
				LastUpdateStatus = new CheckForAppUpdateResponse { Progress = progress, State = status, IsUserTriggered = isUserAction };
			};
			updateManager.AllowCheckForUpdate += isUserInitiated =>
			{
				// This check comes first, so a running definition update blocks even a
				// user-initiated check.
				if (AntivirusInitialisedNonBlocking && Antivirus.IsDefinitionUpdateInProgress)
				{
					Log.Info(LogTag, $"Blocking app update auto check because definition update is running {isUserInitiated}");
					return false;
				}

				bool isScanning = AntivirusInitialisedNonBlocking && Antivirus.OnDemandScanManager.GetActiveScannerIds().Any();
				
				// A user-initiated check skips every block below, so scanning, a VPN connection or
				// game mode never stop it.
				if (isUserInitiated)
				{
					Log.Info(LogTag, $"Allowing scanning {isScanning} due to user initiated request");
					return true;
				}
				else if (isScanning)
				{
					Log.Info(LogTag, $"Blocking app update auto check due to scanning in progress");
					return false;
				}
				else if (VpnController.IsConnected)
				{
					Log.Info(LogTag, $"Blocking app update auto check due to VPN based scanning in progress");
					return false;
				}
				else if (UserPreferences.GameModeEnabled && GameMonitor.IsInGameMode)
				{
					Log.Info(LogTag, "Blocking app update auto check due to game mode in progress");
					return false;
				}

				Log.Info(LogTag, "Allowing update check");
				return true;
			};
			updateManager.ApplyingUpdate += ClientPackageDownloaded;

			updateManager.FailureReport += (currentAppVersion, newAppVersion, isUserInitiated, isRepair) =>
			{
				var props = new Dictionary<string, object>
				{
					{ Const.Analytics.PROP_CURRENT_APPLICATION_VERSION, currentAppVersion },
					{ Const.Analytics.PROP_NEW_APPLICATION_VERSION, newAppVersion },
					{ Const.Analytics.PROP_USER_INITIATED, isUserInitiated },
					{ Const.Analytics.PROP_IS_REPAIR, isRepair }
				};
				MetricGeezer.Send(p => p.OnInternalFeatureError(Const.Analytics.TYPE_FATAL, Const.Analytics.FEATURE_APP_UPDATE, Const.Analytics.ERROR_APP_UPDATE_FAILURE, props));
			};

			updateManager.SuccessReportBeforeRelaunch += (currentAppVersion, newAppVersion, isUserInitiated, isRepair) =>
			{
				var props = new Dictionary<string, object>
				{
					{ Const.Analytics.PROP_USER_INITIATED, isUserInitiated },
					{ Const.Analytics.PROP_IS_REPAIR, isRepair }
				};
				// The success metric and the inbox notice are both sent before the pause below, so
				// the handler returns five seconds after the relaunch event is raised.
				MetricGeezer.Send(p => p.OnLifeUpdate(currentAppVersion, newAppVersion, props));
				InboxManager.OnAppUpdated(newAppVersion);
				Sleeper.Sleep(5000);
			};
		}
		
		/// <summary>
		/// Attaches the handlers for the engine repair results (attempted, succeeded, reboot
		/// needed) and is invoked from InitialiseAntivirusAsync after a successful initialise.
		/// </summary>
		private void SetupAvEngineHelperEvents()
		{
			QualeRaHelper.RepairAttempted += (lastSuccessfulInstallTimestampUtc, installerRepairTook, exitCode, switchedToRepair, isDueToPostAppUpdate) =>
			{
				var weeksSincePreviousInstall = LanguageKeys.Common.UnknownString;
				if (lastSuccessfulInstallTimestampUtc > 0)
				{
					var previousInstallDate = lastSuccessfulInstallTimestampUtc.ToDateTime();
					// The cast applies to TotalDays before the division, so it is whole-week
					// integer division: 20.9 days becomes 20 and then 2 weeks. A zero or negative
					// timestamp keeps the unknown string.
					weeksSincePreviousInstall = $"{(int)(DateTime.UtcNow.ToUniversalTime() - previousInstallDate).TotalDays / 7}";
				}

				var weeksSinceOriginalInstall = LanguageKeys.Common.UnknownString;
				if(UIState.InstalledEstimatedUtc > 0)
				{
					var originalInstallDate = UIState.InstalledEstimatedUtc.ToDateTime();
					weeksSinceOriginalInstall = $"{(int)(DateTime.UtcNow.ToUniversalTime() - originalInstallDate).TotalDays / 7}";
				}

				var successExitCode = QualeRaHelper.IsSuccessExitCode(exitCode);

				var props = new Dictionary<string, object>
				{
					{ Const.Analytics.PROP_INSTALLER_EXIT_CODE, exitCode },
					{ Const.Analytics.PROP_REPAIR_SUCCESS, successExitCode },
					{ Const.Analytics.PROP_WEEKS_SINCE_PREVIOUS_INSTALL, weeksSincePreviousInstall },
					{ Const.Analytics.PROP_WEEKS_SINCE_ORIGINAL_INSTALL, weeksSinceOriginalInstall },
					{ Const.Analytics.PROP_INSTALLER_TOOK_MINUTES, (int)installerRepairTook.TotalMinutes },
					{ Const.Analytics.PROP_DUE_TO_POST_APP_UPDATE, isDueToPostAppUpdate },
				};

				// Both outcomes go through the feature-error event; only the type separates a
				// successful repair from a fatal one, and the reason code depends on whether the
				// repair followed an app update.
				var type = successExitCode
					? Const.Analytics.ERROR_REPAIR_AV_ENGINE_SUCCEEDED
					: Const.Analytics.TYPE_FATAL;
			
				MetricGeezer.Send(p => p.OnInternalFeatureError(type, Const.Analytics.FEATURE_APP_UPDATE, isDueToPostAppUpdate ? Const.Analytics.FR_REPAIR_PAM_POST_APP_UPDATE : Const.Analytics.FR_REPAIR_PAM_MANUAL, props));
			};

			QualeRaHelper.RepairedSuccessfully += async (lastSuccessfulInstall, installationTime, exitCode, switchedToRepair, isDueToPostAppUpdate) =>
			{
				try
				{
					Log.Info(LogTag, "Trying to initialise av engine after repair");
					// Passing true also asks the engine for a definitions check once it loads.
					await InitialiseAntivirusAsync(true);
					UpdateAntivirusStateForAccountState(LanguageKeys.LogInfo.PostAvEngineRepair);
					OnQueueSubscriptionResponse(new SubscribeResponse { AntivirusRepaired = new Empty() });
				}
				catch (Exception ex)
				{
					Log.Exception(LogTag, ex);
				}
			};
			QualeRaHelper.RepairRebootNeeded += (lastSuccessfulInstallTimestampUtc, installerRepairTook, exitCode, switchedToRepair, isDueToPostAppUpdate) =>
			{
				Log.Info(LogTag, $"Repair requires reboot {exitCode}");
				OnQueueSubscriptionResponse(new SubscribeResponse { AntivirusRepairedRebootNeeded = new Empty() });
			};
		}

		/// <summary>
		/// Each event gets its handler through +=, so calling this again would make every handler
		/// run twice for one event.
		/// </summary>
		private void SetupAppStateEvents(Antivirus antivirus)
		{
			LoggedOut += HandleLoggedOut;
			LoggedIn += HandleLoggedIn;
			AccountExpiredTrial += OnEvaluationEnded;
			AccountExpiredPaid += OnAccountExpired;
			AccountUpgradedToPaid += OnAccountUpgradedToPaid;
			AccountReactivated += OnAccountUpgradedToTrial;
			AccountSwitchedFreeToTrial += OnTrialStarted;
			AccountCreated += OnAccountCreated;
			AutoRenewalStateChanged += OnSyncSubscription;
			AccountTypeChanged += OnIsProStatusChanged;
			DeviceLicenced += OnLicenceIdentifierChanged;
			AccountDataUpdated += PrepareAccountStateChangeResponse;
			AllowListUpdated += OnUserPreferencesInvalidated;
			DefinitionUpdateCheck += OnAntivirusVersionInfoChanged;
			UIStateUpdated += OnUiStateInvalidated;

			VpnServiceProvider.LocationsUpdated += OnServersUpdated;
			VpnServiceProvider.InstallProgressChanged += OnVpnUpdateStateChange;
			// Runs next to OnVpnUpdateStateChange on the same event; ClientInstalled is true only
			// when progress is exactly 100.
			VpnServiceProvider.InstallProgressChanged += (progressType, progress) =>
			{
				var response = new VpnClientInstallProgressResponse(new VpnClientInstallProgressChanged { Progress = progress })
				{
					ClientInstalled = progress == 100,
					FailedToInstallInages = false
				};
				OnQueueSubscriptionResponse(new SubscribeResponse { VpnInstallProgressChanged = response });
			};
			
			TriggerOnDemandScan += OnTriggerCustomScan;
			TriggerFullSystemScan += OnTriggerDeepScan;
			TriggerCleanUpScan += OnTriggerScan;

			// GameModeStarted and GameModeStopped each have two handlers: one pauses or resumes
			// detection scans, the other sends a metric inside its own try so a failing metric
			// cannot affect scanning.
			GameMonitor.GameModeStarted += OnGameModeDetectionScansPaused;
			GameMonitor.GameModeStopped += OnGameModeDetectionScansResumed;

			GameMonitor.GameModeStarted += () =>
			{
				try
				{
					var props = new Dictionary<string, object>();
					MetricGeezer.Send(p => p.OnMonitorGameMode(Const.Analytics.MONITOR_TYPE_GAME_MODE_START, props));
				}
				catch (Exception ex)
				{
					Log.Exception(LogTag, ex);
				}
			};
			
			GameMonitor.GameModeStopped += () =>
			{
				try
				{
					var props = new Dictionary<string, object>();
					MetricGeezer.Send(p => p.OnMonitorGameMode(Const.Analytics.MONITOR_TYPE_GAME_MODE_END, props));
				}
				catch (Exception ex)
				{
					Log.Exception(LogTag, ex);
				}
			};

			DataBreachScanPreformed += (sender, args) =>
			{
				// A notice is sent only when a cached result existed, so scans that happen while
				// nothing is cached send nothing to clients.
				if (_cachedDataBreachScanByEmailResult != null)
				{
					_cachedDataBreachScanByEmailResult = null;
					OnQueueSubscriptionResponse(new SubscribeResponse{DataBreachScanResult = new Empty()});
				}
			};
			
			PreferencesUpdated += (sender, args) => OnQueueUserPreferencesInvalidated(false);
			
			VpnComponentSetupCheckRequired += (sender, args) =>
			{
				try
				{
					// The install starts only when the account has VPN, automatic connect is on
					// and no install is running; the task is discarded, so its errors are logged
					// inside the install method.
					if (Account.ToGrpcDto(ApiCredentials, AddonStatus).HasVpn && UserPreferences.AutomaticVpnConnect && !VpnController.IsInstallInProgress)
					{
						Log.Info(LogTag, "VPN client missing");
						_ = InstallAndOrInitialisePangoVpn();
					}
				}
				catch (Exception ex)
				{
					Log.Exception(LogTag, ex);
				}
			};
		}

		/// <summary>
		/// Safe to be called multiple times
		/// </summary>
		public async Task InstallAndOrInitialisePangoVpn(bool throwOnError = false)
		{
			// When the Pango credentials are missing the credential request is fired and not
			// awaited, so the install and server check go on without waiting for it.
			try
			{
				if (string.IsNullOrEmpty(ApiCredentials.PangoCarriedId) || string.IsNullOrEmpty(ApiCredentials.PangoJwt))
				{
					_ = APIClient.ExecuteAsync(new PangoVpnRequest());
				}
				await VpnServiceProvider.InstallAsync();
				var connectionType = UserPreferences.VpnConnectionType;
				var pangoTransport = connectionType.ToPangoTransport(UserPreferences);
				await VpnServiceProvider.RequestServersCheck(connectionType.ToPango(), pangoTransport);
			}
			catch (ActionBarrierAlreadyRunningException)
			{
				Log.Info(LogTag, "Already installing pango");
				if (throwOnError)
				{
					throw;
				}
			}
			catch (Exception ex)
			{
				Log.Exception(LogTag, ex);
				if (throwOnError)
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Aborts pending delayed launches first, then stops the engine if it was ever created,
		/// then shuts down metrics and MonthlyData.
		/// </summary>
		internal void Shutdown()
		{
			AppLauncher.AbortAnyDelayedLaunched();
			_antivirus?.Shutdown();
			MetricGeezer.Shutdown(true);
			MonthlyData.Shutdown();
		}

		private bool UpdateShowUiOnStartup(Account account, bool notify = false)
		{
			try
			{
				// OEM installs and paid accounts get the Prompt setting; everything else gets
				// Show. The return value is true only when the setting changed and was saved.
				var shouldSetPromptOnStartup = Loadable<InstallOptions>.Instance.OEM || account.IsPaid;
				var showUiOnStartupSetting = shouldSetPromptOnStartup ? UIOnStartType.Prompt : UIOnStartType.Show;

				if (UserPreferences.ShowUiOnStart != showUiOnStartupSetting)
				{
					UserPreferences.ShowUiOnStart = showUiOnStartupSetting;
					LiteDbManager.Save(UserPreferences, true);
					// With notify false the preference is saved, but clients hear about it only
					// through a later invalidation, such as the one
					// UpdateAntivirusStateForAccountState queues when this returns true.
					if (notify)
					{
						OnQueueUserPreferencesInvalidated(false);
					}
					return true;
				}
			}
			catch (Exception ex)
			{
				Log.Exception(LogTag, ex);
			}

			return false;
		}

		/// <summary>
		/// Safe to call multiple times
		/// </summary>
		public async Task InitialiseAntivirusAsync(bool doDefinitionsUpdateCheck = false)
		{
			// Returns at once when the engine is already initialised; otherwise Initialise and the
			// repair handler setup run on the thread pool. Exceptions are logged and not rethrown,
			// so callers cannot tell a failure from success.
			Log.Info(LogTag, $"Starting antivirus initalise _antivirus.Initalised:{_antivirus.Initialised} doDefinitionsUpdateCheck{doDefinitionsUpdateCheck}");
			try
			{
				if (_antivirus.Initialised)
				{
					await Task.CompletedTask;
					return;
				}
				
				await Task.Run(() =>
				{
					_antivirus.Initialise(UserPreferences.ToGrpcDto(), null, default, doDefinitionsUpdateCheck);
					SetupAvEngineHelperEvents();
				});
			}
			catch (Exception ex)
			{
				Log.Exception(LogTag, ex);
			}
		}

		public RealtimePermissionsInfo CalculateRealtimePermissions()
		{
			var account = Account.ToGrpcDto(ApiCredentials, AddonStatus);
			// Realtime may be enabled only when the account allows it and the user is logged in.
			bool canEnable = account.CanEnableRealtime && ApiCredentials.IsLoggedIn;
			var expires = account.Expires.ToDateTime();
			if (!account.IsExpired)
			{
				// For an account that has not expired, the reported expiry is pushed a year later:
				// an expiry 30 days away is reported as one year and 30 days away.
				expires = expires.AddYears(1);
			}
			Log.Info(LogTag, $"Realtime permissions CanEnableRealtime: {account.CanEnableRealtime}, LoggedIn: {ApiCredentials.IsLoggedIn}, CheckCardExpiry: {!account.IsExpired}");
			return new RealtimePermissionsInfo(canEnable, expires);
		}
		
		public WebShieldPermissionsInfo CalculateWebShieldPermissions()
		{
			var account = Account.ToGrpcDto(ApiCredentials, AddonStatus);
			bool canEnable = account.CanEnableWebShield && ApiCredentials.IsLoggedIn;
			Log.Info(LogTag, $"Webshield permissions CanEnableRealtime: {account.CanEnableWebShield}, LoggedIn: {ApiCredentials.IsLoggedIn}");
			// Besides the enable flag, web shield is given the paid state and the account id.
			return new WebShieldPermissionsInfo(canEnable, account.IsPaid, account.Id);
		}

		public void CheckingForDefinitionUpdates(DateTime checkingUtc, bool notifyGui = true)
		{
			// The timestamp is set in memory before the save, so a failed save is only logged and
			// the GUI is still notified when notifyGui is true.
			UIState.LastQualeraUpdateCheckUtc = checkingUtc.ToUnixTimestamp();
			try
			{
				LiteDbManager.Save(UIState, true);
			}
			catch (Exception ex)
			{
				Log.Exception(LogTag, ex, LanguageKeys.ExceptionMessage.NotificationDatabaseErrorLoadingBlacklist);
			}
			if (notifyGui)
			{
				OnDefinitionUpdateCheck();
			}
		}
		
		/// <summary>
		/// Updates the realtime, web shield and optionally the on demand cloud scanning state for the account.
		/// This method is safe to be called multiple times.
		/// </summary>
		private async Task UpdateAntivirusStateForAccountState(string logInfo, bool updateOnDemandCloudScanning = false, bool? updateShowUiOnStartup = default)
		{
			// Each stage has its own try, so one failing stage does not stop the rest.
			// updateShowUiOnStartup is compared with null, so any value, false included, runs the
			// startup-UI step.
			Log.Info(LogTag, LanguageKeys.LogInfo.StartingAntivirusEnableStateUpdate + logInfo);

			bool userPreferencesUpdated = false;

			try
			{
				if (updateShowUiOnStartup != default)
				{
					var account = Account.ToGrpcDto(ApiCredentials, AddonStatus);
					userPreferencesUpdated = userPreferencesUpdated || UpdateShowUiOnStartup(account);
				}	
			}
			catch (Exception ex)
			{
				Log.Exception(LogTag, ex);
			}

			// A zero timeout tests the engine-ready signal without blocking; when it is not set,
			// realtime and web shield are skipped but the cloud-scan step below still runs.
			if (!ServiceMutex.AvInitializeDone.SafeWaitOne(0))
			{
				Log.Info(LogTag, LanguageKeys.LogInfo.SkippingAntivirusEnableStateUpdate + logInfo + LanguageKeys.LogInfo.DueToAvEngineNotLoading);
			}
			else
			{
				try
				{
					await Task.Run(() => { Antivirus.Realtime.UpdateEnabledStateForAccount(logInfo, true); });
				}
				catch (Exception ex)
				{
					Log.Exception(LogTag, ex, LanguageKeys.ExceptionMessage.ExceptionSettingRealtimeState);
				}

				// Web shield has its own try, so a realtime failure above does not stop it.
				try
				{
					await Task.Run(() => { Antivirus.WebShield.UpdateEnabledStateForAccount(logInfo, true); });
				}
				catch (Exception ex)
				{
					Log.Exception(LogTag, ex, LanguageKeys.ExceptionMessage.ExceptionSettingWebshieldState);
				}
			}

			if (updateOnDemandCloudScanning)
			{
				try
				{
					await Task.Run(() =>
					{
						var account = Account.ToGrpcDto(ApiCredentials, AddonStatus);
						Antivirus.OnDemandScanManager.SetCloudScanMode(account.CanEnableCloudScanning, true);

						// The preference is written only when it differs from what the account
						// allows, and the flag is set even if the save fails, so clients are still
						// told to reload preferences.
						if (UserPreferences.EnableCloudScanningOnDemand != account.CanEnableCloudScanning)
						{
							UserPreferences.EnableCloudScanningOnDemand = account.CanEnableCloudScanning;
							userPreferencesUpdated = true;
							try
							{
								LiteDbManager.Save(UserPreferences, true);
							}
							catch (Exception ex)
							{
								Log.Exception(LogTag, ex);
							}
						}
					});
				}
				catch (Exception ex)
				{
					Log.Exception(LogTag, ex, LanguageKeys.ExceptionMessage.ExceptionUpdatingOnDemandCloudScanning);
				}
			}

			Log.Info(LogTag, LanguageKeys.LogInfo.EndingAntivirusEnableStateUpdate + logInfo);

			if (userPreferencesUpdated)
				OnQueueUserPreferencesInvalidated(false);

			// Always queued, even when the engine was not ready, so clients receive the current
			// enable state after every call.
			OnQueueSubscriptionResponse(new SubscribeResponse{AntivirusEnableState = AvStateHelper.GetAntivirusEnableState(this)});
		}

		/// <summary>
		/// Each scan type is tested separately and raises its matching event, which
		/// SetupAppStateEvents connects to the scan handlers; with no subscribers the
		/// null-conditional invoke does nothing.
		/// </summary>
		private void ScanScheduler_ScanDue(ScheduleScanType scanType, bool scanMissed, ScheduledScanTarget target)
		{
			Log.Info(LogTag, $"Scheduled {scanType} scan starting. Missed: {scanMissed}");
			if (scanType == ScheduleScanType.AntivirusScan)
			{
				TriggerOnDemandScan?.Invoke(this, new TriggerScanEventArgs(target, scanMissed));
			}
			if(scanType == ScheduleScanType.CleanUpScan)
			{
				TriggerCleanUpScan?.Invoke(this, new TriggerScanEventArgs(target, scanMissed));
			}
			if (scanType == ScheduleScanType.FullSystemScan)
			{
				TriggerFullSystemScan?.Invoke(this, new TriggerScanEventArgs(target, scanMissed));
			}
		}

		private void AnalyticsForSchedule()
		{
			// Heartbeat, machine details and dropped-event analytics each have their own try, so
			// one failing does not stop the others.
			try
			{
				MetricGeezer.Send(p => p.OnLifeHeartbeat());
			}
			catch (Exception ex)
			{
				Log.Exception(LogTag, ex);
			}

			try
			{
				var physicalCores = HardwareInfo.GetPhysicalProcessorCoreCount();
				// Bytes are converted to GiB and rounded to a whole number: 17,179,869,184 bytes
				// gives 16. Math.Round's default rounds halves to even, so 6.5 gives 6 and 7.5
				// gives 8.
				var ramGb = Math.Round(HardwareInfo.GetInstalledRamBytes() / 1024d / 1024d / 1024d, 0);
				
				var machineProps = new Dictionary<string, object>
				{
					{ Const.Analytics.PROP_LOGICAL_CPU_CORES, Environment.ProcessorCount },
					{ Const.Analytics.PROP_PHYSICAL_CPU_CORES, physicalCores.GetValueOrDefault() },
					{ Const.Analytics.PROP_RAM_GB, ramGb },
				};
				
				MetricGeezer.Send(p => p.OnInternalDebug(machineProps));
			}
			catch (Exception ex)
			{
				Log.Exception(LogTag, ex);
			}
			
			try
			{
				// Dropped-event analytics are sent only when the engine is initialised and its
				// client connection is up.
				if (AntivirusInitialisedNonBlocking && Antivirus.AvClient.IsConnected)
				{
					Antivirus.SendDroppedEventsAnalytics();
				}
			}
			catch (Exception ex)
			{
				Log.Exception(LogTag, ex);
			}
		}
	}
}
