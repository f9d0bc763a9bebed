/*
 * Exercises the security service's gRPC jobs end to end: most tests start a ServiceHost, build a
 * generated client on its channel, make calls, then check the replies together with the host's
 * AppState or the settings database. Streaming calls are drained to lists by ReadAll. Non-public
 * members (the stored credentials, the subscription queue and orphan list, the settings migration
 * mapping) are reached by reflection so tests can set up or observe state that no call exposes.
 * Each test instance makes its own temporary folder in the constructor and removes it in Dispose,
 * and the junk scan uses it as every user folder. The class joins a shared xUnit collection, so it
 * doesn't run in parallel with other classes in that collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using Ipc.Protos.JunkCleaner;
using Ipc.Protos.SSApp;
using SecurityService.Configuration;
using Utilizr.Extensions;
using Xunit;
using LocalPreferences = SecurityService.Configuration.LocalDisk.UserPreferences;

namespace FrontEnd.Tests.Service
{
    /// <summary>
    /// The service's IPC jobs called through 011's generated clients against the real services.
    /// </summary>
    [Collection(FrontEnd.Tests.Utilizr.UtilizrGlobals.Name)]
    public class ServiceJobTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets a fresh folder; the "N" format
        /// drops the GUID's hyphens.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ss-junk-" + Guid.NewGuid().ToString("N"));

        public ServiceJobTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // Recursive, so anything a scan or clean left in the folder is removed with it.
            Directory.Delete(_dir, true);
        }

        [Fact]
        public async Task CleanUpPreferencesAreSavedAndReadBack()
        {
            // await using disposes the host asynchronously when the test ends, including when an
            // assertion throws.
            await using var host = await ServiceHost.StartAsync();
            var client = new SSApp.SSAppClient(host.Channel);
            // Mixed true and false values, so a swapped or dropped field would show up in the
            // comparisons below.
            var wanted = new CleanUpScanPreferences { IncludeJunkScanner = false, IncludeStartupScanner = true, IncludeWebBrowserScanner = false };

            await client.SaveCleanUpScanSettingsAsync(new SaveCleanUpScanSettingsRequest { Preferences = wanted });

            var read = await client.GetPreferencesAsync(new PreferencesRequest());
            // Protobuf messages compare field by field, so all three flags must round-trip through
            // the service.
            Assert.Equal(wanted, read.UserPreferences.CleanUpScan);
            // Saved to the settings database, not only kept in memory.
            var stored = LiteDbManager.GetSingle<LocalPreferences>();
            // The stored record uses its own field names, and each one is checked against the
            // matching request flag.
            Assert.False(stored.CleanUpScanIncludesJunk);
            Assert.True(stored.CleanUpScanIncludesStartup);
            Assert.False(stored.CleanUpScanIncludesWebBrowser);
        }

        [Fact]
        public async Task SavedSettingsLeaveOnlyTheTwoDatabaseLocksOpen()
        {
            await using var host = await ServiceHost.StartAsync();
            var client = new SSApp.SSAppClient(host.Channel);

            // Five saves alternate IncludeJunkScanner (true when i is even), each opening and
            // closing the database, so a handle leaked per save would pile up.
            for (var i = 0; i < 5; i++)
                await client.SaveCleanUpScanSettingsAsync(new SaveCleanUpScanSettingsRequest { Preferences = new CleanUpScanPreferences { IncludeJunkScanner = i % 2 == 0 } });

            // While the database is closed, each of its files is held by one read-only lock.
            var open = Directory.GetFiles("/proc/self/fd").Select(fd => new FileInfo(fd).LinkTarget)
                .Where(t => t != null && t.StartsWith(global::Utilizr.Info.AppInfo.DataDirectory) && (t.EndsWith("Config.db") || t.EndsWith("Config-log.db"))).ToList();
            // open holds the targets of this process's descriptors from /proc/self/fd (a
            // Linux-only path) that point at the two database files; the main file must still be
            // held.
            Assert.Contains(open, t => t.EndsWith("Config.db"));
            // Equal to its distinct form only if no target repeats, so two handles on the same
            // file fail the test.
            Assert.Equal(open.Distinct(), open);
        }

        [Fact]
        public async Task JunkScanStreamsItsSummaryAndDetectionsAreCleanedOnlyOnce()
        {
            await using var host = await ServiceHost.StartAsync();
            var client = new JunkCleaner.JunkCleanerClient(host.Channel);
            // A fresh id, because a scan id stays taken until its detections are cleaned.
            var scannerId = Guid.NewGuid().ToString();
            // Every user folder is the empty per-test folder, so the scan walks nothing outside
            // it.
            var start = new StartJunkCleanerRequest
            {
                ScannerId = scannerId,
                UserContext = new JunkCleanerUser { TemporaryFolder = _dir, WinDir = _dir, LocalAppData = _dir, HomeDrive = _dir, ThreadCount = 2 },
            };

            // Reads frames until the server ends the stream.
            var updates = await ReadAll(client.StartScan(start).ResponseStream);

            // The final frame carries the summary and the frames before it carry detections.
            var summary = updates.Last().Summary;
            Assert.NotNull(summary);
            Assert.All(updates, u => Assert.Equal(scannerId, u.ScannerId));
            Assert.Contains(summary.IndividualScannersSummary, s => s.ScannerType == JunkCleanerType.TemporaryFiles);
            // Every frame but the last is one found item; for example three detection frames plus
            // the summary give Count 4 and FoundCount 3.
            Assert.Equal(updates.Count - 1, summary.FoundCount);
            // The scan's time is kept in the UI state.
            Assert.True(host.AppState.UIState.LastJunkScanUtc > 0);

            var remove = new RemoveScanDetectionsRequest { ScannerId = scannerId };
            remove.DeleteCategories.Add(JunkCleanerType.TemporaryFiles);
            // Cleaning streams its own frames and likewise ends with a summary.
            var removal = await ReadAll(client.RemoveScanDetections(remove).ResponseStream);
            Assert.NotNull(removal.Last().Summary);

            // Cleaned detections are gone: a second clean of the same scan is refused.
            var ex = await Assert.ThrowsAsync<RpcException>(() => ReadAll(client.RemoveScanDetections(remove).ResponseStream));
            // The manager's refusal reaches the client as an RpcException, and its detail keeps
            // the message asking for a rescan.
            Assert.Contains("rescan", ex.Status.Detail);
        }

        [Fact]
        public async Task InboxMessagesAreListedMarkedReadAndDeleted()
        {
            await using var host = await ServiceHost.StartAsync();
            var tester = new Ipc.Protos.TesterApp.TesterApp.TesterAppClient(host.Channel);
            var inbox = new Ipc.Protos.Inbox.Inbox.InboxClient(host.Channel);
            // Clears any messages left from earlier runs, so the counts below start from zero.
            await tester.DeleteAllInboxMessageAsync(new Ipc.Protos.TesterApp.TesterAppStandardRequest());

            // The tester job writes one message per minute, hour and day back in time: 59 + 24 + 370.
            var generated = await tester.GenerateAllInboxTimeThresholdsAsync(new Ipc.Protos.TesterApp.TesterAppStandardRequest());
            Assert.True(string.IsNullOrEmpty(generated.ErrorMessage), generated.ErrorMessage);

            var overview = await inbox.GetMessagesOverviewAsync(new Ipc.Protos.Inbox.GetMessagesOverviewRequest());
            // 59 + 24 + 370 = 453, and none of them has been read yet.
            Assert.Equal(453, overview.MessageCount);
            Assert.Equal(453, overview.MessageUnreadCount);

            // MaxMessageCount caps the streamed page at 10 of the 453 messages.
            var page = await ReadAll(inbox.GetMessages(new Ipc.Protos.Inbox.GetMessagesRequest { MaxMessageCount = 10 }).ResponseStream);
            Assert.Equal(10, page.Count);

            // Marking read keeps every message and only brings the unread count to zero.
            await inbox.MarkAllAsReadAsync(new Google.Protobuf.WellKnownTypes.Empty());
            overview = await inbox.GetMessagesOverviewAsync(new Ipc.Protos.Inbox.GetMessagesOverviewRequest());
            Assert.Equal(453, overview.MessageCount);
            Assert.Equal(0, overview.MessageUnreadCount);

            // The same tester call used for the reset now empties the inbox completely.
            var deleted = await tester.DeleteAllInboxMessageAsync(new Ipc.Protos.TesterApp.TesterAppStandardRequest());
            Assert.True(string.IsNullOrEmpty(deleted.ErrorMessage), deleted.ErrorMessage);
            overview = await inbox.GetMessagesOverviewAsync(new Ipc.Protos.Inbox.GetMessagesOverviewRequest());
            Assert.Equal(0, overview.MessageCount);
        }

        [Fact]
        public async Task DataBreachCheckWithoutTheAccountApiIsANetworkFailure()
        {
            // The default host's account API address is a closed port on 127.0.0.1; the client holds
            // the signed-in user's details as after a sign-in, so the request goes out.
            await using var host = await ServiceHost.StartAsync();
            // ToSecureString comes from Utilizr.Extensions; the token, address and hardware id
            // together make the client act as signed in.
            host.AppState.APIClient.Token = "token".ToSecureString();
            host.AppState.APIClient.EmailAddress = "user@example.test";
            host.AppState.APIClient.HardwareId = "hw-test";
            var client = new Ipc.Protos.DataBreach.DataBreach.DataBreachClient(host.Channel);
            const string email = "nobody@example.test";

            // Awaiting ResponseAsync makes the call's failure surface as an RpcException inside
            // ThrowsAsync.
            var ex = await Assert.ThrowsAsync<RpcException>(() => client.CheckEmailAsync(new Ipc.Protos.DataBreach.CheckEmailRequest { Email = email }).ResponseAsync);

            // The app tells "network unavailable" apart by this trailer.
            Assert.Contains(ex.Trailers, t => t.Key == Ipc.Interceptors.MetadataKeys.StatusDetails);
            // A failed check records no scan time.
            Assert.False(host.AppState.UIState.DataBreachScans.ContainsKey(email));
        }

        [Fact]
        public async Task LogoutClearsTheStoredCredentials()
        {
            await using var host = await ServiceHost.StartAsync();
            // ApiCredentials is a non-public instance property, so reflection fetches the live
            // object; the ! asserts the property exists.
            var credentials = (SecurityService.Configuration.LocalDisk.ApiCredentials)typeof(SecurityService.AppState)
                .GetProperty("ApiCredentials", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!.GetValue(host.AppState);
            // Signed in as far as the service can tell: a stored token.
            credentials.EncryptedToken = "stored-token";
            credentials.UserId = "42";
            // Confirms the setup took effect, so the later false result comes from the logout
            // itself.
            Assert.True(host.AppState.IsLoggedIn);
            var client = new SSApp.SSAppClient(host.Channel);

            var logout = await client.LogoutAsync(new LogoutRequest { IsUserInitiated = true });

            Assert.True(logout.WasUserInitiated);
            Assert.False(host.AppState.IsLoggedIn);
            // Read back from the database, so a logout that only cleared memory would fail here.
            var stored = LiteDbManager.GetSingle<SecurityService.Configuration.LocalDisk.ApiCredentials>();
            Assert.Null(stored.EncryptedToken);
            Assert.Null(stored.UserId);
        }

        [Fact]
        public async Task BrowserCleanStreamsEachProgressBeforeItsSummary()
        {
            await using var host = await ServiceHost.StartAsync();
            var client = new Ipc.Protos.Browser.BrowserCleaner.BrowserCleanerClient(host.Channel);
            var scannerId = Guid.NewGuid().ToString();
            // A browser scan under this id has to run first, because the clean names the same
            // scanner id.
            await ReadAll(client.StartBrowserScan(new Ipc.Protos.Browser.StartBrowserScanRequest { ScannerId = scannerId }).ResponseStream);
            var clean = new Ipc.Protos.Browser.StartBrowserCleanRequest { ScannerId = scannerId };
            // Enough selections that the stream pushes back and a write is still pending when the next comes.
            for (var i = 0; i < 10000; i++)
                clean.ToRemove.Add(new Ipc.Protos.Browser.BrowserItemCategory { Browser = Ipc.Protos.Browser.Browser.Chrome, Category = Ipc.Protos.Browser.BrowserCategory.History });

            // 10000 selections of the same browser and category, all sent in one request.
            var updates = await ReadAll(client.StartBrowserClean(clean).ResponseStream);

            // One progress frame a cleared selection, in order, then the summary.
            Assert.Equal(10001, updates.Count);
            // Frame i carries progress i / 10000, for example 0.0001 for the first frame, 0.5 for
            // the 5000th and 1.0 for the last.
            Assert.Equal(Enumerable.Range(1, 10000).Select(i => i / 10000.0), updates.Take(10000).Select(u => u.Progress));
            Assert.NotNull(updates.Last().Summary);
        }

        [Fact]
        public async Task UninstallStreamsEachAppsStartAndResultInOrder()
        {
            await using var host = await ServiceHost.StartAsync();
            var client = new Ipc.Protos.Applications.ApplicationUninstaller.ApplicationUninstallerClient(host.Channel);
            // Enough apps, with long enough names, that the stream pushes back and a write is still pending when the next comes.
            var names = Enumerable.Range(0, 1000).Select(i => "App " + i + new string('.', 2000)).ToList();
            var request = new Ipc.Protos.Applications.UninstallRequest();
            request.UninstallInfo.Add(names.Select(n => new Ipc.Protos.Applications.UninstallInfo { DisplayName = n, TargetExe = "unins.exe" }));

            var updates = await ReadAll(client.UninstallApp(request).ResponseStream);

            // No uninstaller starts here, so each app is reported starting, then failed, in order.
            var expected = names.SelectMany(n => new[] { (Ipc.Protos.Applications.UninstallProgressState.Starting, n), (Ipc.Protos.Applications.UninstallProgressState.Failed, n) });
            // Tuples compare element by element, so the 2000 updates must pair each name with
            // Starting and then Failed, app by app, in request order.
            Assert.Equal(expected, updates.Select(u => (u.UpdateState, u.UninstallDisplayName)));
        }

        [Fact]
        public async Task ASubscriberReconnectingUnderItsIdKeepsReceivingAfterItsOldStreamBreaks()
        {
            await using var host = await ServiceHost.StartAsync();
            var client = new SSApp.SSAppClient(host.Channel);
            var service = typeof(SecurityService.Services.SSAppService);
            // A private static method; each call passes the response and false.
            var queue = service.GetMethod("QueueSubscriptionResponse", BindingFlags.Static | BindingFlags.NonPublic)!;
            // A static list shared by the whole service, so the count is taken first and later
            // checks look only for one added entry.
            var orphaned = (System.Collections.Generic.List<SubscribeResponse>)service.GetField("_orphanedResponses", BindingFlags.Static | BindingFlags.NonPublic)!.GetValue(null);
            var orphanedBefore = orphaned.Count;
            var uuid = Guid.NewGuid().ToString();
            using var oldCancel = new CancellationTokenSource();
            using var oldCall = client.Subscribe(new SubscribeRequest { Uuid = uuid }, cancellationToken: oldCancel.Token);
            // The first frame shows that the old subscription is live before the detection is
            // queued.
            Assert.True(await oldCall.ResponseStream.MoveNext(CancellationToken.None));

            // A detection is batched for a second, so it reaches the old stream after the reconnect and the break.
            queue.Invoke(null, new object[] { new SubscribeResponse { FilesBlocked = new DetectedFiles { Files = { new DetectedFile { FilePath = "eicar.com" } } } }, false });
            // Subscribes again with the same Uuid, as a reconnecting client does.
            using var newCall = client.Subscribe(new SubscribeRequest { Uuid = uuid });
            Assert.True(await newCall.ResponseStream.MoveNext(CancellationToken.None));
            // Breaks the old call only after the new one has received its first frame.
            oldCancel.Cancel();
            // The old call ends when it fails to write the detection, which it keeps for the next subscriber.
            for (var i = 0; i < 100 && orphaned.Count == orphanedBefore; i++)
                await Task.Delay(100);
            // The poll above waits up to 100 × 100 ms, about ten seconds, for the orphan to
            // appear.
            Assert.Equal(orphanedBefore + 1, orphaned.Count);

            // A heartbeat queued after the break should reach the new stream.
            queue.Invoke(null, new object[] { new SubscribeResponse { HeartBeat = new Google.Protobuf.WellKnownTypes.Empty() }, false });
            using var wait = new CancellationTokenSource(TimeSpan.FromSeconds(5));
            // The five-second token makes a stream that never delivers fail the test instead of
            // hanging.
            Assert.True(await newCall.ResponseStream.MoveNext(wait.Token));
            // The heartbeat must be the next frame on the new stream.
            Assert.Equal(SubscribeResponse.UpdateOneofCase.HeartBeat, newCall.ResponseStream.Current.UpdateCase);
        }

        [Fact]
        public async Task AnExpiredAddonToastIsTheOnlyToastOfItsTick()
        {
            await using var host = await ServiceHost.StartAsync();
            var state = host.AppState;
            ((SecurityService.Configuration.LocalDisk.ApiCredentials)typeof(SecurityService.AppState)
                .GetProperty("ApiCredentials", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(state)).EncryptedToken = "stored-token";
            // A paid account whose VPN add-on has expired, with the merge-accounts nag (shown after it) also due.
            state.Account.PlanCode = "PAID";
            state.Account.VpnUpsellExpired = true;
            state.Account.NotifyMergeUser = true;
            state.UIState.VerifyEmailUtcLastShown = 1; // long past
            state.UserPreferences.OffersNotificationEnabled = false; // no marketing toast ahead of it
            // Built directly over the host's state, with false as its second argument;
            // ShowNotification reports each toast as it is raised.
            var notifications = new SecurityService.Util.NotificationManager(state, false);
            var shown = new System.Collections.Generic.List<NotificationId>();
            notifications.ShowNotification += t => shown.Add(t.Id);

            // Runs a single tick of the scheduled popups.
            notifications.RunScheduledPopups();

            // Only the expired VPN toast is shown, even though the merge-accounts toast was due in
            // the same tick.
            Assert.Equal([NotificationId.UpsellExpiredVpn], shown);
        }

        [Fact]
        public async Task EppWaitEndsWhenItsClientHasGone()
        {
            // The service class hooks the app state the host sets up.
            await using var host = await ServiceHost.StartAsync();
            // A client that has gone: the call, which has no deadline, is cancelled and its stream is broken.
            var gone = new CallContext(new CancellationToken(true));

            // Task.Run keeps a wait that never ends from blocking the test thread; the service is
            // built with a null argument.
            var wait = Task.Run(() => new SecurityService.Services.SSAppService(null).WaitForEppInitialisation(new Google.Protobuf.WellKnownTypes.Empty(), new BrokenStream(), gone));

            // WhenAny returns whichever task finishes first, so the wait must finish within ten
            // seconds, either normally or by throwing.
            Assert.Same(wait, await Task.WhenAny(wait, Task.Delay(TimeSpan.FromSeconds(10))));
        }

        /// <summary>
        /// A response stream that throws on every write, like one whose call has already finished.
        /// </summary>
        private sealed class BrokenStream : IServerStreamWriter<WaitForEppInitialisationResponse>
        {
            public WriteOptions WriteOptions { get; set; }

            public Task WriteAsync(WaitForEppInitialisationResponse message) => throw new InvalidOperationException("Can't write the message because the request is complete.");
        }

        /// <summary>
        /// Only the cancellation token, passed in through the primary constructor, carries meaning;
        /// the other members return empty or null values.
        /// </summary>
        private sealed class CallContext(CancellationToken token) : ServerCallContext
        {
            protected override string MethodCore => "";
            protected override string HostCore => "";
            protected override string PeerCore => "";
            /// <summary>
            /// DateTime.MaxValue means the call has no deadline, so only cancellation can end the
            /// wait.
            /// </summary>
            protected override DateTime DeadlineCore => DateTime.MaxValue;
            protected override Metadata RequestHeadersCore => new();
            protected override CancellationToken CancellationTokenCore => token;
            protected override Metadata ResponseTrailersCore => new();
            protected override Status StatusCore { get; set; }
            protected override WriteOptions WriteOptionsCore { get; set; }
            protected override AuthContext AuthContextCore => null;
            protected override ContextPropagationToken CreatePropagationTokenCore(ContextPropagationOptions options) => null;
            protected override Task WriteResponseHeadersAsyncCore(Metadata responseHeaders) => Task.CompletedTask;
        }

        [Fact]
        public void MigratedWireGuardProtocolKeepsItsConnectionType()
        {
            var preferences = new LocalPreferences();

            // A raw string literal stands in for the old settings file; Migrate returns the
            // mapping's own true or false result.
            Assert.True(Migrate("""{ "vpnProtocol": 6, "ietfLanguageTag": "en", "releaseChannel": "live" }""", preferences));

            Assert.Equal(global::Utilizr.Vpn.ConnectionType.WireguardUserSpace, preferences.VpnConnectionType);
        }

        [Fact]
        public async Task MigratedScanExcludedFilesBecomeOnDemandExclusionsOnce()
        {
            // The old antivirus settings lie encrypted in the service's data folder.
            await using var host = await ServiceHost.StartAsync();
            // The old settings file is written encrypted with StringEncrypter into the service's
            // data directory.
            var oldAvSettings = Path.Combine(global::Utilizr.Info.AppInfo.DataDirectory, "JD.config");
            File.WriteAllText(oldAvSettings, global::Utilizr.Crypto.StringEncrypter.EncryptString("""{ "excludedScanFiles": [ "C:\\tools\\a.exe", "C:\\tools\\b.exe" ] }""", "Pango Security"));
            // A file the user already allowed, as a restore from quarantine does.
            var preferences = new LocalPreferences();
            // a.exe is already allowed before migration, so it must not be added a second time.
            preferences.AllowedItems.Add(new SecurityService.Configuration.LocalDisk.AllowedItem { Name = @"C:\tools\a.exe", Type = AllowedItemType.File });
            // finally removes the file even if the migration throws, so later tests don't pick it
            // up.
            try
            {
                Assert.True(Migrate("""{ "ietfLanguageTag": "en", "releaseChannel": "live" }""", preferences));
            }
            finally
            {
                File.Delete(oldAvSettings);
            }

            // Two items in order: the existing a.exe kept once, and the migrated b.exe appended
            // after it.
            Assert.Equal([@"C:\tools\a.exe", @"C:\tools\b.exe"], preferences.AllowedItems.Select(i => i.Name));
            // Only b.exe, the entry added by migration, is an on-demand exclusion; the earlier
            // a.exe entry stays a plain allowed file.
            Assert.Equal([@"C:\tools\b.exe"], preferences.GetOnDemandExcludedFiles());
        }

        /// <summary>The old settings file's mapping onto the preferences, as the service's start runs it.</summary>
        private static bool Migrate(string oldSettings, LocalPreferences preferences)
        {
            // Deserializing into object gives System.Text.Json JsonElement values, which are
            // copied as they are into the dictionary type the mapping expects.
            var source = new SecurityService.Configuration.LocalDisk.MigrationAssistant.NullValueDictionary<string, object>();
            foreach (var (key, value) in System.Text.Json.JsonSerializer.Deserialize<System.Collections.Generic.Dictionary<string, object>>(oldSettings)!)
                source.Add(key, value);
            // ToUserPreferences is private and static, so reflection invokes it and unboxes its
            // bool result.
            return (bool)typeof(SecurityService.Configuration.LocalDisk.MigrationAssistant)
                .GetMethod("ToUserPreferences", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [source, preferences])!;
        }

        /// <summary>
        /// Collects every frame with no cancellation, so a stream that never ends hangs the test,
        /// and a failed call throws out of MoveNext to the caller.
        /// </summary>
        private static async Task<System.Collections.Generic.List<T>> ReadAll<T>(IAsyncStreamReader<T> stream)
        {
            var items = new System.Collections.Generic.List<T>();
            while (await stream.MoveNext(System.Threading.CancellationToken.None))
            {
                items.Add(stream.Current);
            }
            return items;
        }
    }
}
