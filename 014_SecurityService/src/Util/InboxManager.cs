/*
 * Keeps the local inbox. It turns scan, clean-up, real-time detection, uninstall, app update and
 * data breach events into inbox entries, stores them through OnNewMessage and pushes them to
 * subscribers through the NewMessage event. A timer runs an hourly check once the user is logged
 * in. The check decides whether a monthly roundup for the account's plan is due and polls for new
 * breaches of each verified subscribed email. Roundup timing lives in UIState as a first-start
 * time and a last-shown time, compared against a seven-day window each month. The internal query
 * methods read, count, mark and delete stored entries, each through its own short-lived context
 * from InboxContextFactory.
 */
using Ipc.Protos.Antivirus;
using Ipc.Protos.Applications;
using Ipc.Protos.Inbox;
using Ipc.Protos.Inbox.Model;
using Ipc.Protos.JunkCleaner;
using Microsoft.EntityFrameworkCore;
using SecurityService.Configuration;
using SecurityService.Configuration.SqlLite;
using DorveNia.Api.Requests;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using SecurityService.Configuration.IpcDtoHelpers;
using Ipc.Protos.DataBreach;
using Ipc.Protos.SSApp;
using MetricGeezer = metric_geezer.MetricGeezer;
using AntivirusLibrary;

namespace SecurityService.Util;

public class InboxManager
{
	/// <summary>
	/// NewMessage receives stored entries already converted to gRPC DTOs, in batches of at most
	/// 5000 per invocation.
	/// </summary>
	public delegate void NewMessageDelegate(InboxResponse messages);
	/// <summary>
	/// Raised by DeleteAllMessages with all counts at zero, so the badge can be cleared without
	/// querying again.
	/// </summary>
	public delegate void RefreshBadgeCountDelegate(GetMessagesOverviewResponse refreshBadgeCount);
	/// <summary>
	/// Raised only after a roundup entry has been saved, carrying the caller's resetStatistics flag
	/// and which roundup type was posted.
	/// </summary>
	public delegate void MonthlyRoundUpCompleteDelegate(bool resetStatistics, InboxMessageType roundUpType);
	public event NewMessageDelegate? NewMessage;
	public event RefreshBadgeCountDelegate? ForceBadgeCountRefresh;
	public event MonthlyRoundUpCompleteDelegate? MonthlyRoundUpComplete;
	/// <summary>
	/// Raised once per batch of breach alerts, and only when that batch was saved.
	/// </summary>
	public event EventHandler? DataBreachAlert;


	//Carefully apply new locks if your decide to split out methods to different threads
	private readonly object MESSAGE_CHECK_LOCK = new();
	/// <summary>
	/// Serialises all inbox inserts made by OnNewMessage, whichever thread or event triggers them.
	/// </summary>
	private readonly object DB_WRITE_LOCK = new();
	/// <summary>
	/// Guards creation of _scheduleTimer so two concurrent calls cannot both start a timer.
	/// </summary>
	private readonly object TIMER_SETUP_LOCK = new();
	private Timer? _scheduleTimer;
	private readonly int _timerCallbackMinutes = 60; //The amount of minutes the timer repeats before self resetting
	private readonly string _logCat = nameof(InboxManager);

	private readonly AppState _appState;

	/// <summary>
	/// The timer starts here only when logged in; otherwise SetInboxTimer must be called later to
	/// start scheduled checks.
	/// </summary>
	public InboxManager(AppState appState, bool isLoggedIn)
	{
		_appState = appState;

		if (isLoggedIn)
			SetInboxTimer();
	}

	/// <summary>
	/// Can be called more than once: after the first call the existing timer is kept and the method
	/// returns.
	/// </summary>
	public void SetInboxTimer()
	{
		lock (TIMER_SETUP_LOCK)
		{
			if (_scheduleTimer != null)
				return;

			int delayMilliseconds = 600000; //10 minutes before first tick
			// 60 minutes times 60000 gives a 3,600,000 ms repeat interval.
			int intervalMilliseconds = _timerCallbackMinutes * 60000;
			_scheduleTimer = new Timer(SchedulerTimerCallback, null, delayMilliseconds, intervalMilliseconds);
		}
	}
	
