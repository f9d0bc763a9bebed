using System;
using System.IO;
using System.Threading.Tasks;
using Brand;
using DorveNia.Api;
using DorveNia.Api.Requests;
using FrontEnd.Tests.StandIns;
using metric_geezer;
using Newtonsoft.Json.Linq;
using SecurityService.Util;
using Xunit;

namespace FrontEnd.Tests.Metrics
{
    public partial class MetricGeezerTests
    {
        [Fact]
        public async Task EventsOfAnAccountFromTheBackendGoOutAsSignedIn()
        {
            var dir = Path.Combine(Path.GetTempPath(), "metrics-account-" + Guid.NewGuid().ToString("N"));
            using var api = AccountBackend.Start(Path.Combine(dir, "accounts.json"));
            // The trailing slash is trimmed from the base URL before it goes to the client.
            var client = new SSApiClient(api.BaseUrl.TrimEnd('/'), null, null, "hw-test", SSAppVersion.Version);
            await AccountBackend.SignUp(client);
            // The id the backend assigned at sign-up, so the status set below matches a real
            // account.
            var user = (await client.ExecuteAsync(new UserRequest())).IData.User;
            StartGeezer();

            // As the service hands on the account it keeps (its id is the one the backend sent).
            AnalyticsHelper.SetUserStatus(true, new Ipc.Protos.SSApp.Account { Id = user.Id });
            MetricGeezer.Send(f => f.OnLifeOpen("tests"));

            // Only the authed property is checked; the other event fields are covered by
            // SentEventArrivesAsCollectRequestJson.
            var body = JObject.Parse(_server.NextRequest("POST", TimeSpan.FromSeconds(15)).Body);
            Assert.Equal("authed", (string)body["user_properties"]["authed"]["value"]);
            Directory.Delete(dir, true);
        }
    }
}
