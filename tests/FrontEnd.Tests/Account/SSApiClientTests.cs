using System;
using System.IO;
using System.Threading.Tasks;
using AccountApi;
using Brand;
using DorveNia.Api;
using DorveNia.Api.Requests;
using FrontEnd.Tests.StandIns;
using Utilizr.Extensions;
using Utilizr.Rest.Client;
using Xunit;

namespace FrontEnd.Tests.Account
{
    /// <summary>
    /// SSApiClient against the account backend stand-in, started here on 127.0.0.1.
    /// </summary>
    public partial class SSApiClientTests : IDisposable
    {
        /// <summary>
        /// A new folder per test instance keeps one test's accounts file away from another's;
        /// Dispose removes it.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ssapi-" + Guid.NewGuid().ToString("N"));
        private readonly AccountApiServer _server;

        public SSApiClientTests()
        {
            _server = AccountBackend.Start(Path.Combine(_dir, "accounts.json"));
            // NewClient reads this address, so it must be set before any client is built. It is
            // stored without a trailing slash.
            Config.Instance.ApiServiceUrl = _server.BaseUrl.TrimEnd('/');
        }

        public void Dispose()
        {
            _server.Dispose();
            // A failed cleanup is ignored so that it cannot fail a test that has already passed.
            try { Directory.Delete(_dir, true); } catch { }
        }

        /// <summary>
        /// A null email is allowed; the forced-refresh test starts that way and signs up
        /// afterwards.
        /// </summary>
        private SSApiClient NewClient(string email)
        {
            // Built as the service builds it, from the brand config's address.
            return new SSApiClient(Config.Instance.ApiServiceUrl, email, null, "hw-test", SSAppVersion.Version);
        }

        /// <summary>
        /// Two round trips in this order: the encrypted payload is built with the key from the
        /// first response, so the key request must come first.
        /// </summary>
        private static async Task<BaseResponse<AuthEncResponse>> Login(SSApiClient client, string email, string password)
        {
            var key = await client.ExecuteAsync(new AuthKeyRequest());
            var auth = new AuthEncRequest();
            auth.GenerateEncryptedPayload(email, password, key.Result.Key);
            return await client.ExecuteAsync(auth);
        }

        [Fact]
        public async Task CreatesAccountThenLogsInAndSignsRequests()
        {
            const string email = "alice@example.test";
            const string password = "s3cret-Pass";
            var client = NewClient(email);

            var challenge = await client.ExecuteAsync(new AccountChallengeRequest());
            var created = await client.ExecuteAsync(new CreateAccountRequest(
                new CreateAccountDto("Alice", email, password, challenge.Result.ChallengeToken, "en")));
            Assert.Equal(email, created.Data.User.Email);
            Assert.False(string.IsNullOrEmpty(created.Result.AuthToken));

            // A signed request needs the token; without it the client refuses to send.
            await Assert.ThrowsAsync<ArgumentException>(() => client.ExecuteAsync(new AddonsRequest()));

            var login = await Login(client, email, password);
            // The backend hands out the same token at sign-up and at login; the test relies on
            // that.
            Assert.Equal(created.Result.AuthToken, login.Result.Token);
            Assert.Equal(email, login.Data.User.Email);

            // As the service's hook does after sign-in: later requests are signed with the token.
            client.Token = login.Result.Token.ToSecureString();
            var addons = await client.ExecuteAsync(new AddonsRequest());
            Assert.Equal(email, addons.Data.User.Email);

            // The same email again is a conflict, which the service turns into a sign-in.
            var again = await client.ExecuteAsync(new AccountChallengeRequest());
            // A fresh challenge is fetched for the second attempt rather than reusing the first
            // one.
            var conflict = await Assert.ThrowsAsync<ApiException>(() => client.ExecuteAsync(new CreateAccountRequest(
                new CreateAccountDto("Alice", email, password, again.Result.ChallengeToken, "en"))));
            // The exception carries the server's own status and text, not a generic message.
            Assert.Equal(409, conflict.StatusCode);
            Assert.Equal(AccountApiServer.AccountExistsMessage, conflict.Message);
        }

        [Fact]
        public async Task WrongPasswordGivesTheServersMessage()
        {
            const string email = "bob@example.test";
            var client = NewClient(email);
            var challenge = await client.ExecuteAsync(new AccountChallengeRequest());
            await client.ExecuteAsync(new CreateAccountRequest(
                new CreateAccountDto("Bob", email, "right-Pass-1", challenge.Result.ChallengeToken, "en")));

            // A wrong password makes Login throw; it does not return a failed response.
            var ex = await Assert.ThrowsAsync<ApiException>(() => Login(client, email, "wrong-Pass-1"));
            Assert.Equal(401, ex.StatusCode);
            Assert.Equal(AccountApiServer.WrongCredentialsMessage, ex.Message);
        }
    }
}
