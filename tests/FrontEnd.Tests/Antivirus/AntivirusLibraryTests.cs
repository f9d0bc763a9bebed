using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AntivirusLibrary.OnDemand;
using Ipc.Protos.Antivirus;
using Ipc.Protos.SSApp;
using MibeRex;
using MibeRex.Common;
using FrontEnd.Tests.AvEngine;
using Xunit;
using AvLibrary = global::AntivirusLibrary.Antivirus;
using EngineHost = global::AvEngine.EngineHost;

namespace FrontEnd.Tests.Antivirus
{
    /// <summary>
    /// Drives 001's Antivirus (OnDemandScanManager, Quarantine, RealtimeManager) against the
    /// stand-in engine (stubs/AvEngine) started on a Unix socket in a temp folder.
    /// </summary>
    public sealed partial class AntivirusLibraryTests : IAsyncLifetime
    {
        /// <summary>
        /// Every wait is bounded by this, so a hung engine fails the test instead of blocking the
        /// run.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        private static readonly string Eicar = AvClientBehindLicenceCheck.Eicar;

        /// <summary>
        /// A root per test instance; InitializeAsync and DisposeAsync run once for each test.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "antivirus-test-" + Guid.NewGuid().ToString("N"));
        private EngineHost _engine;
        private AVClient _client;
        private AvLibrary _antivirus;

        public async Task InitializeAsync()
        {
            // The licence check stays in force (the stand-in licence library refuses every licence),
            // so the client is put behind it as the engine's own tests do.
            (_engine, _client) = await AvClientBehindLicenceCheck.StartEngine(_root, Directory.CreateDirectory(Path.Combine(_root, "watched")).FullName);

            // Waiting here means the events the tests await are not raised before the client
            // listens.
            Assert.True(await _engine.Engine.Events.WaitForSubscriberAsync(Timeout), "the client never subscribed to the event stream");

            _antivirus = AvClientBehindLicenceCheck.Antivirus(_client, Preferences());
        }

        public async Task DisposeAsync()
        {
            // _antivirus is still null if InitializeAsync failed before setting it. The library is
            // shut down before its engine is stopped.
            _antivirus?.Shutdown();
            await AvClientBehindLicenceCheck.StopEngine(_root, _engine, _client);
        }

        /// <summary>
        /// Each call builds a new object, so a test that changes its copy affects no other test.
        /// </summary>
        private static UserPreferences Preferences() => new UserPreferences
        {
            Advanced = new AdvancedPreferences
            {
                EnableRealTimeAtSystemStart = true,
                VirusDetectedAction = VirusDetectedAction.Quarantine,
                VirusDefinitionsUpdatePeriod = DefinitionsUpdatePeriod.TwentyFourHours,
            },
            AllowList = new AllowListPreferences(),
        };

        /// <summary>
        /// A fresh ScannerId per request. The manager's events are shared by all scans, and
        /// StartScan's handlers filter on this id.
        /// </summary>
        private static OnDemandScanRequest CustomScan(string folder)
        {
            var request = new OnDemandScanRequest
            {
                ScannerId = Guid.NewGuid().ToString(),
                ScanType = OnDemandScanType.CustomUi,
                ExtraOptions = CustomScanDetails.NewDefault(),
            };
            // Quarantine as the action makes a detection move the file, which the quarantine tests
            // depend on.
            request.ExtraOptions.DetectionAction = VirusDetectedAction.Quarantine;
            request.ExtraOptions.Folders.Add(folder);
            return request;
        }

