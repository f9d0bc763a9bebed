using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FrontEnd.Tests.AvEngine;
using Grpc.Core;
using Ipc.Protos.Antivirus;
using Ipc.Protos.SSApp;
using MibeRex;
using Xunit;
using AvLibrary = global::AntivirusLibrary.Antivirus;
using EngineHost = global::AvEngine.EngineHost;

namespace FrontEnd.Tests.Service
{
    /// <summary>
    /// The AV jobs through the Antivirus and SSApp services, over 001's library and 004's client
    /// connected to the engine stand-in behind the licence check (as 001's tests connect them).
    /// </summary>
    [Collection(FrontEnd.Tests.Utilizr.UtilizrGlobals.Name)]
    public sealed partial class AntivirusJobTests : IAsyncLifetime
    {
        /// <summary>
        /// Bounds both the wait for the client's subscription and the polling for the scan's end.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        private static readonly string Eicar = AvClientBehindLicenceCheck.Eicar;

        /// <summary>
        /// Engine files and scan folders share this root, so one delete clears them all.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "ss-av-" + Guid.NewGuid().ToString("N"));
        private EngineHost _engine;
        private AVClient _client;
        private AvLibrary _antivirus;
        private ServiceHost _host;

        public async Task InitializeAsync()
        {
            (_engine, _client) = await AvClientBehindLicenceCheck.StartEngine(_root);
            // Scans start only once the client is on the engine's event stream.
            Assert.True(await _engine.Engine.Events.WaitForSubscriberAsync(Timeout), "the client never subscribed to the event stream");

            var preferences = new UserPreferences
            {
                Advanced = new AdvancedPreferences { VirusDetectedAction = VirusDetectedAction.Quarantine, VirusDefinitionsUpdatePeriod = DefinitionsUpdatePeriod.TwentyFourHours },
                AllowList = new AllowListPreferences(),
            };
            _antivirus = AvClientBehindLicenceCheck.Antivirus(_client, preferences);
            // The quarantine takes the same action the preferences name.
            _antivirus.Quarantine.Initialise(() => VirusDetectedAction.Quarantine);
            // The host's AV jobs use this library in place of the one the service builds.
            _host = await ServiceHost.StartAsync(antivirus: _antivirus);
        }

        /// <summary>
        /// Teardown runs in reverse order of setup; _host is null when InitializeAsync failed
        /// before it was made.
        /// </summary>
        public async Task DisposeAsync()
        {
            if (_host != null)
                await _host.DisposeAsync();
            _antivirus?.Shutdown();
            await AvClientBehindLicenceCheck.StopEngine(_root, _engine, _client);
        }

        private static OnDemandScanRequest CustomScan(string folder)
        {
            // A new ScannerId per scan, so the progress stream is asked for this scan only.
            var request = new OnDemandScanRequest { ScannerId = Guid.NewGuid().ToString(), ScanType = OnDemandScanType.CustomUi, ExtraOptions = CustomScanDetails.NewDefault() };
            // Quarantine moves the infected file away; the tests check that it is gone from its
            // folder.
            request.ExtraOptions.DetectionAction = VirusDetectedAction.Quarantine;
            request.ExtraOptions.Folders.Add(folder);
            return request;
        }

        private async Task<(string Clean, string Infected, OnDemandScanProgressUpdate Final, List<OnDemandScanProgressUpdate> Updates, List<StartOnDemandScanResponse> Started)> ScanFolderWithEicar(string name)
        {
            var folder = Path.Combine(_root, name);
            Directory.CreateDirectory(folder);
            var clean = Path.Combine(folder, "a-clean.txt");
            var infected = Path.Combine(folder, "eicar.com");
            File.WriteAllText(clean, "nothing to see here");
            // ASCII keeps the file's bytes exactly the EICAR string.
            File.WriteAllText(infected, Eicar, Encoding.ASCII);
            var client = new Ipc.Protos.Antivirus.Antivirus.AntivirusClient(_host.Channel);
            var request = CustomScan(folder);

            var started = await ReadAll(client.StartOnDemandScan(request).ResponseStream);
            // ScannerStarted is the service's name for the state the app reads as Continued.
            Assert.Equal(ScanStartingState.ScannerStarted, started.Last().State);

            // The scan's progress stream ends with the completed update, which carries the results.
            var updates = new List<OnDemandScanProgressUpdate>();
            using var cts = new CancellationTokenSource(Timeout);
            OnDemandScanProgressUpdate final = null;
            // A progress stream can end before the scan finishes, so it is read again until a
            // Finished update turns up, or Timeout runs out.
            while (final == null)
            {
                updates.AddRange(await ReadAll(client.GetScanStateStream(new GetScanStateStreamRequest { ScannerId = request.ScannerId }).ResponseStream));
                final = updates.LastOrDefault(u => u.Results?.ScanStatus == OnDemandScanStatus.Finished);
                cts.Token.ThrowIfCancellationRequested();
            }
            return (clean, infected, final, updates, started);
        }

        private async Task<List<QuarantinedItem>> Quarantined()
        {
            var client = new Ipc.Protos.Antivirus.Antivirus.AntivirusClient(_host.Channel);
            // Responses without ChunkedItems are skipped; only the chunks carry items.
            var responses = await ReadAll(client.GetQuarantinedItems(new GetQuarantinedItemsRequest { ChunkSize = 50 }).ResponseStream);
            return responses.Where(r => r.ChunkedItems != null).SelectMany(r => r.ChunkedItems.Items).ToList();
        }

