/*
 * One navigation bar button. It has active and enabled flags, an icon, a tooltip, a badge count, a
 * command, an index and a flyout menu. An optional priority view raises a change event that passes
 * the button and the new view. Hooks run around showing and removing UI, and a cursor-key handler
 * returns bool.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

using Utilizr.Globalisation;
using Utilizr.WPF.Util;


namespace GUI.ViewModel.Navigation;

public interface INavigationBarButton
{
    delegate void PropertyViewChangedDelegate(INavigationBarButton button, LazyUI newView);

    event PropertyViewChangedDelegate PriorityViewChanged;

    public delegate bool CursorKeyCommandDelegate(KeyEventArgs args);

    event CursorKeyCommandDelegate CursorKeyCommand;

    bool IsActive { get; set; }

    bool IsEnabled { get; set; }

    string Icon { get; }

    ITranslatable ToolTip { get; }

    int NotificationCount { get; set; }

    ICommand NavigationButtonCommand { get; }

    INavigationBarFlyoutMenu<INavigationBarFlyoutMenuItem> FlyoutMenu { get; }

    LazyUI PriorityView { get; set; }

    Action BeforeUiShown { get; set; }

    Action BeforeUiRemoved { get; set; }

    int Index { get; set; }
}
