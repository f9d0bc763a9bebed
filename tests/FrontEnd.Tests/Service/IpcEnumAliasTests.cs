using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf;
using Grpc.Core;
using Ipc.Protos.DataBreach;
using Ipc.Protos.Inbox;
using Ipc.Protos.SSApp;
using SecurityService;
using Xunit;

namespace FrontEnd.Tests.Service
{
    /// <summary>
    /// Messages the service sends under its own enum names reach the app as the names the app
    /// reads (members the IPC enums hold as aliases of one another).
    /// </summary>
    [Collection(FrontEnd.Tests.Utilizr.UtilizrGlobals.Name)]
    public class IpcEnumAliasTests
    {
        [Fact]
        public async Task DueScansAndDataBreachAlertsReachTheAppAsItsOwnKinds()
        {
            await using var host = await ServiceHost.StartAsync();
            var sent = new List<SubscribeResponse>();
            host.AppState.QueueSubscriptionResponse += (response, _) => sent.Add(response);

            // The handlers of the scheduler's clean-up and quick scan triggers, as AppState wires them.
            foreach (var trigger in new[] { "OnTriggerScan", "OnTriggerCustomScan" })
                typeof(AppState).GetMethod(trigger, BindingFlags.Instance | BindingFlags.NonPublic)!
                    .Invoke(host.AppState, new object[] { host.AppState, new TriggerScanEventArgs(new ScheduledScanTarget(), false) });
            var received = sent.Select(r => SubscribeResponse.Parser.ParseFrom(r.ToByteArray()).ScheduledScanDue.ScanType);
            Assert.Equal(new[] { ScheduleScanType.CleanUpScan, ScheduleScanType.AntivirusScan }, received);

            host.AppState.InboxManager.OnNewDataBreachAlerts(new List<DataBreachInfo> { new DataBreachInfo { Id = 7, Title = "Example" } });
            var inbox = new Inbox.InboxClient(host.Channel);
            var messages = new List<InboxMessage>();
            using var call = inbox.GetMessages(new GetMessagesRequest { MaxMessageCount = 50 });
            while (await call.ResponseStream.MoveNext(CancellationToken.None))
                messages.Add(call.ResponseStream.Current);
            Assert.Contains(messages, m => m.ViewId == InboxMessageType.DataBreachFound);
        }
    }
}
