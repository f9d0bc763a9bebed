/*
 * Holds the security service's shared runtime state and builds it in one fixed order. The
 * constructor loads the persisted config records from LiteDB, then creates the API clients, the
 * antivirus engine, the notification and inbox managers, the monitors, the scan scheduler and the
 * VPN provider. It then starts the long-running poll and heartbeat tasks. Most event handlers
 * wired here update those config records in place, persist them through LiteDbManager, and push a
 * SubscribeResponse with one field set through OnQueueSubscriptionResponse. Two ManualResetEvents
 * gate access: the APIClient getter waits on _apiReady while no client is assigned, and the
 * Antivirus getter waits on _avReady while the engine is missing or uninitialised.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AntivirusLibrary;
using AntivirusLibrary.OnDemand;
using AntivirusLibrary.Quarantine;
using AntivirusLibrary.Realtime;
using AntivirusLibrary.WebShield;
using Api.WebShield;
using Api.WebShield.Requests;
using AppMetricSdk.Model;
using MibeRex.Common;
using Brand;
using Grpc.Core;
using HelperClient;
using Ipc.Protos.Antivirus;
using Ipc.Protos.Inbox;
using Ipc.Protos.SSApp;
using Ipc.Protos.Vpn;
using metric_geezer;
using SecurityService.Configuration;
using SecurityService.Configuration.IpcDtoHelpers;
using SecurityService.Configuration.LocalDisk;
using SecurityService.Services;
using SecurityService.Services.Antivirus;
using SecurityService.Services.Vpn;
using SecurityService.Update;
using SecurityService.Util;
using DorveNia.Api;
using DorveNia.Api.Requests;
using Utilizr;
using Utilizr.Extensions;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.Vpn;
using Utilizr.Win;
using Utilizr.Win.Extensions;
using MonthlyData = SecurityService.Configuration.LocalDisk.MonthlyData;
using UIState = SecurityService.Configuration.LocalDisk.UIState;
using UserPreferences = SecurityService.Configuration.LocalDisk.UserPreferences;
using Account = SecurityService.Configuration.LocalDisk.Account;
using Antivirus = AntivirusLibrary.Antivirus;

namespace SecurityService
{
    public partial class AppState
    {

		private const string LOG_CAT = "APP_STATE";
        // ReSharper disable once EventNeverSubscribedTo.Global
		public event EventHandler<LoginEventArgs> LoggedIn;
		// ReSharper disable once EventNeverSubscribedTo.Global
		public event EventHandler<CreateAccountEventArgs> AccountCreated;
		public event EventHandler<LogoutEventArgs> LoggedOut;

		public event EventHandler<bool> AccountTypeChanged;
		public event AccountDataUpdatedDelegate AccountDataUpdated;
		public event EventHandler<AccountUpgradedToPaidEventArgs> AccountUpgradedToPaid;
		// ReSharper disable once EventNeverSubscribedTo.Global
		public event EventHandler<TrialStartedEventArgs> AccountSwitchedFreeToTrial;
		// ReSharper disable once EventNeverSubscribedTo.Global
		public event EventHandler<DeviceLicenceChangedEventArgs> DeviceLicenced;

		/// <summary>
		/// The user has expired but does not have a current licence (no record of paying)
		/// </summary>
		// ReSharper disable once EventNeverSubscribedTo.Global
		public event EventHandler<DefaultAccountUpdateEventArgs> AccountExpiredTrial;

		/// <summary>
		/// The user account has expired but they have a current licence. They have already paid and the account has not been cleaned up
		/// </summary>
		public event EventHandler<DefaultAccountUpdateEventArgs> AccountExpiredPaid;
		public event EventHandler<DefaultAccountUpdateEventArgs> AccountReactivated;
		public event EventHandler ElsaToConfigureChanged;
		public event EventHandler AutoRenewalStateChanged;

		/// <summary>
		/// This is fired only when VPN is purchased after init
		/// </summary>
		public event EventHandler VpnComponentSetupCheckRequired;

		/// <summary>
		/// Fired from dll when a new service comes in to figure out who to reply to
		/// </summary>
		public event QueueSubscriptionResponseDelegate QueueSubscriptionResponse;
		public static event EventHandler DataBreachScanPreformed;
		public static event EventHandler DefinitionUpdateCheck;
		public static event EventHandler AllowListUpdated;

		public static event EventHandler UIStateUpdated;
		public static event EventHandler PreferencesUpdated;

		/// <summary>
		/// Static, so every reader sees the last value passed to UpdateAdvancedLogging, including
		/// the value set during construction.
		/// </summary>
		public static bool IsAdvancedLogging { get; private set; }

		public Version ApplicationVersion { get; private set; }

		private Mutex _authMutex;
		public UpdateManager UpdateManager { get; private set; }
		public ScanScheduler ScanScheduler { get; private set; }
		public NotificationManager NotificationManager { get; private set; }
		public InboxManager InboxManager { get; private set; }

		#region Config

		/// <summary>
		/// Each config record is read once in the constructor with LiteDbManager.GetSingle.
		/// Handlers change these instances in place and then save them, so the same objects stay
		/// live for the service's lifetime.
		/// </summary>
		internal Account Account { get; private set; }
		internal AddonStatus AddonStatus { get; private set; }
		internal ApiCredentials ApiCredentials { get; private set; }
		internal AvLicence AvLicence { get; private set; }
		internal UserPreferences UserPreferences { get; private set; }
		internal VpnRegionList VpnRegionList { get; private set; }
		internal UIState UIState { get; private set; }
		internal Analytics Analytics { get; private set; }
		internal Updates Updates { get; private set; }
		internal MonthlyData MonthlyData { get; private set; }

		#endregion

		#region AV Engine

		private bool _accountPollingSuspended;
		private Antivirus _antivirus;

		/// <summary>
		/// Reads engine readiness without touching _avReady, unlike the Antivirus property. Use it
		/// where blocking is not acceptable, as UpdateAdvancedLogging does.
		/// </summary>
		public bool AntivirusInitialisedNonBlocking => _antivirus != null && _antivirus.Initialised;

		public Antivirus Antivirus
		{
			// Polls _avReady with a zero timeout first, so a ready engine costs no wait and no log
			// lines. Only when the event is unsignalled does it log and block with no timeout.
			// After the wait it returns the field as it stands.
			get
			{
				if (_antivirus == null || !_antivirus.Initialised)
				{
					if (!_avReady.SafeWaitOne(0))
					{
						Log.Info(LOG_CAT, "Waiting for antivirus to load");
						_avReady.SafeWaitOne();
						Log.Info(LOG_CAT, $"Finished waiting for antivirus");
					}
				}
				return _antivirus;
			}
		}

		public GameModeMonitor GameMonitor { get; private set; }

		public PowerModeMonitor PowerMonitor { get; private set; }
		public event EventHandler<TriggerScanEventArgs> TriggerOnDemandScan;
		public event EventHandler<TriggerScanEventArgs> TriggerFullSystemScan;
		public event EventHandler<TriggerScanEventArgs> TriggerCleanUpScan; 

		#endregion

        #region API Client

        private readonly object ANY_RESPONSE_HANDLER_LOCK = new object();
        private string         _currentUserSid;
        private readonly object API_CLIENT_LOCK = new object();
        private readonly Task  _pollTask;
        private readonly Task  _heartBeatTask;
        /// <summary>
        /// Signalled once near the end of the constructor, after SetupApiHooks. A ManualResetEvent
        /// stays set, so every later wait returns at once.
        /// </summary>
        private readonly ManualResetEvent _apiReady = new ManualResetEvent(false);
        private readonly ManualResetEvent _avReady = new ManualResetEvent(false);
        private          DateTime         _nextAccountRecheckDue = DateTime.UtcNow.AddYears(-1);
        private          DateTime         _lastServerAccountUpdateTime = DateTime.UtcNow.AddYears(-1);
        private          DateTime         _lastFetchedApiCallsForSchedule = DateTime.UtcNow.AddYears(-1);
        /// <summary>
        /// Holds the pending power-resume delay so that a repeated resume can cancel it before
        /// scheduling a new one.
        /// </summary>
        private          CancellationTokenSource _powerResumeDefinitionUpdateCts;

		private SSApiClient _apiClient;
		public SSApiClient APIClient
		{
			get
			{
				// Waits only while the backing field is null. The constructor assigns the client
				// before any later setup runs, so callers reaching this after that assignment
				// never block.
				if (_apiClient == null)
				{
					Log.Info(LOG_CAT, "Api client not yet setup - Waiting for handle");

					_apiReady.SafeWaitOne();
					
					Log.Info(LOG_CAT, "Api client now ready");
				}

				return _apiClient;
			}
			private set { _apiClient = value; }
		}

		public IVpnServiceProvider VpnServiceProvider { get; private set; }
		public IVpnController VpnController { get; }
		public WebShieldApiClient WebShieldApiClient { get; private set; }

		#endregion	

		#region Account status properties

		/// <summary>
		/// Is the current account logged in. This MUST always be true for an 'authorish' action,
		/// (such as upgrading account type, creating licenced device, validating account details etc)
		/// </summary>
		public bool IsLoggedIn => ApiCredentials.IsLoggedIn;

        public bool HasLoggedOutThisLifetime           { get; private set; }
        public bool HasSetLanguage                     { get; private set; }
        public CheckForAppUpdateResponse LastUpdateStatus  { get; private set; }
        public InstallProgressResponse   LastVpnInstallStatus { get; private set; }

		#endregion

		#region Constructor
		/// <summary>
		/// Order matters here: all config records load before anything reads UserPreferences or
		/// ApiCredentials. Engine events are subscribed before InitialiseAntivirusAsync can run,
		/// and SetupApiHooks finishes before _apiReady is set.
		/// </summary>
		public AppState(Version applicationVersion, IVpnController vpnController)
		{
			Log.Info(LOG_CAT, "AppState constructor");

			_authMutex = new Mutex(false);
			ApplicationVersion = applicationVersion;
			Log.Info(LOG_CAT, "Pre load Config");
			// The database is unlocked before the first GetSingle call, since every record below
			// is read from it.
			LiteDbManager.UnlockDb();
			Account = LiteDbManager.GetSingle<Account>(true);
			AddonStatus = LiteDbManager.GetSingle<AddonStatus>(true);
			ApiCredentials = LiteDbManager.GetSingle<ApiCredentials>(true);
			AvLicence = LiteDbManager.GetSingle<AvLicence>(true);
			UIState = LiteDbManager.GetSingle<UIState>(true);
			UserPreferences = LiteDbManager.GetSingle<UserPreferences>(true);
			VpnRegionList = LiteDbManager.GetSingle<VpnRegionList>(true);
			Analytics = LiteDbManager.GetSingle<Analytics>(true);
			Updates = LiteDbManager.GetSingle<Updates>(true);
			MonthlyData = LiteDbManager.GetSingle<MonthlyData>(true);
			// Re-syncs the monthly scheduled-scan flag with the current preferences on every
			// start, so a change made while the service was stopped is picked up.
			MonthlyData.UpdateScheduledScanEnabledState(UserPreferences.HasAnyScheduledScanEnabled);
			Log.Info(LOG_CAT, "Post load Config");

			// Runs after all ten config records are assigned, because it receives this whole
			// instance.
			MigrationAssistant.Import(this);

			// At this point _antivirus is still null, so this call only sets the static flag and
			// returns early.
			UpdateAdvancedLogging(UserPreferences.AdvancedLogging);

			// This account snapshot is built once and then shared by analytics, the WebShield
			// client, the engine and the VPN decision below. Later account changes do not alter
			// it.
			var accountProto = Account.ToGrpcDto(ApiCredentials, AddonStatus);

			if (UserPreferences.ShowUiOnStart == UIOnStartType.Hide)
			{
				UpdateShowUiOnStartup(accountProto, false);
			}

			AnalyticsHelper.SetUserStatus(ApiCredentials.IsLoggedIn, accountProto);
			// Assigning through the private setter means the getter's null check fails from here
			// on, so APIClient no longer blocks.
			APIClient = 
				new SSApiClient(
					Loadable<Config>.Instance.ApiServiceUrl,
					ApiCredentials.EmailAddress,
					ApiCredentials.Token(),
					ApiCredentials.GetHardwareId(),
					ApplicationVersion);

			WebShieldApiClient =
				new WebShieldApiClient(
					Loadable<Config>.Instance.WebShieldServiceApi,
					ApplicationVersion,
					accountProto.IsPaid,
					accountProto.Id);

			// Forwards every HTTP status error from the WebShield client to the shared API error
			// logging, tagged as the WebShield component.
			WebShieldApiClient.AnyHttpStatusError += (method, domain, resource, statusCode, message) =>
			{
				SSApp.LogApiError(Component.WebShieldApi, method, domain, resource, statusCode, message);
			};

			// The engine receives callbacks rather than values for realtime and WebShield
			// permissions, plus a definition-update check. That check always passes true as its
			// second argument.
			_antivirus = new Antivirus(
				ServiceMutex.AvInitializeDone,
				UserPreferences.ToGrpcDto(true),
				CalculateRealtimePermissions,
				CalculateWebShieldPermissions,
				x => CheckingForDefinitionUpdates(x, true),
				accountProto,
				UIState.LastQualeraUpdateCheckUtc);
			
			SetupAntivirusEvents(_antivirus);

			NotificationManager = new NotificationManager(this, IsLoggedIn);
			NotificationManager.ShowNotification += OnQueueToastNotification;

			InboxManager = new InboxManager(this, IsLoggedIn);
			// Each inbox event is turned into a SubscribeResponse that carries only the matching
			// field, so clients receive incremental updates.
			InboxManager.NewMessage += messages =>
			{
				OnQueueSubscriptionResponse(new SubscribeResponse
				{
					NewInboxMessages = messages,
				});
			};
			InboxManager.ForceBadgeCountRefresh += refreshBadgeCount =>
			{
				OnQueueSubscriptionResponse(new SubscribeResponse
				{
					RefreshInboxBadgeCount = refreshBadgeCount,
				});
			};
			InboxManager.DataBreachAlert += (s, e) =>
			{
				NotificationManager.ShowDataBreachAlert();
			};

			// The round-up notification is always shown; statistics reset only when
			// resetStatistics is true. The '== true' comparisons turn a null enabled state into
			// false. Reading Antivirus here may block until the engine is ready, and any failure
			// is logged rather than thrown back to InboxManager.
			InboxManager.MonthlyRoundUpComplete += (resetStatistics, roundUpType) =>
			{
				NotificationManager.ShowMonthlyRoundUpReady(roundUpType);
				if (!resetStatistics)
					return;

				try
				{
					MonthlyData.ResetForNewMonth(Antivirus.Realtime.IsRealtimeEnabled == true, Antivirus.WebShield.IsNetProtectionEnabled == true, UserPreferences.HasAnyScheduledScanEnabled);
					LiteDbManager.SaveAsync(MonthlyData);
				}
				catch (Exception ex)
				{
					Log.Exception(LOG_CAT, ex);
				}
			};

			GameMonitor = new GameModeMonitor();
			UpdateManager = new UpdateManager(new V6AppUpdater(this), SSAppVersion.Version);
			SetupUpdateManagerEvents(UpdateManager);
			SetupAvEngineHelperEvents();

			PowerMonitor = new PowerModeMonitor();
			// On the first resume the token source is null, so '?.IsCancellationRequested ==
			// false' is false and nothing is cancelled. On later resumes, a pending source is
			// cancelled before a new one replaces it.
			PowerMonitor.OnResumed += async () =>
			{
				// Power resume can potentially be fired many times for a single resume
				// so cancel the previous pending update stuff if it is still pending
				if (_powerResumeDefinitionUpdateCts?.IsCancellationRequested == false)
				{
					Log.Info(LOG_CAT, $"Power resume detected, cancelling previous pending definition update task");
					try
					{
						_powerResumeDefinitionUpdateCts.Cancel();
					}
					catch (Exception ex)
					{
						Log.Exception(LOG_CAT, ex);
					}
				}

				try
				{
					_powerResumeDefinitionUpdateCts = new CancellationTokenSource();

					_ = Task.Run(async () =>
					{
						// boost startup (+5 if gui of course) to ensure we dont hog cpu after power on
						var powerResumeDelayMinutes = Loadable<InstallOptions>.Instance.DelayStartupGui ? 5 : 1;
						Log.Info(LOG_CAT, $"Delaying power resume definition update for {powerResumeDelayMinutes} minutes");

						// The delay is tied to the current token source, so a newer resume can
						// cancel this one before it reaches the update.
						var delayTask = Task.Delay(60000 * powerResumeDelayMinutes, _powerResumeDefinitionUpdateCts.Token);
						await delayTask;

						if (delayTask.IsCanceled)
						{
							Log.Info(LOG_CAT, $"Power resume definition update cancelled");
							return;
						}

						Log.Info(LOG_CAT, $"Checking for definition updates after power resume");
						// After the delay, definitions update first, tagged as PowerResume. Then
						// the scans that OnPaused paused are resumed.
						_antivirus.DoDefinitionUpdate(Antivirus.UpdateDefinitionsType.PowerResume);

						Log.Info(LOG_CAT, "Resuming any currently paused on-demand scans");
						await _antivirus.OnDemandScanManager.ResumeAnyPausedScans();

						Log.Info(LOG_CAT, $"Power resume definition update task exit");
					});
				}
				catch (Exception ex)
				{
					Log.Exception(LOG_CAT, ex);
				}
			};

			// Pausing runs on a background task so that the power monitor's callback returns
			// without awaiting the scan manager.
			PowerMonitor.OnPaused += () =>
			{
				_ = Task.Run(async () =>
				{
					Log.Info(LOG_CAT, "Pausing any currently running on-demand scans");
					await _antivirus.OnDemandScanManager.PauseAnyScans();
				});
			};

			try
			{
				// Game monitor setup runs in the background so the constructor does not wait on
				// it. User-configured additional and excluded paths are added only after
				// Initialise has run.
				_ = Task.Run(() =>
				{
					GameMonitor.Initialise();

					UserPreferences.GetGameModeAdditionalPaths()
						.ForEach(GameMonitor.AddAdditionalPath);
					UserPreferences.GetGameModeExcludedPaths()
						.ForEach(GameMonitor.AddExcludedPath);
				});
			}
			catch (Exception ex)
			{
				Log.Exception(LOG_CAT, ex);
			}

			ScanScheduler = new ScanScheduler(this);
			ScanScheduler.ScanDue += ScanScheduler_ScanDue;

			VpnServiceProvider = new PangoVpnServiceProvider(this, SSApp.PangoVpnProvider);
			VpnController = vpnController;

			// Hooks are installed before _apiReady is signalled, so a thread released from the
			// APIClient wait finds them in place.
			SetupApiHooks();
			_apiReady.Set();

			// When a broken engine install is detected, clients are told, and the engine is
			// flagged for full initialisation. The stored E3 safelist version is also reset so
			// that the next WebShield safelist update fetches again.
			QualeRaRepairer.BrokenInstallDetected += (_, _) =>
			{
				Log.Info(LOG_CAT, Component.AppDll);

				OnQueueSubscriptionResponse(new SubscribeResponse
				{
					AntivirusBroken = new Google.Protobuf.WellKnownTypes.Empty(),
				});
				
				// Flag for a full initialisation on next reset (or on demand scan) because qualera has been reinstalled.
				_antivirus.FlagInitialisationNeeded(Component.QualeraRepair);
				
				Log.Info(LOG_CAT, Component.SsRepairUi);

				// Clear the safe list version so that it gets another update
				UIState.WebshieldE3SafelistVersion = Constants.GeneralDataIE.OriginalE3Version;
				LiteDbManager.SaveAsync(UIState);
			};

			try
			{
				_ = Task.Run(() => FetchApiCallForSchedule());
			}
			catch (Exception ex)
			{
				Log.Exception(LOG_CAT, ex);
			}

			// TaskCreationOptions.LongRunning hints the scheduler to give each loop its own thread
			// instead of holding a thread-pool thread.
			_pollTask = new Task(UpdateLoop, TaskCreationOptions.LongRunning);
			_pollTask.Start();

			_heartBeatTask = new Task(HeartBeat, TaskCreationOptions.LongRunning);
			_heartBeatTask.Start();

			SetupAppStateEvents(_antivirus);

			// Engine and VPN setup start only for a logged-in user. The engine is set up only when
			// Qualera is installed and needs no repair, and VPN only when the account snapshot has
			// VPN. Both calls pass false.
			if (IsLoggedIn)
			{
				if (QualeRaHelper.IsQualeraInstalledAndRepairNotNeeded)
				{
					Log.Info( LOG_CAT, "Qualera installed, Loadable<AvLicence>.Instance.AvLicence.AccountType != AvAccountType.None, doing init" );
					InitialiseAntivirusAsync(false);
				}

				if (accountProto.HasVpn)
				{
					Log.Info(LOG_CAT, "Vpn account, doing init");
					InstallAndOrInitialisePangoVpn(false);
				}
			}

			try
			{
				// The stored version changes only when it is non-empty and differs from the
				// running version. An empty stored value is left empty. A stored version that
				// differs is replaced with the current one, marked as not user-initiated, and
				// saved.
				if (!string.IsNullOrEmpty(Updates.OldVersion)
					&& Updates.OldVersion != SSAppVersion.VERSION_STRING)
				{
					Log.Info( LOG_CAT, "No old version, update store" );
					Updates.OldVersion = SSAppVersion.VERSION_STRING;
					Updates.WasUserInitiated = false;
					LiteDbManager.SaveAsync(Updates);
				}
			}
			catch (Exception ex)
			{
				Log.Exception( LOG_CAT, ex );
			}
		}

		/// <summary>
		/// Connects engine, scan, quarantine, realtime and WebShield events to persistence,
		/// metrics, the inbox and client updates. It runs before the engine can be initialised, so
		/// early events are not missed.
		/// </summary>
		private void SetupAntivirusEvents(Antivirus antivirus)
		{
			antivirus.CompanyLicenceRequested += () =>
			{
				Log.Info(LOG_CAT, "CompanyLicenceRequested");

				// A null or empty key triggers UpdateAvLicence(false, false, true) before the key
				// bytes are decoded as UTF-8 and returned to the engine.
				if (AvLicence.QualeRaLicence?.Key == null || AvLicence.QualeRaLicence.Key.Length < 1)
				{
					Log.Info(LOG_CAT, "key is empty! updateavlicence");
					UpdateAvLicence(false, false, true);
				}
				var keyString = Encoding.UTF8.GetString(AvLicence.QualeRaLicence.Key);
				Log.Info(LOG_CAT, "New key received");
				return keyString;
			};

			// Records the completion time, scan type and detection count for in-app messages, and
			// pushes a fresh scan overview. Only scheduled scans increase the monthly counter. The
			// handler does synchronous work, so it returns an already-completed task.
			antivirus.OnDemandScanManager.ScannerComplete += (_, scanRequest, results) =>
			{
				// Store last time the user ran a scan (for In App messages)
				UIState.LastOnDemandScanCompletedUtc = DateTime.UtcNow.ToUnixTimestamp();
				UIState.LastOnDemandScanType = scanRequest.ScanType;
				UIState.LastOnDemandScanDetectionCount = (ulong)results.DetectedCount;
				LiteDbManager.SaveAsync(UIState);

				OnQueueSubscriptionResponse(new SubscribeResponse
				{
					AntivirusScanOverview = AvStateHelper.GetAntivirusScanOverview(this),
				});

				InboxManager.OnDemandScanStoppedOrComplete(results);

				if (scanRequest.IsScheduledScan)
				{
					MonthlyData.ScheduledAntivirusScanCount++;
					LiteDbManager.SaveAsync(MonthlyData);
				}
				return Task.CompletedTask;
			};

			antivirus.OnDemandScanManager.ScannerDetectionFound += (scannerId, malwareItem, actionTaken) =>
			{
				OnQueueFileDetection(new MalwareEventData(malwareItem.FilePath, malwareItem.MalwareName, actionTaken, false));
				return Task.CompletedTask;
			};
			
			// Clients are sent an invalidation only when notifyClient is true. The added and
			// removed counts are sent as a metric on every update.
			antivirus.Quarantine.QuarantineUpdated += (itemsAdded, itemsRemoved, notifyClient) =>
			{
				if (notifyClient)
				{
					OnQueueSubscriptionResponse( new SubscribeResponse
					{
						VirusVaultInvalidated = new Google.Protobuf.WellKnownTypes.Empty(),
					} );
				}
				
				var props = new Dictionary<string, object>
				{
					{"ItemsAdded", itemsAdded},
					{"ItemsRemoved", itemsRemoved}
				};
				MetricGeezer.Send(p => p.OnFeatureEvent("quarantine_state_updated", "mdr", "quarantined_items_modified", "storage", props));
			};

			// The parameter named _ is the new realtime state. The first time realtime is turned
			// on, a datastore request is sent on a background task. HasSentRealtimeDataStore is
			// set and saved synchronously only after that request returns.
			antivirus.Realtime.RealtimeProtectionStatusChanged += (_) =>
			{
				OnQueueAntivirusEnableStateChange();
				MonthlyData.UpdateRealTimeEnabledState(_);

				// Update cloud protection counter for the first time RTP is enabled
				if (_ && !UIState.HasSentRealtimeDataStore)
				{
					try
					{
						Task.Run(() =>
						{
							var request = new DatastoreRequest("security_note_cloud-bombarded", DateTime.UtcNow.ToUnixTimestamp().ToString(), true);
							APIClient.Execute<BaseResponse<DataStoreReponse>>(request);
							UIState.HasSentRealtimeDataStore = true;
							LiteDbManager.Save(UIState, true);
						});
					}
					catch (Exception ex)
					{
						Log.Exception(LOG_CAT, ex);
					}
				}
			};
			
			// The new cloud-scanning state is written to preferences, and the enable state is
			// pushed to clients even if the save failed.
			antivirus.Realtime.RealtimeProtectionCloudScanningStatusChanged += (newState) =>
			{
				try
				{
					UserPreferences.EnableCloudScanningRealtime = newState;
					LiteDbManager.SaveAsync(UserPreferences);
				}
				catch (Exception ex)
				{
					Log.Exception( LOG_CAT, ex );
				}
				OnQueueAntivirusEnableStateChange();
			};
			
			antivirus.Realtime.RealtimeDetection += OnQueueFileDetection;

			// As with realtime, the new WebShield state refreshes the clients' enable state and
			// updates the monthly WebShield flag.
			antivirus.WebShield.WebShieldProtectionStatusChanged += (_) =>
			{
				OnQueueAntivirusEnableStateChange();
				MonthlyData.UpdateWebShieldEnabledState(_);
			};

			antivirus.WebShield.WebShieldProtectionCloudScanningStatusChanged += (newState) =>
			{
				try
				{
					UserPreferences.EnableCloudScanningWebShield = newState;
					LiteDbManager.SaveAsync(UserPreferences);
				}
				catch (Exception ex)
				{
					Log.Exception(LOG_CAT, ex);
				}
				OnQueueAntivirusEnableStateChange();
			};

			antivirus.WebShield.WebShieldProtectionUrlBlocked += OnQueueUrlDetections;
			
			// Each of these engine events rebuilds one slice of state through AvStateHelper and
			// sends it as a single-field SubscribeResponse.
			antivirus.NowInitialised += (sender, args) =>
			{
				OnQueueSubscriptionResponse( new SubscribeResponse
				{
					AntivirusFullState = AvStateHelper.GetAntivirusFullState(this),
				} );
			};

			antivirus.EnableStateChanged += ( sender, args ) =>
			{
				OnQueueSubscriptionResponse( new SubscribeResponse
				{
					AntivirusEnableState = AvStateHelper.GetAntivirusEnableState(this),
				} );
			};

			antivirus.DefinitionUpdateChecked += (sender, args) =>
			{
				OnQueueSubscriptionResponse( new SubscribeResponse
				{
					AntivirusVersionInfo = AvStateHelper.GetAntivirusVersionInfo(this),
				} );
			};

			// The WebShield request is started and its task discarded, so the engine's callback
			// does not wait for the HTTP call.
			antivirus.E3InAppHitCallbackRequired += (request) =>
			{
				try
				{
					_ = WebShieldApiClient.ExecuteAsync(request);
				}
				catch (Exception ex)
				{
					Log.Exception(LOG_CAT, ex);
				}
			};
		}
		#endregion

		/// <summary>
		/// Always stores the flag. It forwards the flag to the engine only when the engine is
		/// initialised, checked without blocking, and its client is connected. So an early call,
		/// such as the constructor's, never waits on _avReady.
		/// </summary>
		public void UpdateAdvancedLogging(bool newValue)
		{
			IsAdvancedLogging = newValue;

			if (!AntivirusInitialisedNonBlocking)
				return;

			if (!Antivirus.AvClient.IsConnected)
				return;

			Antivirus.UpdateLoggingLevel(newValue);
		}

        public void UpdateCurrentUserSid(string userSid)
        {
            // A null or empty SID is rejected with a warning and nothing else is done.
            if (string.IsNullOrEmpty(userSid))
            {
                Log.Warning("AppState: User sid was null or empty");
                return;
            }
        }
	}
}
