using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using AccountApi;
using DorveNia.Api;
using DorveNia.Api.Requests;
using Utilizr.Extensions;

namespace FrontEnd.Tests.StandIns
{
    /// <summary>
    /// The account backend stand-in on a free port of 127.0.0.1, and accounts made on it as the app
    /// makes them.
    /// </summary>
    public static class AccountBackend
    {
        public static AccountApiServer Start(string dataFile)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new AccountApiServer(port, dataFile);
            server.Start();
            return server;
        }

        /// <summary>
        /// Makes a new account through the client, as the app signs up, and signs the client in to it.
        /// </summary>
        public static async Task SignUp(SSApiClient client)
        {
            var email = Guid.NewGuid().ToString("N") + "@example.test";
            var challenge = await client.ExecuteAsync(new AccountChallengeRequest());
            var created = await client.ExecuteAsync(new CreateAccountRequest(new CreateAccountDto("Alice", email, "s3cret-Pass", challenge.Result.ChallengeToken, "en")));
            client.EmailAddress = email;
            client.Token = created.Result.AuthToken.ToSecureString();
            client.HardwareId = "hw-test";
        }
    }
}