	/// <summary>
	/// Runs on a thread-pool thread for each tick; TryEnter makes a tick skip its work instead of
	/// waiting when another holder has the check lock.
	/// </summary>
	private void SchedulerTimerCallback(object? state)
	{
		try
		{
			if (!Monitor.TryEnter(MESSAGE_CHECK_LOCK))
				return;
		
			DoScheduledMessagesCheck();
		}
		catch (Exception e)
		{
			Log.Exception(_logCat, e);
		}
		finally
		{
			// Exit is wrapped because it throws when this thread does not hold the lock, as on the
			// path where TryEnter failed.
			try
			{
				Monitor.Exit(MESSAGE_CHECK_LOCK);
			}
			catch (Exception e)
			{ }
		}
	}
	
	/// <summary>
	/// Does nothing while logged out or if the account cannot be converted; otherwise runs the four
	/// roundup checks in order, then the breach poll.
	/// </summary>
	private async Task DoScheduledMessagesCheck()
	{
		if (!_appState.ApiCredentials.IsLoggedIn)
			return;
		
		var account = _appState.Account.ToGrpcDto(_appState.ApiCredentials, _appState.AddonStatus);
		if (account == null)
		{
			Log.Error(_logCat, $"Could not convert account.");
			return;
		}
		
		// Once one of these posts a roundup and the save succeeds, the in-memory last-shown time
		// lands inside the current window, so the later checks in this pass return false.
		RunFreeRoundupChecks(account);
		RunTrialExpiredRoundupChecks(account);
		RunPaidRoundupChecks(account);
		RunPaidExpiredRoundupChecks(account);
		
		await RunDataBreachAlertChecks(account).ConfigureAwait(false);
	}

	/// <summary>
	/// Sets up state on early runs. On the first call it records now as the roundup start and
	/// returns false. On the next call with no last-shown time it copies the start into the
	/// last-shown time and returns false. Only after that does it apply the window calculation.
	/// </summary>
	private bool IsWithinMonthlyRoundupWindow()
	{
		if (_appState.UIState.MonthlyRoundUpStartUtc < 1)
		{
			_appState.UIState.MonthlyRoundUpStartUtc = DateTime.UtcNow.ToUnixTimestamp();
			LiteDbManager.SaveAsync(_appState.UIState);
			return false;
		}

		// Get the first time the monthly round up was displayed, this is our reference list
		var roundUpStart = _appState.UIState.MonthlyRoundUpStartUtc.ToDateTime(DateTimeKind.Utc);
		var lastRoundUpMonthDisplayed = _appState.UIState.LastMonthlyRoundUpInboxMessageShownUtc;
		if (lastRoundUpMonthDisplayed < 1)
		{
			//First time we have checked for the monthly round up, 
			//normalise the last round up month to the first of this month so nothing is confused later on
			_appState.UIState.LastMonthlyRoundUpInboxMessageShownUtc = roundUpStart.ToUnixTimestamp();
			LiteDbManager.SaveAsync(_appState.UIState);
			return false;
		}

		return IsWithinMonthlyRoundupWindow(DateTime.UtcNow, roundUpStart, lastRoundUpMonthDisplayed.ToDateTime(DateTimeKind.Utc));
	}
	