        [Fact]
        public async Task CustomScanFindsTheEicarFileAndQuarantineRestoresIt()
        {
            var scan = await ScanFolderWithEicar("restore");

            // Percentage is a fraction, so a completed scan reads 1.
            Assert.Equal(1, scan.Final.Percentage);
            // Both files in the folder are scanned, and only one of them is detected.
            Assert.Equal(2UL, scan.Final.Results.FileScannedCount);
            Assert.Equal(1UL, scan.Final.Results.DetectedCount);
            Assert.Equal(scan.Infected, Assert.Single(scan.Final.Results.Detections).FilePath);
            // Quarantine moved the file out of its folder.
            Assert.False(File.Exists(scan.Infected));
            var item = Assert.Single(await Quarantined(), q => q.OriginalLocation == scan.Infected);

            var client = new Ipc.Protos.Antivirus.Antivirus.AntivirusClient(_host.Channel);
            using var restore = client.RestoreQuarantinedItems();
            await restore.RequestStream.WriteAsync(new RestoreQuarantineItemRequest { Item = item, UserDesktopFolder = Path.Combine(_root, "desktop") });
            await restore.RequestStream.CompleteAsync();
            var restored = await ReadAll(restore.ResponseStream);

            Assert.True(Assert.Single(restored).SuccessfullyRestored);
            // The file returns to its original path with its content unchanged.
            Assert.Equal(Eicar, File.ReadAllText(scan.Infected, Encoding.ASCII));
            // A restored file is allowed from then on.
            Assert.Contains(_host.AppState.UserPreferences.AllowedItems, a => a.Name == scan.Infected && a.Type == AllowedItemType.File);
            Assert.DoesNotContain(await Quarantined(), q => q.OriginalLocation == scan.Infected);
        }

        [Fact]
        public async Task ScanStartReadsAsTheAppNamesItsStates()
        {
            // The app's DoOnDemandScan logs Started (the keep-alive while the scan is set up),
            // follows the progress stream on Continued and ends on Failed.
            var scan = await ScanFolderWithEicar("app");
            // Every response but the last is the keep-alive.
            Assert.All(scan.Started.SkipLast(1), s => Assert.Equal(ScanStartingState.Started, s.State));
            Assert.Equal(ScanStartingState.Continued, scan.Started.Last().State);
            Assert.Equal(scan.Infected, Assert.Single(scan.Final.Results.Detections).FilePath);

            var client = new Ipc.Protos.Antivirus.Antivirus.AntivirusClient(_host.Channel);
            // A folder that doesn't exist makes the start fail.
            var missing = await ReadAll(client.StartOnDemandScan(CustomScan(Path.Combine(_root, "missing"))).ResponseStream);
            Assert.Equal(ScanStartingState.Failed, missing.Last().State);
        }

        [Fact]
        public async Task QuarantinedDetectionIsDeletedForGood()
        {
            var scan = await ScanFolderWithEicar("delete");
            var item = Assert.Single(await Quarantined(), q => q.OriginalLocation == scan.Infected);

            var client = new Ipc.Protos.Antivirus.Antivirus.AntivirusClient(_host.Channel);
            using var delete = client.DeleteQuarantinedItems();
            await delete.RequestStream.WriteAsync(new DeleteQuarantineItemsRequest { Item = item });
            await delete.RequestStream.CompleteAsync();
            var deleted = await ReadAll(delete.ResponseStream);

            // Deletion removes the item from quarantine and doesn't bring the file back.
            Assert.True(Assert.Single(deleted).SuccessfullyDeleted);
            Assert.DoesNotContain(await Quarantined(), q => q.OriginalLocation == scan.Infected);
            Assert.False(File.Exists(scan.Infected));
        }

        [Fact]
        public async Task AllowListItemIsAddedAndRemoved()
        {
            var client = new SSApp.SSAppClient(_host.Channel);
            var item = new AllowListItem { Name = Path.Combine(_root, "allowed.exe"), Type = AllowedItemType.File };
            var add = new AddAllowListItemRequest();
            add.AllowListItems.Add(item);

            var added = await client.AddAllowListItemAsync(add);

            Assert.True(Assert.Single(added.AllowListItemResults).Success);
            var prefs = await client.GetPreferencesAsync(new PreferencesRequest());
            Assert.Contains(prefs.UserPreferences.AllowList.AllowListItems, a => a.Name == item.Name);

            var remove = new RemoveAllowListItemRequest();
            remove.AllowListItems.Add(item);
            // The stream is read to its end, so the removal has finished before preferences are
            // read again.
            await ReadAll(client.RemoveAllowListItem(remove).ResponseStream);

            prefs = await client.GetPreferencesAsync(new PreferencesRequest());
            Assert.DoesNotContain(prefs.UserPreferences.AllowList.AllowListItems, a => a.Name == item.Name);
        }

        /// <summary>
        /// Reads until the server ends the stream; nothing here cancels the read.
        /// </summary>
        private static async Task<List<T>> ReadAll<T>(IAsyncStreamReader<T> stream)
        {
            var items = new List<T>();
            while (await stream.MoveNext(CancellationToken.None))
                items.Add(stream.Current);
            return items;
        }
    }
}
