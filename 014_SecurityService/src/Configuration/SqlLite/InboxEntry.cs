/*
 * Row stored in InboxContext.Messages: an id, a UTC timestamp as a long, a read flag, the message
 * type and that message's view payload as bytes.
 */
using System.Diagnostics;
using System.Text.Json;

namespace SecurityService.Configuration.SqlLite;

[DebuggerDisplay("Id={Id}, TimestampUtc={TimestampUtc}, ViewId={ViewId}, HasRead={HasRead}")]
public class InboxEntry
{
	public int Id { get; set; }

    public long TimestampUtc { get; set; }
	
    public bool HasRead { get; set; }

    public Ipc.Protos.Inbox.InboxMessageType ViewId { get; set; }
    public byte[] ViewData { get; set; }
    /// <summary>
    /// Serialises viewData with the inbox message helper and replaces the stored bytes.
    /// </summary>
    public void SetViewData<T>(T viewData)
    {
        ViewData = Ipc.Protos.Inbox.InboxMessage.CreateViewData(viewData);
    }
}