	/// <summary>
	/// The window opens at local midnight of the start day's day-of-month in the relevant month,
	/// clamped to that month's length, and lasts seven days. Example: start day 31 and now is 20
	/// Feb 2025 gives 28 Feb; now 3 Mar 2025 still maps back to 28 Feb because the day is under 31
	/// and seven days ago was February.
	/// </summary>
	internal static bool IsWithinMonthlyRoundupWindow(DateTime utcNow, DateTime roundUpStart, DateTime lastRoundUpMonthDisplayed)
	{
		var roundUpDay = roundUpStart.Day;

		// True during the first seven days of a month while this month's roundup day has not yet
		// been reached, when the window that may still be open belongs to the previous month.
		var wasLastDayOfMonth = (utcNow.AddDays(-7).Month != utcNow.Month) && utcNow.Day < roundUpDay;
		// January rolls back to December of the previous year, handled together with the year on
		// the next line.
		var roundupDisplayMonth = wasLastDayOfMonth ? (utcNow.Month == 1 ? 12 : utcNow.Month - 1) : utcNow.Month;
		var roundupDisplayYear = (wasLastDayOfMonth && utcNow.Month == 1) ? (utcNow.Year - 1) : utcNow.Year;

		var roundupDisplayDaysInMonth = DateTime.DaysInMonth(roundupDisplayYear, roundupDisplayMonth);
		var roundupDisplayDay = Math.Min(roundUpDay, roundupDisplayDaysInMonth);

		var roundupDisplayDate = new DateTime(roundupDisplayYear, roundupDisplayMonth, roundupDisplayDay, 0, 0, 0, DateTimeKind.Utc);

		var timeOffsetMinutes = DateTimeOffset.Now.TotalOffsetMinutes;
		// Subtracting the local UTC offset turns UTC midnight into local midnight expressed in
		// UTC; with an offset of +60 minutes the window opens at 23:00 UTC the previous day.
		var roundUpDateAdjusted = roundupDisplayDate.AddMinutes(0 - timeOffsetMinutes);
		var roundUpDateEnd = roundUpDateAdjusted.AddDays(7);

		// Check to see if a round up has been displayed in the current window
		if (lastRoundUpMonthDisplayed >= roundUpDateAdjusted)
		{
			if (lastRoundUpMonthDisplayed <= roundUpDateEnd)
				return false; //already shown this month, no more entries
		}
		
		return utcNow >= roundUpDateAdjusted && utcNow <= roundUpDateEnd;
	}
	
	/// <summary>
	/// Each of these checks posts its roundup type only when the account matches its plan state and
	/// the window is open; the bool result tells whether a roundup was posted.
	/// </summary>
	private bool RunFreeRoundupChecks(Account account)
	{
		if (!account.IsFreeScanTrial)
			return false;

		if (!IsWithinMonthlyRoundupWindow())
			return false;

		OnMonthlyRoundUp(InboxMessageType.MonthlyRoundupFree); 
		return true;
	}

	private bool RunTrialExpiredRoundupChecks(Account account)
	{
		if (!account.IsEvaluationTrial)
			return false;

		if (!account.IsExpiredEvaluation)
			return false;

		if (!IsWithinMonthlyRoundupWindow())
			return false;

		OnMonthlyRoundUp(InboxMessageType.MonthlyRoundupTrialExpired);
		return true;
	}

	private bool RunPaidRoundupChecks(Account account)
	{
		if (!account.IsPaidAndNotExpired)
			return false;

		if (!IsWithinMonthlyRoundupWindow())
			return false;

		OnMonthlyRoundUp(InboxMessageType.MonthlyRoundupPaid);
		return true;
	}
	
	private bool RunPaidExpiredRoundupChecks(Account account)
	{
		if (!account.IsExpiredPaidUser)
			return false;

		if (!IsWithinMonthlyRoundupWindow())
			return false;

		OnMonthlyRoundUp(InboxMessageType.MonthlyRoundupPaidExpired);
		return true;
	}

