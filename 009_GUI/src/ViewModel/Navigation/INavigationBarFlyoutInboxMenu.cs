/*
 * Inbox flyout menu that exposes its filter headers and a settable selected InboxFilterType.
 */
using System.Collections.Generic;
using GUI.Model;

namespace GUI.ViewModel.Navigation;

public interface INavigationBarFlyoutInboxMenu : INavigationBarFlyoutMenu<INavigationBarFlyoutInboxMenuItem>
{
    IEnumerable<InboxFilterHeader> Filters { get; }

    InboxFilterType SelectedFilter { get; set; }
}
