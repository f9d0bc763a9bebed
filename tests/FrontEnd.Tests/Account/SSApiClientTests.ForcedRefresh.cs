using System.Threading.Tasks;
using DorveNia.Api;
using DorveNia.Api.Requests;
using Utilizr.Extensions;
using Xunit;

namespace FrontEnd.Tests.Account
{
    public partial class SSApiClientTests
    {
        [Fact]
        public async Task ForcedAccountRefreshIsSentAndAnswered()
        {
            const string email = "carol@example.test";
            var client = NewClient(email);
            var challenge = await client.ExecuteAsync(new AccountChallengeRequest());
            var created = await client.ExecuteAsync(new CreateAccountRequest(
                new CreateAccountDto("Carol", email, "s3cret-Pass", challenge.Result.ChallengeToken, "en")));
            client.Token = created.Result.AuthToken.ToSecureString();

            // As the service asks for the account when a refresh is forced.
            var user = await client.ExecuteAsync(new UserRequest { ForceFresh = true });

            Assert.Equal(email, user.Data.User.Email);
        }
    }
}