	/// <summary>
	/// Polls each verified email in turn; a failure for one email is logged and the loop moves on
	/// to the next. Returns true only when new breaches were found and posted.
	/// </summary>
	private async Task<bool> RunDataBreachAlertChecks(Account account)
	{
		var verifiedEmails = account.DataBreachSubscribedEmails.Where(p => !p.IsAwaitingVerification).ToList();
		if (verifiedEmails.Count < 1)
		{
			// If we don't have any verified emails, don't poll any email addresses
			return false;
		}

		var allNewBreaches = new List<DataBreachInfo>();
		foreach (var verifiedEmailData in verifiedEmails)
		{
			try
			{
				// When no id is stored, lastBreachId stays at its default and Math.Max on the next
				// line sends zero to the server.
				var lastBreachSet = _appState.UIState.DataBreachLastBreachIds.TryGetValue(verifiedEmailData.Email, out var lastBreachId);

				var response = await _appState.APIClient.ExecuteAsync(new DataBreachPollRequest(verifiedEmailData.Email, L.CurrentLanguage, Math.Max(0, lastBreachId)));

				// UDTO-7831: Populate UIState with the initially retrieved breach id
				if (!lastBreachSet)
				{
					lastBreachId = response.Result.LastBreachId;
					Log.Info(_logCat, $"Last breach was not set, setting to {lastBreachId} and skipping alert");
					_appState.UIState.DataBreachLastBreachIds[verifiedEmailData.Email] = lastBreachId;
					LiteDbManager.Save(_appState.UIState, true);
					continue;
				}

				var newBreaches = DataBreachFilter.FilterBreaches(response.Result.Breaches.Select(p => p.ToDto()));
				foreach (var newBreach in newBreaches)
				{
					// Only breaches newer than the stored id become alerts; the stored id then
					// advances to the larger of the old and server-reported ids so the same breach
					// is not alerted again.
					if (newBreach.Id > lastBreachId)
						allNewBreaches.Add(newBreach);
				}
				_appState.UIState.DataBreachLastBreachIds[verifiedEmailData.Email] = Math.Max(lastBreachId, response.Result.LastBreachId);
			}
			catch (Exception e)
			{
				Log.Exception(_logCat, e);
			}
		}

		try
		{
			// Persists the advanced breach ids even when nothing new was found.
			LiteDbManager.Save(_appState.UIState, true);

			if (allNewBreaches.Count < 1)
				return false;

			OnNewDataBreachAlerts(allNewBreaches);
		}
		catch (Exception e)
		{
			Log.Exception(_logCat, e);
			return false;
		}

		return true;
	}
	/// <summary>
	/// Other message types are ignored. When testData is given it replaces the counters from
	/// MonthlyData. The last-shown time is updated, and the completion event raised, only after the
	/// entry is saved.
	/// </summary>
	public void OnMonthlyRoundUp(InboxMessageType roundUpType, bool resetStatistics = true, MonthlyRoundUpData? testData = null)
	{
		if (roundUpType is not (
				InboxMessageType.MonthlyRoundupFree or 
				InboxMessageType.MonthlyRoundupTrialExpired or
				InboxMessageType.CleanUpRoundUp or 
				InboxMessageType.MonthlyRoundupPaid or
				InboxMessageType.MonthlyRoundupPaidExpired))
		{
			return;
		}

		var messages = new List<InboxEntry>();

		var localUtcNow = DateTime.UtcNow;

		// Multimonthly Round Up Message
		var roundupMessage = new InboxEntry
		{
			ViewId = roundUpType,
			TimestampUtc = DateTimeEx.ToUnixTimestamp(localUtcNow)
		};
		var roundUpData = testData;
		if (roundUpData == null)
		{
			// Default round up data
			roundUpData = new MonthlyRoundUpData();
			roundUpData.MalwareBlocks = _appState.MonthlyData.GetMalwareBlockedCounter();
			roundUpData.WebShieldBlocks = _appState.MonthlyData.GetWebShieldBlockedCounter();
			roundUpData.ScheduledAvScanCount = _appState.MonthlyData.ScheduledAntivirusScanCount;
			roundUpData.ScheduledCleanUpScanCount = _appState.MonthlyData.ScheduledCleanUpScanCount;

			roundUpData.EstimatedRealTimeEnabledPercentage = _appState.MonthlyData.RealTimeActivePercentageEstimate;
			roundUpData.EstimatedWebShieldEnabledPercentage = _appState.MonthlyData.WebShieldActivePercentageEstimate;
			roundUpData.EstimatedScheduledScanEnabledPercentage = _appState.MonthlyData.ScheduledScansActivePercentageEstimate;
		}

		roundupMessage.SetViewData(roundUpData);
		messages.Add(roundupMessage);
		var saveSuccess = OnNewMessage(false, messages.ToArray());

		if (saveSuccess)
		{
			// Save job as successful, otherwise we might flood the user with many round up messages
			_appState.UIState.LastMonthlyRoundUpInboxMessageShownUtc = DateTimeEx.ToUnixTimestamp(localUtcNow);
			// Updating the last-shown time closes the current window, so later hourly ticks in the
			// same seven days do not post again.
			LiteDbManager.SaveAsync(_appState.UIState);

			// Reset statistic counter
			OnMonthlyRoundUpComplete(resetStatistics, roundUpType);
		}
	}
	