        /// <summary>
        /// Callbacks arrive on other threads, hence the concurrent queues. Continuations run
        /// asynchronously so that completing a task does not run test code inside a callback.
        /// </summary>
        private sealed class ScanWatch
        {
            public readonly ConcurrentQueue<OnDemandScanStartingState> States = new();
            public readonly ConcurrentQueue<(string File, double Percent)> Progress = new();
            public readonly ConcurrentQueue<MibeRex.Common.MalwareItem> Detections = new();
            public readonly TaskCompletionSource<OnDemandScanProgressSummary> Complete = new(TaskCreationOptions.RunContinuationsAsynchronously);
            public readonly TaskCompletionSource Failed = new(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        /// <summary>
        /// Handlers are attached before StartScan so a fast completion is not missed. They are
        /// never removed, so every scan's handlers stay on the manager and are kept apart only by
        /// the id check.
        /// </summary>
        private ScanWatch StartScan(OnDemandScanRequest request)
        {
            var watch = new ScanWatch();
            var manager = _antivirus.OnDemandScanManager;
            manager.ScannerComplete += (id, _, results) =>
            {
                if (id == request.ScannerId) watch.Complete.TrySetResult(results);
                return Task.CompletedTask;
            };
            manager.ScannerDetectionFound += (id, item, _) =>
            {
                if (id == request.ScannerId) watch.Detections.Enqueue(item);
                return Task.CompletedTask;
            };

            manager.StartScan(request, (id, state) =>
            {
                // The first starting state comes before the engine is asked, so progress is
                // subscribed in time, as the service does through GetActiveScanner.
                if (watch.States.IsEmpty)
                    manager.GetActiveScanner(id).Progress += (_, file, percent) =>
                    {
                        watch.Progress.Enqueue((file, percent));
                        return Task.CompletedTask;
                    };
                // Progress is subscribed before the first state is queued, which makes the IsEmpty
                // check true exactly once per scan.
                watch.States.Enqueue(state);
                if (state == OnDemandScanStartingState.ScanFailedToRun)
                    watch.Failed.TrySetResult();
                return Task.CompletedTask;
            });
            return watch;
        }

        /// <summary>
        /// The items come in groups; they are flattened and materialised, so each call is a fresh
        /// snapshot for the polling loops.
        /// </summary>
        private IEnumerable<QuarantinedItem> QuarantinedItems() =>
            _antivirus.Quarantine.GetQuarantinedItems(0, null).SelectMany(p => p).ToList();

        [Fact]
        public async Task CustomScan_ReportsTheEicarFileWithProgress_QuarantineListsItAndRestoresIt()
        {
            var folder = Path.Combine(_root, "scan-me");
            Directory.CreateDirectory(folder);
            var clean = Path.Combine(folder, "a-clean.txt");
            var infected = Path.Combine(folder, "eicar.com");
            File.WriteAllText(clean, "nothing to see here");
            File.WriteAllText(infected, Eicar, Encoding.ASCII);
            _antivirus.Quarantine.Initialise(() => VirusDetectedAction.Quarantine);

            var scan = StartScan(CustomScan(folder));
            var results = await scan.Complete.Task.WaitAsync(Timeout);

            Assert.Equal(OnDemandScanStatus.Finished, results.ScanStatus);
            // Two files were scanned: the clean text file and eicar.com.
            Assert.Equal(2UL, results.FileScannedCount);
            Assert.Equal(1UL, results.DetectedCount);
            Assert.Equal(infected, Assert.Single(results.Detections).FilePath);
            Assert.Equal(infected, Assert.Single(scan.Detections).FilePath);
            // Percent is a fraction between 0 and 1, not 0 to 100.
            Assert.Contains(scan.Progress, p => p.File == clean && p.Percent >= 0 && p.Percent <= 1);
            Assert.Contains(OnDemandScanStartingState.ScanRunning, scan.States);
            // A finished scan stays retrievable by its id.
            Assert.NotNull(_antivirus.OnDemandScanManager.GetFinishedScanner(results.InitialScanRequest.ScannerId));

            // The engine quarantined the file; 001's Quarantine lists it and restores it in place.
            Assert.False(File.Exists(infected));
            var item = Assert.Single(QuarantinedItems(), p => p.OriginalLocation == infected);
            Assert.Equal(QuarantineImplementation.QualeRa, item.Implementation);

            string addedToAllowList = null;
            // The last callback receives the restored path; the test checks it is the original
            // location.
            _antivirus.Quarantine.Restore(item, Path.Combine(_root, "desktop"), null, path => addedToAllowList = path);

            // The restored file is byte for byte the EICAR text, in its original place.
            Assert.Equal(Eicar, File.ReadAllText(infected, Encoding.ASCII));
            Assert.Equal(infected, addedToAllowList);
            Assert.DoesNotContain(QuarantinedItems(), p => p.OriginalLocation == infected);
        }

        [Fact]
        public async Task Quarantine_DeletesAScannedDetectionForGood()
        {
            var folder = Path.Combine(_root, "delete-me");
            Directory.CreateDirectory(folder);
            var infected = Path.Combine(folder, "eicar.com");
            File.WriteAllText(infected, Eicar, Encoding.ASCII);
            _antivirus.Quarantine.Initialise(() => VirusDetectedAction.Quarantine);
            await StartScan(CustomScan(folder)).Complete.Task.WaitAsync(Timeout);
            var item = Assert.Single(QuarantinedItems(), p => p.OriginalLocation == infected);

            _antivirus.Quarantine.Delete(item);

            Assert.DoesNotContain(QuarantinedItems(), p => p.OriginalLocation == infected);
            // After Delete, the item is gone from the list and the file does not come back.
            Assert.False(File.Exists(infected));
        }

        [Fact]
        public async Task CustomScan_OfAMissingPath_ReportsAFailedStartAndCompletesWithAnError()
        {
            var request = CustomScan(Path.Combine(_root, "no-such-folder"));

            var scan = StartScan(request);
            // Failed is signalled first, but Complete must still arrive; a failed start still
            // reports a completion with Error.
            await scan.Failed.Task.WaitAsync(Timeout);
            var results = await scan.Complete.Task.WaitAsync(Timeout);

            Assert.DoesNotContain(OnDemandScanStartingState.ScanRunning, scan.States);
            Assert.Equal(OnDemandScanStatus.Error, results.ScanStatus);
            Assert.Empty(scan.Detections);
            // Released: what waits for no active scan (licence apply, update checks) goes on.
            Assert.False(_antivirus.OnDemandScanManager.IsAnyScanRunningOrPaused());
        }

        [Fact]
        public async Task CustomScan_StoppedWhileWaitingForADefinitionsUpdate_CompletesStoppedWithoutScanning()
        {
            var folder = Directory.CreateDirectory(Path.Combine(_root, "stop-before-start")).FullName;
            var infected = Path.Combine(folder, "eicar.com");
            File.WriteAllText(infected, Eicar, Encoding.ASCII);
            _antivirus.Quarantine.Initialise(() => VirusDetectedAction.Quarantine);
            // An update in progress holds this handle, as CheckForNewDefinitions does.
            var updating = (ManualResetEvent)typeof(AvLibrary).GetField("_definitionsWaitHandle", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(_antivirus);
            // Reset holds the scan at the definitions wait, as an update in progress would.
            updating.Reset();
            var request = CustomScan(folder);

            var scan = StartScan(request);
            // Stopping before the scanner is registered would find no scanner, so the test waits
            // until it exists.
            Assert.True(SpinWait.SpinUntil(() => _antivirus.OnDemandScanManager.GetActiveScanner(request.ScannerId) != null, Timeout));
            _antivirus.OnDemandScanManager.UpdateScanState(request.ScannerId, ScanSupportedAction.Stop);
            // Releasing the wait after the stop lets the scan see the stop before it reads any
            // file.
            updating.Set();
            var results = await scan.Complete.Task.WaitAsync(Timeout);

            Assert.Equal(OnDemandScanStatus.Stopped, results.ScanStatus);
            // The EICAR file still being there shows nothing was scanned or quarantined.
            Assert.True(File.Exists(infected));
        }

        [Fact]
        public void RealtimeManager_TurnsTheEnginesRealTimeProtectionOffAndOn()
        {
            _antivirus.Realtime.Initialise(Preferences());
            // Initialise with EnableRealTimeAtSystemStart set to true turns the engine's
            // protection on.
            Assert.True(_engine.Engine.RealTimeProtectionEnabled);

            Assert.True(_antivirus.Realtime.SetScanMode(false, false));
            Assert.False(_engine.Engine.RealTimeProtectionEnabled);
            Assert.False(_antivirus.Realtime.IsRealtimeEnabled);

            Assert.True(_antivirus.Realtime.SetScanMode(true, false));
            Assert.True(_engine.Engine.RealTimeProtectionEnabled);
            Assert.True(_antivirus.Realtime.IsRealtimeEnabled);
        }

        [Fact]
        public void RealtimeManager_AnAccountRefresh_KeepsCloudScanningOffAsTheUserSetIt()
        {
            var preferences = Preferences();
            // This setting is what the account refresh below must keep as the user set it.
            preferences.Advanced.EnableCloudScanningRealtime = false;
            _antivirus.Realtime.Initialise(preferences);
            Assert.False(_engine.Engine.ProtectionBackendScanEnabled);

            _antivirus.Realtime.UpdateEnabledStateForAccount("account refresh", false);

            Assert.False(_engine.Engine.ProtectionBackendScanEnabled);
            // The URL backend scan stays off too, under the same realtime setting.
            Assert.False(_engine.Engine.UrlBackendScanEnabled);
        }

        [Fact]
        public void WebShield_AnAccountRefresh_KeepsCloudScanningOffAsTheUserSetIt()
        {
            var preferences = Preferences();
            preferences.Advanced.EnableCloudScanningWebShield = false;
            _antivirus.WebShield.Initialise(preferences);
            Assert.False(_engine.Engine.BackendUrlAnalysisEnabled);

            _antivirus.WebShield.UpdateEnabledStateForAccount("account refresh", false);

            Assert.False(_engine.Engine.BackendUrlAnalysisEnabled);
        }

        [Fact]
        public void RealtimeManager_AStateAskedForBeforeSetup_IsAppliedWhenItInitialises()
        {
            var states = new ConcurrentQueue<bool>();
            _antivirus.Realtime.RealtimeProtectionStatusChanged += states.Enqueue;

            // Before Initialise there is no engine object: the request is only kept.
            Assert.True(_antivirus.Realtime.SetScanMode(false, false));
            // The engine is untouched until Initialise applies the kept request.
            Assert.True(_engine.Engine.RealTimeProtectionEnabled);

            _antivirus.Realtime.Initialise(Preferences());

            Assert.False(_engine.Engine.RealTimeProtectionEnabled);
            // Applying the kept request also raises the status event with false.
            Assert.Contains(false, states);
        }
    }
}
