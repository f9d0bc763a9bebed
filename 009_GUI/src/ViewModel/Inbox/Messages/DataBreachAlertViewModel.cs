/*
 * Builds the view model for an inbox data breach alert. It reads DataBreachAlertData from the
 * message, converts it once to a DataBreachInfo for the DataBreachAlertEvent view and marks the
 * message blue. A locale change is forwarded to that converted breach.
 */
using Ipc.Protos.DataBreach;
using GUI.View.Inbox.Messages;
using GUI.ViewModel.Navigation;
using Ipc.Protos.Inbox;
using Ipc.Protos.Inbox.Model;
using System;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Inbox.Messages
{
    public class DataBreachAlertViewModel : NavigationBarFlyoutMenuItemInboxEntryViewModel
    {
        public DataBreachAlertData ViewData { get; }
        public DataBreachInfo CurrentBreach { get; }

        public DataBreachAlertViewModel(InboxMessage message, Action<InboxMessage>? markAsReadCallback) : base(message, markAsReadCallback, ami.bol.ff())
        {
            View = new LazyUI(() => new DataBreachAlertEvent
            {
                DataContext = this
            });
            ViewData = message.GetViewData<DataBreachAlertData>();
            // The conversion runs once, in the constructor, so CurrentBreach is a snapshot of
            // ViewData taken at that point.
            CurrentBreach = ViewData.ToGrpcDto();
            MessageColour = InboxMessageColour.Blue;
        }

        public override void InvalidateLocale()
        {
            base.InvalidateLocale();
            // CurrentBreach holds its own translatable state, so it has to be refreshed separately
            // from the base class.
            CurrentBreach.InvalidateLocale();
        }
    }
}
