/*
 * Inbox entry for an uninstalled application. It reads UninstalledAppData from the message, marks
 * the entry red and builds three label/value rows for its view. The view is created lazily with
 * this object as its data context, and locale changes are passed on to each row.
 */
using System.Collections.Generic;
using GUI.Model;
using GUI.ViewModel.Navigation;
using Ipc.Protos.Inbox;
using Ipc.Protos.Inbox.Model;
using Utilizr.Globalisation;
using Utilizr.WPF.Util;
using InboxMessageColour = GUI.ViewModel.Navigation.InboxMessageColour;

namespace GUI.ViewModel.Inbox.Messages
{
    public class AppUninstalledViewModel : NavigationBarFlyoutMenuItemInboxEntryViewModel
    {
        public UninstalledAppData ViewData { get; }
        public List<InboxDataPoint> Data { get; }

        public AppUninstalledViewModel(InboxMessage message, 
            System.Action<InboxMessage>? markAsReadCallback) 
            : base(message, markAsReadCallback, G.general_appUpdate)
        {
            View = new LazyUI(() => new GUI.View.Inbox.Messages.AppUninstalledEvent {DataContext = this});

            ViewData = message.GetViewData<UninstalledAppData>();
            MessageColour = InboxMessageColour.Red;
            
            // An empty install date or install size shows G.none in place of the value.
            Data = new List<InboxDataPoint>
            {
                new(L._(G.general_appName), ViewData.ApplicationName),
                new(L._(G.inbox_uninstall_lastUsed), string.IsNullOrEmpty(ViewData.InstallDate)? G.none : ViewData.InstallDate),
                new(L._(G.enterprisePasswordManager_storageUsage), string.IsNullOrEmpty(ViewData.InstallSize) ? G.none : ViewData.InstallSize),
            };
        }
        
        public override void InvalidateLocale()
        {
            base.InvalidateLocale();

            Data.ForEach(p => p.InvalidateLocale());
        }
    }
}
