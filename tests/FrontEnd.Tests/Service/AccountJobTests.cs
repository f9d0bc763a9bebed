using System;
using System.IO;
using System.Threading.Tasks;
using AccountApi;
using Brand;
using DorveNia.Api;
using DorveNia.Api.Requests;
using FrontEnd.Tests.StandIns;
using Ipc.Protos.DataBreach;
using Ipc.Protos.SSApp;
using Utilizr.Crypto;
using Utilizr.Extensions;
using Xunit;

namespace FrontEnd.Tests.Service
{
    /// <summary>
    /// Sign-in through the SSApp service against the account stand-in. (A successful sign-in stops
    /// at storing the token: ApiCredentials encrypts it with a key made of hidden strings, which
    /// read as "" here, so only the refused sign-ins run.)
    /// </summary>
    [Collection(FrontEnd.Tests.Utilizr.UtilizrGlobals.Name)]
    public class AccountJobTests : IDisposable
    {
        private const string Password = "s3cret-Pass";
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ss-account-" + Guid.NewGuid().ToString("N"));
        private readonly AccountApiServer _server;
        private readonly string _apiUrl;

        public AccountJobTests()
        {
            _server = AccountBackend.Start(Path.Combine(_dir, "accounts.json"));
            _apiUrl = _server.BaseUrl.TrimEnd('/');
        }

        public void Dispose()
        {
            _server.Dispose();
            try { Directory.Delete(_dir, true); } catch { }
        }

        private async Task<SSApiClient> SignUp()
        {
            var account = new SSApiClient(_apiUrl, null, null, "hw-test", SSAppVersion.Version);
            await AccountBackend.SignUp(account);
            return account;
        }

        private async Task<ServiceHost> SignedInHost()
        {
            var account = await SignUp();
            var host = await ServiceHost.StartAsync(_apiUrl);
            // The service's client as after a sign-in to this account.
            (host.AppState.APIClient.EmailAddress, host.AppState.APIClient.Token, host.AppState.APIClient.HardwareId) = (account.EmailAddress, account.Token, account.HardwareId);
            return host;
        }

        private static LoginRequest Login(string email, string password) => new LoginRequest
        {
            Email = email,
            // The app sends the password encrypted with the phrase both sides share.
            EncyptedPassword = StringEncrypter.EncryptString(password, LoginRequest.Phrase().ToUnsecureString()),
        };

        [Fact]
        public async Task WrongPasswordAndEmptyEmailAreRefused()
        {
            var email = (await SignUp()).EmailAddress;
            await using var host = await ServiceHost.StartAsync(_apiUrl);
            var client = new SSApp.SSAppClient(host.Channel);

            var wrong = await client.LoginAsync(Login(email, "not-the-password"));
            Assert.False(wrong.Success);
            Assert.Equal(AccountApiServer.WrongCredentialsMessage, wrong.Error);
            Assert.False(host.AppState.IsLoggedIn);

            var empty = await client.LoginAsync(Login("", Password));
            Assert.False(empty.Success);
            Assert.False(host.AppState.IsLoggedIn);
        }

        [Fact]
        public async Task AddonPurchaseIsRefusedAndNoOrderIsRecorded()
        {
            await using var host = await SignedInHost();
            var client = new SSApp.SSAppClient(host.Channel);

            // The store stand-in answers unpaid: no purchase token is handed out.
            var ex = await Assert.ThrowsAsync<Grpc.Core.RpcException>(() => client.PurchaseAddonAsync(new AddonPurchaseRequest { PlanCode = PlanCodes.VpnSafeBrowsing, AgreedTerms = new AgreedTerms() }).ResponseAsync);

            Assert.Contains("purchase token", ex.Status.Detail);
            Assert.False(host.AppState.UIState.AddonOrderPlacedTimestampsUtc.ContainsKey(PlanCodes.VpnSafeBrowsing));
        }

        [Fact]
        public async Task UnverifiedBreachMonitorReadsAsThrottledAndUnsubscribes()
        {
            await using var host = await SignedInHost();
            var client = new DataBreach.DataBreachClient(host.Channel);

            // The app shows Throttled as monitored and unsubscribes it on a tap.
            Assert.Equal(MonitorState.Throttled, (await client.SubscribeEmailAsync(new SubscribeEmailRequest { Email = "other@example.test" })).State);
            Assert.Equal(MonitorState.Unsubscribed, (await client.UnsubscribeEmailAsync(new UnsubscribeEmailRequest { Email = "other@example.test" })).State);
            Assert.Empty(host.AppState.Account.GetBreachSubscribedEmails());
        }
    }
}
