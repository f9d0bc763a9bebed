/*
 * Inbox entry for an application update. It reads AppUpdateData from the message, marks the entry
 * red and builds a translated description from the brand display name, the version and a newline.
 * Locale changes re-raise Description and Title so bindings re-read them.
 */
using System;
using Ipc.Protos.Inbox;
using Ipc.Protos.Inbox.Model;
using GUI.ViewModel.Navigation;
using Utilizr.Globalisation;
using Utilizr.Util;
using Utilizr.WPF.Util;
using InboxMessageColour = GUI.ViewModel.Navigation.InboxMessageColour;

namespace GUI.ViewModel.Inbox.Messages
{
    public class AppUpdatedViewModel : NavigationBarFlyoutMenuItemInboxEntryViewModel
    {
        public AppUpdateData ViewData { get; }
        public ITranslatable Description { get; }
        
        public AppUpdatedViewModel(InboxMessage message, 
            System.Action<InboxMessage>? markAsReadCallback) 
            : base(message, markAsReadCallback, G.general_appUpdate)
        {
            View = new LazyUI(() => new GUI.View.Inbox.Messages.AppUpdateEvent {DataContext = this});

            ViewData = message.GetViewData<AppUpdateData>();
            MessageColour = InboxMessageColour.Red;
            // The version comes from the message's view data; the newline argument lets the
            // translated text break across lines.
            Description = L._(G.inbox_update_description, 
                L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName, ViewData.Version, Environment.NewLine));
        }

        public override void InvalidateLocale()
        {
            base.InvalidateLocale();
            
            OnPropertyChanged(new []
            {
                nameof(Description),
                nameof(Title),
            });
        }
    }
}
