/*
 * Inbox message entry with an icon, title, text, colour, category and detail view. It has a
 * settable read flag, says whether it counts toward the badge, and provides MarkAsBatchRead. It
 * also supplies analytics view info.
 */
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Navigation;

public interface INavigationBarFlyoutInboxMenuItemEntry : INavigationBarFlyoutInboxMenuItem, IAnalyticsTrackView
{
    string Icon { get; }

    Utilizr.Globalisation.ITranslatable Title { get; }

    Utilizr.Globalisation.ITranslatable Text { get; }

    InboxMessageColour MessageColour { get; }

    InboxMessageCategory MessageType { get; }

    LazyUI View { get; }

    bool HasRead { get; set; }

    bool CountForBadge { get; }

    void MarkAsBatchRead();
}
