/*
 * Gives a test client gRPC hooks that push synthetic data into the running app's inbox and
 * notification managers, reached through IAppStateProvider.AppState on each call. Each inbox hook
 * wraps its work in try/catch and returns any exception message in
 * TesterAppStandardResponse.ErrorMessage instead of failing the call. The bulk generators create a
 * million realtime detections in parallel or 453 backdated debug entries in one batch.
 * GenerateAllMessageTypes walks through every inbox handler in turn, with Sleeper pauses between
 * calls. CreateInboxObject builds the backdated entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AntivirusLibrary;
using Grpc.Core;
using Ipc.Protos.Applications;
using Ipc.Protos.Antivirus;
using Ipc.Protos.Browser;
using Ipc.Protos.DataBreach;
using SecurityService.Configuration;
using Ipc.Protos.Inbox.Model;
using Ipc.Protos.Inbox;
using Ipc.Protos.JunkCleaner;
using Ipc.Protos.SSApp;
using Ipc.Protos.StartupPrograms;
using Ipc.Protos.TesterApp;
using Utilizr;
using Utilizr.Async;
using Utilizr.Extensions;
using Utilizr.Logging;

namespace SecurityService.Services
{
    internal class TesterAppService : TesterApp.TesterAppBase
    {
        /// <summary>
        /// Source of AppState, whose InboxManager or NotificationManager each hook uses; it is
        /// looked up afresh on every call rather than cached.
        /// </summary>
        private readonly IAppStateProvider _appStateProvider;
        private readonly string _logCat = "tester-app-service";

        public TesterAppService(IAppStateProvider appStateProvider)
        {
            _appStateProvider = appStateProvider;
        }

        /// <summary>
        /// Awaits the deletion, so a failure inside DeleteAllMessages surfaces here and becomes
        /// ErrorMessage; awaiting Task.FromResult then completes immediately.
        /// </summary>
        public override async Task<TesterAppStandardResponse> DeleteAllInboxMessage(TesterAppStandardRequest request, ServerCallContext context)
        {
            var result = new TesterAppStandardResponse();

            try
            {
                Log.Info(_logCat, "Deleting all inbox messages");

                await _appStateProvider.AppState.InboxManager.DeleteAllMessages();
            }
            catch(Exception ex)
            {
                result.ErrorMessage = ex.Message;
            }

            return await Task.FromResult(result);
        }

        /// <summary>
        /// Produces 1,000,000 fake realtime detections and hands them to the inbox in 20 parallel
        /// batches.
        /// </summary>
        public override async Task<TesterAppStandardResponse> GenerateOneMillionRealtimeEvent(TesterAppStandardRequest request, ServerCallContext context)
        {
            var result = new TesterAppStandardResponse();

            try
            {
                Log.Info(_logCat, "Generating 1 million realtime events.");

                // All fake paths sit directly in the Windows folder, giving file names test_0.exe
                // through test_999999.exe there.
                string location = Environment.GetFolderPath(Environment.SpecialFolder.Windows);

                var taskList = new List<Task>();
                // Chunk(50000) splits 0..999999 into 20 arrays of 50,000; each foreach iteration
                // has its own chunk variable, so every Task.Run lambda works on a distinct slice
                // and OnRealtimeDetectedFile is called 20 times, possibly at the same time.
                foreach (int[] fiftyThousandChunk in Enumerable.Range(0, 1000000).Chunk(50000))
                {
                    taskList.Add(Task.Run(() =>
                    {
                        var eventsToProcess = new List<MalwareEventData>();

                        foreach (var i in fiftyThousandChunk)
                        {
                            // Even indices are Blocked and odd ones Quarantine, so each action
                            // gets exactly 500,000 events.
                            eventsToProcess.Add(new MalwareEventData(
                                $"{location}\\test_{i}.exe", 
                                "BadFile.A",
                                i % 2 == 0 ? VirusDetectedAction.Blocked : VirusDetectedAction.Quarantine,
                            true));
                        }

                        _appStateProvider.AppState.InboxManager.OnRealtimeDetectedFile(eventsToProcess.ToArray());
                    }));
                }

                // If any batch throws, awaiting WhenAll rethrows and the catch below records the
                // message; the other batches are not cancelled.
                await Task.WhenAll(taskList);
            }
            catch (Exception ex)
            {
                result.ErrorMessage = ex.Message;
            }

            return await Task.FromResult(result);
        }

        /// <summary>
        /// Builds backdated debug entries spanning minute, hour and day ages and sends them in one
        /// SendRawMessage call. Range(0, 59) yields minutes 0 to 58, Range(1, 24) hours 1 to 24 and
        /// Range(1, 370) days 1 to 370, so 59 + 24 + 370 = 453 entries.
        /// </summary>
        public override Task<TesterAppStandardResponse> GenerateAllInboxTimeThresholds(TesterAppStandardRequest request, ServerCallContext context)
        {
            Log.Info(_logCat, "Generating 1 of each inbox message.");

            TesterAppStandardResponse result = new TesterAppStandardResponse();

            try
            {
                // Captured once so every offset is measured from the same instant; day 3, for
                // example, is exactly 72 hours before dtUtc.
                var dtUtc = DateTime.UtcNow;

                var fakedRealtime = new List<global::SecurityService.Configuration.SqlLite.InboxEntry>();

                // The unit label and count end up in each entry's file path, so hour 5 becomes
                // C:\fake\inbox_test_hours_5.
                Enumerable.Range(0, 59).ForEach(minute => fakedRealtime.Add(CreateInboxObject(minute, "minutes", dtUtc.AddMinutes(0 - minute).ToUnixTimestamp())));
                Enumerable.Range(1, 24).ForEach(hour => fakedRealtime.Add(CreateInboxObject(hour, "hours", dtUtc.AddHours(0 - hour).ToUnixTimestamp())));
                Enumerable.Range(1, 370).ForEach(day => fakedRealtime.Add(CreateInboxObject(day, "days", dtUtc.AddDays(0 - day).ToUnixTimestamp())));

                _appStateProvider.AppState.InboxManager.SendRawMessage(true, fakedRealtime.ToArray());
            }
            catch (Exception ex)
            {
                result.ErrorMessage = ex.Message;
            }

            return Task.FromResult(result);
        }

        /// <summary>
        /// Fires one of each inbox message kind in a fixed order, blocking the calling thread for
        /// about 69 seconds in all. That is 5 s after the breaches, 1 s after the app update, 1 s
        /// after clean-up, 20 s in the on-demand loop, 1 s each after realtime and uninstall, and
        /// 40 s in the round-up loop.
        /// </summary>
        public override Task<TesterAppStandardResponse> GenerateAllMessageTypes(TesterAppStandardRequest request, ServerCallContext context)
        {
            Log.Info(_logCat, "Generating 1 of each inbox message.");

            TesterAppStandardResponse result = new TesterAppStandardResponse();

            try
            {
                // Template breach; it is cloned per type below rather than reused, because
                // protobuf messages are mutable references and adding one instance three times
                // would leave all three holding the last BreachType and Domain.
                var baseBreach = new Ipc.Protos.DataBreach.DataBreachInfo
                {
                    Id = 1,
                    Title = "Debug Breach",
                    BreachDateTimestamp = DateTime.UtcNow.AddDays(-1).ToUnixTimestamp(),
                    AddedDateTimestamp = DateTime.UtcNow.ToUnixTimestamp(),
                    LogoPath = "debug_breach_logo.png",
                    Domain = "debugbreach.example"
                };

                // DataClasses is a repeated protobuf field with no setter, so the values are
                // added; Clone carries this list into each copy.
                baseBreach.DataClasses.AddRange(new[] { "Email addresses", "Passwords" });

                List<Ipc.Protos.DataBreach.DataBreachInfo> dbs = new List<Ipc.Protos.DataBreach.DataBreachInfo>();
                foreach (var breachType in new[] { "Username", "RealName", "Password" })
                {
                    var newDb = baseBreach.Clone();
                    newDb.BreachType = breachType;
                    // Gives each breach its own lowercase domain, such as
                    // password_debugbreach.example.
                    newDb.Domain = $"{breachType}_{baseBreach.Domain}".ToLowerInvariant();

                    dbs.Add(newDb);
                }

                _appStateProvider.AppState.InboxManager.OnNewDataBreachAlerts(dbs);

                Sleeper.Sleep(5000);

                _appStateProvider.AppState.InboxManager.OnAppUpdated("1.0.0");
                Sleeper.Sleep(1000);

                // The distinct counts 1 to 7 make it easy to see which field lands where in the
                // resulting clean-up message.
                var cleanUpRqst = new CleanUpDoneRequest
                {
                    ScanStartedUtc = DateTime.UtcNow.AddMinutes(-1).ToUnixTimestamp(),
                    ScanFinishedUtc = DateTime.UtcNow.ToUnixTimestamp(),
                    BrowserResults = new BrowserScanProgressSummary
                    {
                        TotalCachedItems = 1,
                        TotalCookies = 2,
                        TotalDownloads = 3,
                        TotalHistoryItems = 4,
                        TotalLogins = 5
                    },
                    JunkResults = new JunkCleanerScanSummary(),
                    StartupProgramResults = new StartupProgramSummary
                    {
                        NumberOfStartupEnabled = 6
                    },
                    IsScheduled = false,
                    TrackingCookieResults = new TrackingCookieProgressSummary 
                    { 
                        Total = 7
                    }
                };

                // Adds one junk summary per JunkCleanerType, with the count equal to the enum's
                // numeric value and the bytes that value times 1024. A type with value 3 reports 3
                // items and 3072 bytes, while value 0 reports nothing.
                foreach (var type in Enum.GetValues(typeof(JunkCleanerType)).Cast<JunkCleanerType>())
                {
                    cleanUpRqst.JunkResults.IndividualScannersSummary.Add(new JunkCleanerScannerSummary
                    {
                        ScannerType = type,
                        FoundBytes = (int)type*1024,
                        FoundCount = (int)type
                    });
                }

                _appStateProvider.AppState.InboxManager.OnCleanUpScanComplete(cleanUpRqst);

                // The same request object is changed and sent again, so both the unscheduled and
                // the scheduled clean-up messages are produced.
                cleanUpRqst.IsScheduled = true;

                _appStateProvider.AppState.InboxManager.OnCleanUpScanComplete(cleanUpRqst);

                Sleeper.Sleep(1000);

                // One summary object is reused and mutated for all 20 on-demand reports below.
                var demandSummary = new OnDemandScanProgressSummary
                {
                    DetectedCount = 10,
                    FileScannedCount = 100,
                    StartedUtc = DateTime.UtcNow.AddMinutes(-1).ToUnixTimestamp(),
                    CompletedUtc = DateTime.UtcNow.ToUnixTimestamp(),
                    ScanType = OnDemandScanType.Quick
                };

                // Five scan types times four passes give 20 OnDemandScanStoppedOrComplete calls,
                // each after a one-second pause.
                foreach(var type in new List<OnDemandScanRequest>
                {
                    new OnDemandScanRequest
                    {
                        ScanType = OnDemandScanType.Quick
                    },
                    new OnDemandScanRequest
                    {
                        ScanType = OnDemandScanType.System
                    },
                    new OnDemandScanRequest
                    {
                        ScanType = OnDemandScanType.CustomUi
                    },
                    new OnDemandScanRequest
                    {
                        ScanType = OnDemandScanType.CustomFile
                    },
                    new OnDemandScanRequest
                    {
                       ScanType = OnDemandScanType.AllRemovable
                    }
                })
                {
                    /// here we mix up the cases where things can be.
                    for (var i = 0; i < 4; i++)
                    {
                        // The chained assignment sets the flag on both the request and the
                        // summary. Pass 0 is unscheduled and Aborted, 1 unscheduled and Stopped, 2
                        // scheduled and Aborted, 3 scheduled and Stopped.
                        demandSummary.IsScheduledScan = type.IsScheduledScan = i > 1;
                        demandSummary.ScanType = type.ScanType;
                        demandSummary.ScanStatus = i % 2 == 0 ? OnDemandScanStatus.Aborted : OnDemandScanStatus.Stopped;
                        // InitialScanRequest points at the list's request object itself, so the
                        // ExtraOptions set below are stored on that request.
                        demandSummary.InitialScanRequest = type;

                        if (OnDemandScanTypeEx.IsCustomScan(demandSummary.ScanType))
                        {
                            // A fresh CustomScanDetails on each pass keeps files and folders from
                            // piling up across the four passes of the same request.
                            demandSummary.InitialScanRequest.ExtraOptions = new CustomScanDetails();

                            // The first two passes use a single file and the last two a single
                            // folder, so both custom-scan shapes appear with both statuses.
                            if (i < 2)
                            {
                                demandSummary.InitialScanRequest.ExtraOptions.Files.Add(@"C:\fake\path\customscan.txt");
                            }
                            else
                            {
                                demandSummary.InitialScanRequest.ExtraOptions.Folders.Add(@"C:\fake\folder\");
                            }
                        }
                        
                        Sleeper.Sleep(1000);
                        _appStateProvider.AppState.InboxManager.OnDemandScanStoppedOrComplete(demandSummary);
                    }
                }

                // Two detections of the same path and name that differ only in action, passed with
                // the Quarantine one first.
                var realtimeFile = new MalwareEventData(@"c:\fake\path.exe", @"Fake.MalwareDetection.B", VirusDetectedAction.Blocked, true);
                var realtimeFile2 = new MalwareEventData(@"c:\fake\path.exe", @"Fake.MalwareDetection.B", VirusDetectedAction.Quarantine, true);

                _appStateProvider.AppState.InboxManager.OnRealtimeDetectedFile(new[] { realtimeFile2, realtimeFile });


                Sleeper.Sleep(1000);

                // Sends a fake uninstall record so the uninstalled-app message appears.
                _appStateProvider.AppState.InboxManager.OnUninstalledApp(new UninstallInfo
                {
                    DisplayName = @"TestFake Testing",
                    InstallDate = @"20190109",
                    InstallSize  = "104567"
                });

                Sleeper.Sleep(1000);
                
                /// now for the inbox entries
                var usedViews = new[] 
                {
                    InboxMessageType.RoundUpScheduledAvscanEnable,
                    InboxMessageType.RoundUpScheduledAvscanDisabled,
                    InboxMessageType.RoundUpScheduledCleanupEnable,
                    InboxMessageType.RoundUpScheduledCleanupDisabled,
                    InboxMessageType.RoundUpRealtimeDisabled
                };

                // The first seven data sets keep every count at 0 and vary the three enabled
                // percentages between 0 and 1; the last sets every percentage to 1 and the counts
                // to 1 through 4.
                var usedVals = new[]
                {
                    new MonthlyRoundUpData
                    {
                        MalwareBlocks = 0,
                        WebShieldBlocks = 0,
                        ScheduledAvScanCount = 0,
                        ScheduledCleanUpScanCount = 0,
                        EstimatedRealTimeEnabledPercentage = 0,
                        EstimatedWebShieldEnabledPercentage = 0,
                        EstimatedScheduledScanEnabledPercentage = 0
                    },
                    new MonthlyRoundUpData
                    {
                        MalwareBlocks = 0,
                        WebShieldBlocks = 0,
                        ScheduledAvScanCount = 0,
                        ScheduledCleanUpScanCount = 0,
                        EstimatedRealTimeEnabledPercentage = 1,
                        EstimatedWebShieldEnabledPercentage = 0,
                        EstimatedScheduledScanEnabledPercentage = 0
                    },
                    new MonthlyRoundUpData
                    {
                        MalwareBlocks = 0,
                        WebShieldBlocks = 0,
                        ScheduledAvScanCount = 0,
                        ScheduledCleanUpScanCount = 0,
                        EstimatedRealTimeEnabledPercentage = 0,
                        EstimatedWebShieldEnabledPercentage = 1,
                        EstimatedScheduledScanEnabledPercentage = 0
                    },
                    new MonthlyRoundUpData
                    {
                        MalwareBlocks = 0,
                        WebShieldBlocks = 0,
                        ScheduledAvScanCount = 0,
                        ScheduledCleanUpScanCount = 0,
                        EstimatedRealTimeEnabledPercentage = 0,
                        EstimatedWebShieldEnabledPercentage = 0,
                        EstimatedScheduledScanEnabledPercentage = 1
                    },
                    new MonthlyRoundUpData
                    {
                        MalwareBlocks = 0,
                        WebShieldBlocks = 0,
                        ScheduledAvScanCount = 0,
                        ScheduledCleanUpScanCount = 0,
                        EstimatedRealTimeEnabledPercentage = 0,
                        EstimatedWebShieldEnabledPercentage = 1,
                        EstimatedScheduledScanEnabledPercentage = 1
                    },
                    new MonthlyRoundUpData
                    {
                        MalwareBlocks = 0,
                        WebShieldBlocks = 0,
                        ScheduledAvScanCount = 0,
                        ScheduledCleanUpScanCount = 0,
                        EstimatedRealTimeEnabledPercentage = 1,
                        EstimatedWebShieldEnabledPercentage = 0,
                        EstimatedScheduledScanEnabledPercentage = 1
                    },
                    new MonthlyRoundUpData
                    {
                        MalwareBlocks = 0,
                        WebShieldBlocks = 0,
                        ScheduledAvScanCount = 0,
                        ScheduledCleanUpScanCount = 0,
                        EstimatedRealTimeEnabledPercentage = 1,
                        EstimatedWebShieldEnabledPercentage = 1,
                        EstimatedScheduledScanEnabledPercentage = 1
                    },
                    new MonthlyRoundUpData
                    {
                        MalwareBlocks = 1,
                        WebShieldBlocks = 2,
                        ScheduledAvScanCount = 3,
                        ScheduledCleanUpScanCount = 4,
                        EstimatedRealTimeEnabledPercentage = 1,
                        EstimatedWebShieldEnabledPercentage = 1,
                        EstimatedScheduledScanEnabledPercentage = 1
                    }
                };

                // Every view is sent with every data set, 5 × 8 = 40 OnMonthlyRoundUp calls, each
                // followed by a one-second pause.
                foreach (var view in usedViews)
                {
                    foreach (var val in usedVals)
                    {
                        _appStateProvider.AppState.InboxManager.OnMonthlyRoundUp(view, false, val);
                        Sleeper.Sleep(1000);
                    }
                }
            }
            catch (Exception ex)
            {
                result.ErrorMessage = ex.Message;
            }

            return Task.FromResult(result);
        }

        /// <summary>
        /// Unlike the other hooks there is no try/catch, so an exception from SetNotificationTimer
        /// fails the gRPC call instead of coming back in ErrorMessage.
        /// </summary>
        public override Task<TesterAppStandardResponse> RefreshNotificationTimer(TesterAppStandardRequest request, ServerCallContext context)
        {
            _appStateProvider.AppState.NotificationManager.SetNotificationTimer();

            return Task.FromResult(new TesterAppStandardResponse());
        }

        /// <summary>
        /// Builds one RoundUpDebug entry stamped with the given Unix timestamp and carrying fake
        /// realtime-detection view data; i and timestampPathHelp only shape FileLocation, so the
        /// entries can be told apart.
        /// </summary>
        internal static Configuration.SqlLite.InboxEntry CreateInboxObject(int i, string timestampPathHelp, long timestamp)
        {
            var id = new global::SecurityService.Configuration.SqlLite.InboxEntry
            {
                ViewId = InboxMessageType.RoundUpDebug,
                TimestampUtc = timestamp
            };

            id.SetViewData(new RealTimeDetectionData
            {
                Action = VirusDetectedAction.Blocked,
                DetectionName = "Fake.MalwareDetection.A",
                FileLocation = $"C:\\fake\\inbox_test_{timestampPathHelp}_{i}"
            });

            return id;
        }
    }
}
