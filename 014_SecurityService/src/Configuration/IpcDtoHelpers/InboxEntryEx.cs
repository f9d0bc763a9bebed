/*
 * Converts a stored inbox entry into its IPC message, copying the view data bytes into a new
 * protobuf ByteString.
 */
using Google.Protobuf;
using Ipc.Protos.Inbox;
using SecurityService.Configuration.SqlLite;

namespace SecurityService.Configuration.IpcDtoHelpers
{
	internal static class InboxEntryEx
	{
		internal static InboxMessage ToGrpcDto(this InboxEntry inboxEntry)
		{
			return new InboxMessage
			{
				Id = inboxEntry.Id,
				HasRead = inboxEntry.HasRead,
				TimestampUtc = inboxEntry.TimestampUtc,
				ViewData = ByteString.CopyFrom(inboxEntry.ViewData),
				ViewId = inboxEntry.ViewId
			};
		}
	}
}
