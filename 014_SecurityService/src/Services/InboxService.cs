/*
 * Exposes the inbox manager to the client over gRPC: an overview, a stream of messages, and
 * marking messages read one by one or all at once. Every method catches and logs its exceptions
 * instead of failing the call. The client therefore receives an empty overview, a shortened stream
 * or Empty.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Grpc.Core;
using Google.Protobuf.WellKnownTypes;
using Ipc.Protos.Inbox;
using SecurityService.Configuration.IpcDtoHelpers;
using Utilizr.Logging;

namespace SecurityService.Services
{
    public class InboxService : Ipc.Protos.Inbox.Inbox.InboxBase
    {
        private readonly IAppStateProvider _appStateProvider;
        private readonly string _logCat = Telemetry.InboxLogCategory;

        public InboxService(IAppStateProvider appStateProvider)
        {
            _appStateProvider = appStateProvider;
        }

        public override async Task<GetMessagesOverviewResponse> GetMessagesOverview(
            GetMessagesOverviewRequest request,
            ServerCallContext context)
        {
            GetMessagesOverviewResponse result = null;
            try
            {
                result = await _appStateProvider.AppState.InboxManager.GetMessageOverview(request.IsStartup);
            }
            catch (Exception e)
            {
                Log.Exception(_logCat, e, Telemetry.AppName);
            }

            // A failed or null overview is replaced by an empty response.
            return await Task.FromResult(result ?? new GetMessagesOverviewResponse());
        }

        /// <summary>
        /// Streams messages to the user-interface
        /// </summary>
        public override async Task GetMessages(
            GetMessagesRequest request,
            IServerStreamWriter<InboxMessage> responseStream,
            ServerCallContext context)
        {
            try
            {
                // If fetching fails, the outer catch logs it and the stream ends without any
                // messages.
                var messages = await _appStateProvider.AppState.InboxManager.GetMessage(request);

                foreach (var message in messages)
                {
                    try
                    {
                        await responseStream.WriteAsync(message.ToGrpcDto());
                    }
                    catch (Exception e)
                    {
                        // A failed write of one message is logged and the loop moves on to the
                        // next message.
                        Log.Exception(_logCat, e, Telemetry.AppName);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Exception(_logCat, e, Telemetry.AppName);
            }
        }

        public override async Task<Empty> MarkMessageAsRead(MessageReadRequest request, ServerCallContext context)
        {
            try
            {
                var toMarkAsRead = request.MessageIds.ToArray();
                var result = await _appStateProvider.AppState.InboxManager.MarkAllAsRead(toMarkAsRead);
                // The manager returns how many messages it marked. For example, 3 requested ids
                // with 2 marked logs an error, yet the client still gets Empty.
                if (toMarkAsRead.Length != result)
                {
                    Log.Error(_logCat, Telemetry.EntriesMarkAsReadFailed);
                }
            }
            catch (Exception e)
            {
                Log.Exception(_logCat, e, Telemetry.AppName);
            }

            return await Task.FromResult(new Empty());
        }

        public override async Task<Empty> MarkAllAsRead(Empty request, ServerCallContext context)
        {
            try
            {
                var result = await _appStateProvider.AppState.InboxManager.MarkAllAsRead();
                // The log line joins a prefix, the count formatted with MarkedCountFormat, and a
                // suffix.
                Log.Info(_logCat, Telemetry.AllEntriesMarkedAsReadText + result.ToString(Telemetry.MarkedCountFormat) + Telemetry.AllEntriesMarkedAsReadSuffix);
            }
            catch (Exception e)
            {
                Log.Exception(_logCat, e, Telemetry.AppName);
            }

            return await Task.FromResult(new Empty());
        }
    }
}
