using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using MibeRex;
using MibeRex.Common;
using MibeRex.Common.Exceptions;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;
using EngineHost = global::AvEngine.EngineHost;

namespace FrontEnd.Tests.AvEngine
{
    /// <summary>
    /// Drives AVClient, OnDemandScanner and Quarantine (004) against the stand-in engine
    /// (stubs/AvEngine) on a Unix socket in a temp folder. The licence check stays in force: Start
    /// fails with the stand-in licence library, so the jobs start behind it
    /// (<see cref="AvClientBehindLicenceCheck"/>).
    /// </summary>
    public sealed class AvClientEngineTests : IAsyncLifetime
    {
        /// <summary>
        /// Upper bound for each wait on an event or a subscriber.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        private static readonly string Eicar = AvClientBehindLicenceCheck.Eicar;

        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own folder, socket and
        /// engine.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "avengine-test-" + Guid.NewGuid().ToString("N"));
        private EngineHost _engine;
        private AVClient _client;

        public async Task InitializeAsync()
        {
            // The jobs begin behind the licence check (see LicenceCheck_RefusesStart_AndTheClientNeverConnects).
            (_engine, _client) = await AvClientBehindLicenceCheck.StartEngine(_root);
            // Scan and quarantine events arrive only over the stream. No job starts until the
            // client is subscribed.
            Assert.True(await _engine.Engine.Events.WaitForSubscriberAsync(Timeout), "the client never subscribed to the event stream");
        }

        public Task DisposeAsync() => AvClientBehindLicenceCheck.StopEngine(_root, _engine, _client);

        [Fact]
        public void LicenceCheck_RefusesStart_AndTheClientNeverConnects()
        {
            // A separate client, not _client. It is pointed at the running engine's socket, yet
            // Start fails on the licence before any connection.
            using var client = new AVClient(NullLogger<AVClient>.Instance);
            var states = new ConcurrentQueue<AVClientConnectionState>();
            client.ConnectionStateChanged += (_, state) => states.Enqueue(state);

            var ex = Assert.Throws<AvLicenseException>(() => client.Start(new AVClientStartOptions(licence: "test-company-licence")
            {
                LicenseLogFileLocation = Path.Combine(_root, "license.audit.log"),
                GrpcConnectionConfiguration = new GrpcConnectionConfiguration
                {
                    ConnectionType = GrpcConnectionType.Uds,
                    UdsSocketPath = Path.Combine(_root, "engine.sock"),
                    ClientStack = GrpcClientStack.GrpcNetClient,
                },
            }));

            // The exact message; no state change at all shows the refusal came before connecting.
            Assert.Equal("Initialization of License failed: The provided license is invalid.", ex.Message);
            Assert.False(client.IsConnected);
            Assert.Empty(states);
        }

        /// <summary>
        /// With both flags set, a found file ends up in quarantine, not just deleted. The empty
        /// list leaves no archive type excluded.
        /// </summary>
        private static ScanSettings QuarantineSettings() => new ScanSettings
        {
            DeleteInfectedFile = true,
            QuarantineInfectedFileBeforeDeletion = true,
            ExcludedArchiveTypes = new List<ArchiveTypes>(),
        };

