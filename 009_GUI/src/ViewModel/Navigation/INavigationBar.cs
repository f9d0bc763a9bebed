/*
 * Navigation bar state: root buttons, the active button and active flyout item, the shown view,
 * the parent window, and a settable enabled flag.
 */
using System.Collections.Generic;
using System.Windows;

using Utilizr.WPF.Util;

namespace GUI.ViewModel.Navigation;

public interface INavigationBar
{
    List<INavigationBarButton> RootButtons { get; }

    INavigationBarButton ActiveNavigationButton { get; set; }

    INavigationBarFlyoutMenuItem ActiveNavigationFlyoutMenuItem { get; set; }

    LazyUI CurrentView { get; set; }

    Window ParentWindow { get; }

    bool IsNavigationBarEnabled { get; set; }
}
