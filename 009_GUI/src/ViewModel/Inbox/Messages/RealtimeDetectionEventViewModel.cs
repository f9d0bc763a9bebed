/*
 * Inbox entry view model for a real-time antivirus detection. It shows three detail rows built
 * from the message's RealTimeDetectionData payload, and its view is created lazily with this
 * instance as the data context. On a locale change, each row re-translates.
 */
using System.Collections.Generic;
using GUI.Model;
using GUI.View.Inbox.Messages;
using GUI.ViewModel.Navigation;
using Ipc.Protos.Antivirus;
using Ipc.Protos.Inbox;
using Ipc.Protos.Inbox.Model;
using Utilizr.Globalisation;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Inbox.Messages;

public class RealtimeDetectionEventViewModel : NavigationBarFlyoutMenuItemInboxEntryViewModel
{
    public RealTimeDetectionData ViewData { get; }
    public List<InboxDataPoint> Data { get; }

    public RealtimeDetectionEventViewModel(InboxMessage message, System.Action<InboxMessage> markAsReadCallback)
        : base(message, markAsReadCallback, "Scans")
    {
        View = new LazyUI(() => new RealtimeDetectionEvent { DataContext = this });

        ViewData = message.GetViewData<RealTimeDetectionData>();

        // The rows are fixed at construction. The action row shows "Fixed" only for
        // VirusDetectedAction_Fixed, and any other action value shows "Moved to Quarantine".
        Data =
        [
            new InboxDataPoint(L._I("Item"), ViewData.DetectionName),
            new InboxDataPoint(L._I("File path"), ViewData.FileLocation),
            new InboxDataPoint(L._I("Action taken"), ViewData.Action is VirusDetectedAction.VirusDetectedAction_Fixed ? L._I("Fixed") : L._I("Moved to Quarantine"))
        ];
    }

    /// <summary>
    /// Runs the base locale refresh and then has each row re-translate, including the action label
    /// chosen in the constructor.
    /// </summary>
    public override void InvalidateLocale()
    {
        base.InvalidateLocale();

        Data.ForEach(p => p.InvalidateLocale());
    }
}