        [Fact]
        public async Task Scan_ReportsOnlyTheEicarFile_QuarantineMovesItOut_RestoreBringsItBack()
        {
            var folder = Path.Combine(_root, "scan-me");
            Directory.CreateDirectory(folder);
            var clean = Path.Combine(folder, "clean.txt");
            var infected = Path.Combine(folder, "eicar.com");
            File.WriteAllText(clean, "nothing to see here");
            // ASCII so the file's bytes are exactly the test string.
            File.WriteAllText(infected, Eicar, Encoding.ASCII);

            using var scanner = new OnDemandScanner(_client, NullLogger<OnDemandScanner>.Instance);
            using var quarantine = new Quarantine(_client, NullLogger<Quarantine>.Instance);
            var found = new ConcurrentQueue<MalwareItem>();
            // Continuations run asynchronously, so the awaiting test code does not run on the
            // thread raising the event.
            var added = new TaskCompletionSource<QuarantineItem>(TaskCreationOptions.RunContinuationsAsynchronously);
            var finished = new TaskCompletionSource<ScanSummary>(TaskCreationOptions.RunContinuationsAsynchronously);
            scanner.MalwareFound += (_, item) => found.Enqueue(item);
            // TrySetResult, so a second raise of the event does not throw.
            scanner.ScanSessionFinished += (_, summary) => finished.TrySetResult(summary);
            quarantine.OnItemAdded += (_, item) => added.TrySetResult(item);

            scanner.StartCustomized(new List<ScanTemplates>(), new List<string> { folder }, QuarantineSettings());
            var result = await finished.Task.WaitAsync(Timeout);

            Assert.Equal(ScanStatus.Finished, result.EndScanStatus);
            // Two files scanned: clean.txt and eicar.com.
            Assert.Equal(2UL, result.ScannedFilesCount);
            Assert.Equal(infected, Assert.Single(found).FilePath);
            // The quarantine event is awaited on its own, as it may come after the scan summary.
            Assert.Equal(infected, (await added.Task.WaitAsync(Timeout)).OriginalPath);

            // Quarantined: gone from its folder and listed by the engine; the clean file stays.
            Assert.False(File.Exists(infected));
            Assert.True(File.Exists(clean));
            var item = Assert.Single(quarantine.GetItems());
            Assert.Equal(infected, item.OriginalPath);

            // Index comes from the engine's listing, not from the path.
            quarantine.RestoreFromQuarantine(item.Index, addToExclusionList: false);

            Assert.Equal(Eicar, File.ReadAllText(infected, Encoding.ASCII));
            Assert.Empty(quarantine.GetItems());
        }

        [Fact]
        public async Task Restore_WithAddToExclusionList_LeavesTheFileOutOfTheNextScan()
        {
            var folder = Path.Combine(_root, "allowed");
            Directory.CreateDirectory(folder);
            var infected = Path.Combine(folder, "eicar.com");
            File.WriteAllText(infected, Eicar, Encoding.ASCII);

            using var scanner = new OnDemandScanner(_client, NullLogger<OnDemandScanner>.Instance);
            using var quarantine = new Quarantine(_client, NullLogger<Quarantine>.Instance);
            using var exclusions = new ScanExclusions(_client, NullLogger<ScanExclusions>.Instance);

            // The first scan quarantines the file, so the listing holds exactly one item.
            Assert.Single(await ScanAsync(scanner, folder));
            quarantine.RestoreFromQuarantine(Assert.Single(quarantine.GetItems()).Index, addToExclusionList: true);

            Assert.Contains(infected, exclusions.GetExcludedPaths());
            // The file is back in place, yet the exclusion keeps it out of the second scan.
            Assert.Empty(await ScanAsync(scanner, folder));
            Assert.True(File.Exists(infected));
        }

        /// <summary>
        /// Handlers are removed in finally, so a later call on the same scanner does not feed this
        /// call's queue or its finished task.
        /// </summary>
        private static async Task<List<MalwareItem>> ScanAsync(OnDemandScanner scanner, string folder)
        {
            var found = new ConcurrentQueue<MalwareItem>();
            var finished = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler<MalwareItem> onFound = (_, item) => found.Enqueue(item);
            EventHandler<ScanSummary> onFinished = (_, _) => finished.TrySetResult();
            scanner.MalwareFound += onFound;
            scanner.ScanSessionFinished += onFinished;
            try
            {
                scanner.StartCustomized(new List<ScanTemplates>(), new List<string> { folder }, QuarantineSettings());
                await finished.Task.WaitAsync(Timeout);
                return found.ToList();
            }
            finally
            {
                scanner.MalwareFound -= onFound;
                scanner.ScanSessionFinished -= onFinished;
            }
        }

        [Fact]
        public void Scan_OfAPathThatDoesNotExist_IsReportedAsAnInvalidArgument()
        {
            using var scanner = new OnDemandScanner(_client, NullLogger<OnDemandScanner>.Instance);
            var missing = Path.Combine(_root, "no-such-folder");

            // A missing path is rejected when the scan is started, not reported through
            // ScanSessionFinished.
            var ex = Assert.Throws<AvCommunicationException>(() =>
                scanner.StartCustomized(new List<ScanTemplates>(), new List<string> { missing }, QuarantineSettings()));

            Assert.StartsWith("Invalid argument in the request:", ex.Message);
            // The message names the rejected path.
            Assert.Contains(missing, ex.Message);
        }
    }
}
