/*
 * Flyout menu contract. TMenuItem is covariant (out), so a menu of a derived item type converts to
 * INavigationBarFlyoutMenu<INavigationBarFlyoutMenuItem>. Because a covariant parameter cannot
 * appear as an input, SetActiveMenuItem takes the base item type rather than TMenuItem.
 */
using System.Collections.Generic;

using Utilizr.Globalisation;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Navigation;
     
public interface INavigationBarFlyoutMenu<out TMenuItem> where TMenuItem : INavigationBarFlyoutMenuItem
{
    event NavigationFlyoutMenuItemChangedDelegate ActiveMenuItemChanged;

    ITranslatable FlyoutMenuTitle { get; }

    LazyUI FlyoutMenuUI { get; }

    IEnumerable<TMenuItem> FlyoutMenuItems { get; }

    TMenuItem ActiveMenuItem { get; }

    void SetActiveMenuItem(INavigationBarFlyoutMenuItem menuItem);

    void BeforeFlyoutMenuChanging();
}
