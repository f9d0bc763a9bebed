/*
 * Declares two title bar enums: the set of buttons shown, and a single button's mode.
 */
namespace GUI.Controls
{
    public enum WindowTitleBarButtonState { CloseMinimiseMaximise, CloseOnly }
    public enum WindowTitleBarButtonMode { Close, Minimise }
}
