using System.Threading.Tasks;
using DorveNia.Api;
using DorveNia.Api.Requests;
using FrontEnd.Tests.StandIns;
using Xunit;

namespace FrontEnd.Tests.Account
{
    public partial class SSApiClientTests
    {
        [Fact]
        public async Task ForcedAccountRefreshIsSentAndAnswered()
        {
            var client = NewClient(null);
            await AccountBackend.SignUp(client);

            // As the service asks for the account when a refresh is forced.
            var user = await client.ExecuteAsync(new UserRequest { ForceFresh = true });

            Assert.Equal(client.EmailAddress, user.Data.User.Email);
        }
    }
}
