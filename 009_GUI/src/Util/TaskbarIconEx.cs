using System.Windows;
using System.Windows.Controls.Primitives;
using H.NotifyIcon;

namespace GUI
{
    internal static class TaskbarIconEx
    {
        /// <summary>
        /// Shows a balloon the way TrayIcon asks for it. The tray icon places balloons itself, so
        /// the owner window and fluid move are not used; closeOnBalloonClick closes it on a click.
        /// </summary>
        public static void ShowCustomBalloon(this TaskbarIcon taskbarIcon, UIElement balloon, PopupAnimation animation, int? timeout, Window owner, bool fluidMove, bool closeOnBalloonClick)
        {
            taskbarIcon.ShowCustomBalloon(balloon, animation, timeout);
            if (closeOnBalloonClick)
                balloon.PreviewMouseLeftButtonUp += (s, e) => taskbarIcon.CloseBalloon();
        }
    }
}