	/// <summary>
	/// Orders alerts newest-added first and gives each a timestamp one second older than the
	/// previous one. With three alerts and now = T they get T, T-1 and T-2, so the
	/// timestamp-descending sort in GetMessage keeps that order.
	/// </summary>
	public void OnNewDataBreachAlerts(List<DataBreachInfo> dataBreachAlerts)
	{
		long timestamp = DateTime.UtcNow.ToUnixTimestamp();
		var messages = new List<InboxEntry>();
		
		foreach (var dataBreachAlert in dataBreachAlerts.OrderByDescending(p => p.AddedDateTimestamp))
		{
			var entry = new InboxEntry
			{
				ViewId = InboxMessageType.Information,
				TimestampUtc = timestamp
			};
			
			// if we just keep subtracting from the timestamp it means we can keep the data breach order without
			// needing to hassle with timestamp types or any db changes
			timestamp -= 1;

			var viewData = new DataBreachAlertData()
			{
				Id = dataBreachAlert.Id,
				Title = dataBreachAlert.Title,
				AddedTimestamp = dataBreachAlert.AddedDateTimestamp,
				BreachTimestamp = dataBreachAlert.BreachDateTimestamp,
				LogoPath = dataBreachAlert.LogoPath,
				BreachType = dataBreachAlert.BreachType,
				Domain = dataBreachAlert.Domain, 
				DataClasses = dataBreachAlert.DataClasses.ToArray()
			};

			entry.SetViewData(viewData);
			messages.Add(entry);
		}

		var saved = OnNewMessage(false, messages.ToArray());
		if (saved)
		{
			OnDataBreachAlert();
		}
	}

	/// <summary>
	/// The inbox view id is chosen by results.ToInboxViewId() from the scan summary; the entry is
	/// stored and propagated.
	/// </summary>
	public void OnDemandScanStoppedOrComplete(OnDemandScanProgressSummary results)
	{
		var messages = new InboxEntry
		{
			ViewId = results.ToInboxViewId(),
			TimestampUtc = DateTimeEx.ToUnixTimestamp(DateTime.UtcNow)
		};

		var viewData = new OnDemandScanData()
		{
			DetectionCount = results.DetectedCount,
			FilesScanned = results.FileScannedCount,
			ScanStarted = results.StartedUtc,
			ScanCompleted = results.CompletedUtc,
			ScanType = results.ScanType
		};

		messages.SetViewData(viewData);
		OnNewMessage(false, messages);
	}

