using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AccountApi;
using Brand;
using DorveNia.Api;
using DorveNia.Api.Requests;
using FrontEnd.Tests.Service;
using Ipc.Protos.DataBreach;
using Ipc.Protos.SSApp;
using SecurityService.Update;
using Xunit;

namespace FrontEnd.Tests.StandIns
{
    /// <summary>
    /// The service's data-breach, update and web shield safelist jobs against the account backend
    /// stand-in, whose data file lists a breach of one e-mail, the release streams ("live" a newer
    /// version than the app's, "beta" the app's own) and a safelist of one name.
    /// </summary>
    [Collection(FrontEnd.Tests.Utilizr.UtilizrGlobals.Name)]
    public sealed class AccountBackendJobTests : IDisposable
    {
        private const string BreachedEmail = "breached@example.test";
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ss-backend-" + Guid.NewGuid().ToString("N"));
        private readonly AccountApiServer _server;

        public AccountBackendJobTests()
        {
            Directory.CreateDirectory(_dir);
            var app = SSAppVersion.Version;
            var newer = new Version(app.Major, app.Minor, app.Build + 1, 0);
            File.WriteAllText(Path.Combine(_dir, "accounts.json"), $$"""
                { "Breaches": { "{{BreachedEmail}}": [ { "id": 7, "title": "Example shop", "domain": "example.test", "breachTimestamp": 1500000000, "hasPasswords": true, "userIsAffected": true } ] },
                  "Streams": { "live": { "version": "{{newer}}", "url": "http://127.0.0.1:9/setup.exe" },
                               "beta": { "version": "{{app}}", "url": "http://127.0.0.1:9/setup.exe" } },
                  "Safelist": { "version": "2", "add": [ "safe.example.test" ], "remove": [], "clear": false } }
                """);
            _server = AccountBackend.Start(Path.Combine(_dir, "accounts.json"));
        }

        public void Dispose()
        {
            _server.Dispose();
            try { Directory.Delete(_dir, true); } catch { }
        }

        private async Task<ServiceHost> SignedInHost()
        {
            var host = await ServiceHost.StartAsync(_server.BaseUrl.TrimEnd('/'));
            // Signed up apart: the service's own sign-up stores the token under a key made of hidden strings.
            var account = new SSApiClient(_server.BaseUrl.TrimEnd('/'), null, null, "hw-test", SSAppVersion.Version);
            await AccountBackend.SignUp(account);
            (host.AppState.APIClient.EmailAddress, host.AppState.APIClient.Token, host.AppState.APIClient.HardwareId) = (account.EmailAddress, account.Token, account.HardwareId);
            return host;
        }

        [Fact]
        public async Task BreachCheckAnswersTheBreachesListedForTheEmailOnly()
        {
            await using var host = await SignedInHost();
            var client = new DataBreach.DataBreachClient(host.Channel);

            var breached = await client.CheckEmailAsync(new CheckEmailRequest { Email = BreachedEmail, Language = "en" });
            var clean = await client.CheckEmailAsync(new CheckEmailRequest { Email = "clean@example.test", Language = "en" });

            Assert.Equal(7, Assert.Single(breached.Breaches).Id);
            Assert.Empty(clean.Breaches);
        }

        [Fact]
        public async Task SubscribedEmailsSurviveThePostLoginRefreshUntilUnsubscribed()
        {
            await using var host = await SignedInHost();
            var client = new DataBreach.DataBreachClient(host.Channel);
            var own = host.AppState.APIClient.EmailAddress;

            Assert.Equal(MonitorState.Subscribed, (await client.SubscribeEmailAsync(new SubscribeEmailRequest { Email = own })).State);
            Assert.Equal(MonitorState.Unverified, (await client.SubscribeEmailAsync(new SubscribeEmailRequest { Email = BreachedEmail })).State);
            // The refresh after a login asks the backend for the monitored e-mails and keeps its answer.
            await host.AppState.APIClient.ExecuteAsync(new DataBreachSubscribedEmailsRequest());

            var monitored = host.AppState.Account.GetBreachSubscribedEmails();
            Assert.Equal(new[] { own, BreachedEmail }, monitored.Select(p => p.Email));
            Assert.Null(monitored[1].SubscriptionVerified);
            Assert.Equal(1500000000, monitored[1].MostRecentBreachUtc);

            Assert.Equal(MonitorState.Unsubscribed, (await client.UnsubscribeEmailAsync(new UnsubscribeEmailRequest { Email = BreachedEmail })).State);
            await host.AppState.APIClient.ExecuteAsync(new DataBreachSubscribedEmailsRequest());
            Assert.Equal(own, Assert.Single(host.AppState.Account.GetBreachSubscribedEmails()).Email);
        }

        [Fact]
        public async Task SafelistOfTheDataIsInTheAllowListAfterTheAccountRefresh()
        {
            await using var host = await ServiceHost.StartAsync(_server.BaseUrl.TrimEnd('/'));
            // The safelist hook waits for the AV engine to be ready, as the service sets it once the engine is up.
            ((System.Threading.ManualResetEvent)typeof(SecurityService.AppState).GetField("_avReady", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!.GetValue(host.AppState)).Set();
            // The account refresh asks the web shield backend for the safelist changes since the version the service holds.
            await host.AppState.WebShieldApiClient.ExecuteAsync(new Api.WebShield.Requests.SafelistRequest(host.AppState.UIState.WebshieldE3SafelistVersion));

            Assert.True(Assert.Single(host.AppState.UserPreferences.AllowedItems, i => i.Name == "safe.example.test").Internal);
        }

        [Fact]
        public async Task UpdateCheckFindsTheNewerVersionTheDataOffersAndNoneOtherwise()
        {
            await using var host = await ServiceHost.StartAsync(_server.BaseUrl.TrimEnd('/'));
            var updates = new UpdateManager(new V6AppUpdater(host.AppState), SSAppVersion.Version);
            var outcomes = new List<string>();
            updates.UpdatesFound += (user, repair) => outcomes.Add("found");
            updates.NoUpdateRequired += user => outcomes.Add("none");
            updates.UpdateFailed += (user, message) => outcomes.Add("failed: " + message);
            // Nothing is installed: the found update is declined.
            updates.AllowUpdate += (user, repair) => false;

            updates.CheckForUpdates(ReleaseChannel.Stable, true);
            updates.CheckForUpdates(ReleaseChannel.Beta, true);

            Assert.Equal(new[] { "found", "none" }, outcomes);
        }
    }
}