	/// <summary>
	/// The entry is timestamped with the scan's finish time rather than the current time, and the
	/// view id separates scheduled from manual clean-ups.
	/// </summary>
	public void OnCleanUpScanComplete(CleanUpDoneRequest request)
	{
		var message = new InboxEntry
		{
			ViewId = request.IsScheduled ? InboxMessageType.ScheduledCleanUpScanComplete : InboxMessageType.CleanUpScanComplete,
			TimestampUtc = request.ScanFinishedUtc
		};

		// Each scanner summary is looked up by type. A missing summary or missing results gives
		// null, and the initialiser below turns that into zero counts and bytes.
		var pluginIdCache = request.JunkResults?.IndividualScannersSummary?.FirstOrDefault(p => p.ScannerType == JunkCleanerType.Cache);
		var pluginAppCaches = request.JunkResults?.IndividualScannersSummary?.FirstOrDefault(p => p.ScannerType == JunkCleanerType.WebCache);
		var pluginAppCrash = request.JunkResults?.IndividualScannersSummary?.FirstOrDefault(p => p.ScannerType == JunkCleanerType.WindowsLogs);
		var pluginErrorReport = request.JunkResults?.IndividualScannersSummary?.FirstOrDefault(p => p.ScannerType == JunkCleanerType.WindowsErrorReportingFiles);
		var pluginResidual = request.JunkResults?.IndividualScannersSummary?.FirstOrDefault(p => p.ScannerType == JunkCleanerType.Residual);

		var obj = new CleanUpScanData
		{
			IsScheduled = request.IsScheduled,
			ScanStarted = request.ScanStartedUtc,
			ScanCompleted = request.ScanFinishedUtc,
			//Junk
			CachedWindowsUpdates = pluginIdCache?.FoundCount ?? 0,
			CachedWindowsUpdatesBytes = pluginIdCache?.FoundBytes ?? 0,
			TemporaryFiles = pluginAppCaches?.FoundCount ?? 0,
			TemporaryFilesBytes = pluginAppCaches?.FoundBytes ?? 0,
			ThumbnailFiles = pluginAppCrash?.FoundCount ?? 0,
			ThumbnailFilesBytes = pluginAppCrash?.FoundBytes ?? 0,
			WerFiles = pluginErrorReport?.FoundCount ?? 0,
			WerFilesBytes = pluginErrorReport?.FoundBytes ?? 0,
			WindowsLogs = pluginResidual?.FoundCount ?? 0,
			WindowsLogsBytes = pluginResidual?.FoundBytes ?? 0,
			//Privacy
			TrackingCookies = request.TrackingCookieResults?.Total ?? 0,
			//Performance
			StartupProgramsEnabled = request.StartupProgramResults?.NumberOfStartupEnabled ?? 0,
			//Security
			BrowserItems = request.BrowserResults?.TotalAll ?? 0
		};

		message.SetViewData(obj);
		OnNewMessage(false, message);
	}

	/// <summary>
	/// Builds one entry per detection event and stores them all in a single call; an empty array
	/// still reaches OnNewMessage with no entries.
	/// </summary>
	public void OnRealtimeDetectedFile(params MalwareEventData[] data)
	{
		var messages = new List<InboxEntry>();
		foreach (var d in data)
		{
			var message = new InboxEntry
			{
				ViewId = InboxMessageType.RealtimeDetection,
				TimestampUtc = DateTimeEx.ToUnixTimestamp(DateTime.UtcNow)
			};

			var obj = new RealTimeDetectionData
			{
				Action = d.Action,
				DetectionName = d.MalwareName,
				FileLocation = d.FilePath
			}; 
				
			message.SetViewData(obj);
			messages.Add(message);
		}

		OnNewMessage(false, messages.ToArray());
	}

	public void OnUninstalledApp(UninstallInfo uninstalledApp)
	{
		var message = new InboxEntry
		{
			ViewId = InboxMessageType.UninstallEvent,
			TimestampUtc = DateTimeEx.ToUnixTimestamp(DateTime.UtcNow)
		};

		var obj = new UninstalledAppData
		{
			ApplicationName = uninstalledApp.DisplayName,
			InstallDate = uninstalledApp.InstallDate,
			InstallSize = uninstalledApp.InstallSize,
		};

		message.SetViewData(obj);
		OnNewMessage(false, message);
	}

	/// <summary>
	/// Stored with saveOnlyNoPropagation true, so no NewMessage event is raised for the update
	/// entry.
	/// </summary>
	public void OnAppUpdated(string newUpdateVersion)
	{
		var message = new InboxEntry
		{
			ViewId = InboxMessageType.AppUpdated,
			TimestampUtc = DateTimeEx.ToUnixTimestamp(DateTime.UtcNow)
		};

		var obj = new AppUpdateData
		{
			Version = newUpdateVersion
		};

		message.SetViewData(obj);
		OnNewMessage(true, message);
	}
	
	/// <summary>
	/// Stores caller-built entries unchanged; the result of OnNewMessage is discarded here.
	/// </summary>
	public void SendRawMessage(bool saveOnlyNoPropagation, params InboxEntry[] messages)
	{
		OnNewMessage(saveOnlyNoPropagation, messages);
	}
	
	/// <summary>
	/// Saves messages to the DB.
	/// Converts and sends the messages to the front end app by invoking the events if saveOnlyNoPropagation is false.
	/// </summary>
	protected virtual bool OnNewMessage(bool saveOnlyNoPropagation, params InboxEntry[] messages)
	{
		// Past 50 entries only the count is logged; otherwise every view id is listed.
		if (messages.Length > 50)
		{
			Log.Info(_logCat, $"OnNewMessage for {messages.Length} messages (not printing due to large quantity)");
		}
		else
		{
			Log.Info(_logCat, $"OnNewMessage: " + string.Join(",", messages.Select(p => p.ViewId)));
		}

		ulong errors = 0;
		// Makes up to three attempts with a one-second pause between them; after the third failure
		// it returns false and no event is raised.
		while (true)
		{
			try
			{
				lock (DB_WRITE_LOCK)
				{
					using var context = InboxContextFactory.CreateSafeInstance();
					// Inserts in chunks of 5000 and clears the change tracker after each save, so
					// 12000 entries are written as 5000, 5000 and 2000 without the context keeping
					// every tracked entity.
					foreach (var batch in messages.Chunk(5000))
					{
						context.Messages.AddRange(batch);
						context.SaveChanges();
						context.ChangeTracker.Clear();
					}
				}

				break;
			}
			catch (Exception e)
			{
				errors++;
				Log.Exception(_logCat,e, $"failed to process ({errors}) ");
				if (errors >= 3)
					return false;

				Utilizr.Async.Sleeper.Sleep(1000);
			}
		}

		// Save-only callers stop here after a successful write.
		if (saveOnlyNoPropagation) 
			return true;
		
		// Only send messages if the front end is subscribed
		var messageBatches = messages.Chunk(5000);
		foreach (var batch in messageBatches)
		{
			var response = new InboxResponse();
			foreach (var message in batch)
			{
				response.Messages.Add(message.ToGrpcDto());
			}

			NewMessage?.Invoke(response);
		}

		return true;
	}

	protected virtual void OnMonthlyRoundUpComplete(bool resetStatistics, InboxMessageType roundUpType)
	{
		MonthlyRoundUpComplete?.Invoke(resetStatistics, roundUpType);
	}
	
	protected virtual void OnDataBreachAlert()
	{
		DataBreachAlert?.Invoke(this, EventArgs.Empty);
	}
	
	protected virtual void OnForceBadgeCountRefresh(int totalMessages, int totalUnread, int badgeCount)
	{
		var response = new GetMessagesOverviewResponse
		{
			MessageCount = totalMessages,
			MessageUnreadCount = totalUnread,
			BadgeCount = badgeCount
		};

		ForceBadgeCountRefresh?.Invoke(response);
	}

	/// <summary>
	/// Groups stored entries by view id to get total and unread counts per type. The badge sums
	/// unread counts only for types whose IncludeInBadgeCount allows them, given the user's roundup
	/// badge preference.
	/// </summary>
	internal async Task<GetMessagesOverviewResponse> GetMessageOverview(bool reportMetrics)
	{
		var result = new GetMessagesOverviewResponse();
		
		await using var context = InboxContextFactory.CreateSafeInstance();
		var messages = await context.Messages
			.GroupBy(p => p.ViewId)
			.Select(p => new
			{
				p.Key,
				Count = p.Count(),
				UnreadCount = p.Count(p => !p.HasRead)
			})
			.ToListAsync();

		result.MessageCount = messages.Sum(p => p.Count); 
		result.MessageUnreadCount = messages.Sum(p => p.UnreadCount); 
		var includeMonthlyRoundUp = _appState.UserPreferences.ShowBadgeSecurityRoundup;
		result.BadgeCount = messages
			.Where(p => p.Key.IncludeInBadgeCount(includeMonthlyRoundUp))
			.Sum(p => p.UnreadCount); 

		try
		{
			if (reportMetrics)
			{
				// Metrics are sent on a separate task so the overview returns without waiting for
				// them: one event for the totals and one per view id.
				_ = Task.Run(() =>
				{
					var props = new Dictionary<string, object>
					{
						{ "total", result.MessageCount },
						{"unread", result.MessageUnreadCount},
					};

					MetricGeezer.Send(p => p.OnBehaviourInteract("inbox", "inbox", "inbox-icon-tapped", "notifications-inbox", props));

					messages.ForEach(message =>
					{
						var props = new Dictionary<string, object>
						{
							{ "total", message.Count },
							{"unread", message.UnreadCount},
						};

						var action = $"inbox-notification-{message.Key.ToLowerSnakeCase()}";
						MetricGeezer.Send(p => p.OnBehaviourInteract("inbox", "inbox", action, "notifications-inbox", props));
					});
				});
			}
		}
		catch (Exception e)
		{
			Log.Exception(_logCat, e);
		}

		return result;
	}

	/// <summary>
	/// Pages from newest to oldest. Without an oldest timestamp every entry qualifies, the page
	/// size defaults to 100, and an oldest message id, when given, excludes that one entry from the
	/// page.
	/// </summary>
	internal async Task<List<InboxEntry>> GetMessage(GetMessagesRequest request)
	{
		var threshold = request.HasOldestTimestampUtc ? request.OldestTimestampUtc : int.MaxValue;
		var maxMessageCount = request.HasMaxMessageCount ? request.MaxMessageCount : 100;
		var invalidId = request.HasOldestMessageId ? request.OldestMessageId : -1;

		await using var context = InboxContextFactory.CreateSafeInstance();
		return await context.Messages
			.Where(p => p.TimestampUtc <= threshold)
			.Where(p => p.Id != invalidId)
			.OrderByDescending(p => p.TimestampUtc)
			.ThenByDescending(p => p.Id)
			.Take(maxMessageCount)
			.ToListAsync();
	}

	/// <summary>
	/// Only unread entries among the given ids are updated, so the returned count leaves out ids
	/// that are already read or not present.
	/// </summary>
	internal async Task<int> MarkAllAsRead(int[] messageIds)
	{
		await using var context = InboxContextFactory.CreateSafeInstance();
		var affectedRows = await context.Messages
			.Where(p => messageIds.Contains(p.Id))
			.Where(p => !p.HasRead)
			.ExecuteUpdateAsync(setters => setters
				.SetProperty(p => p.HasRead, true));

		return affectedRows;
	}

	/// <summary>
	/// Marks every unread entry in the store and returns how many were changed.
	/// </summary>
	internal async Task<int> MarkAllAsRead()
	{
		await using var context = InboxContextFactory.CreateSafeInstance();
		var affectedRows = await context.Messages
			.Where(p => !p.HasRead)
			.ExecuteUpdateAsync(setters => setters
					.SetProperty(p => p.HasRead, true));

		return affectedRows;
	}

	/// <summary>
	/// Deletes every stored entry in one statement, then forces subscribers' badge counts to zero
	/// and returns the number of rows removed.
	/// </summary>
	internal async Task<int> DeleteAllMessages()
	{
		using var context = InboxContextFactory.CreateSafeInstance();
		var numDeleted = await context.Messages.ExecuteDeleteAsync();

		OnForceBadgeCountRefresh(0,0,0);

		return numDeleted;
	}
}
