using System;
using System.Runtime.InteropServices;

namespace GUI.Util
{
    /// <summary>
    /// The Windows messages and user32 calls the GUI uses directly.
    /// </summary>
    internal static class NativeMethods
    {
        public const int WM_SETTINGCHANGE = 0x001A;

        /// <summary>
        /// Nearest monitor, so a window lying off every screen is still measured against one.
        /// </summary>
        private const uint MONITOR_DEFAULTTONEAREST = 2;

        /// <summary>
        /// Sequential layout keeps the field order the user32 calls write into.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MONITORINFO
        {
            public int cbSize;
            public RECT rcMonitor;
            public RECT rcWork;
            public uint dwFlags;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern IntPtr GetShellWindow();

        [DllImport("user32.dll")]
        private static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags);

        [DllImport("user32.dll")]
        private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO lpmi);

        /// <summary>
        /// True when the foreground window (not the desktop or shell) covers its whole monitor.
        /// </summary>
        public static bool IsForegroundWindowFullScreen()
        {
            var hwnd = GetForegroundWindow();
            // The desktop and the shell window cover the whole monitor, so without this check they
            // would count as full-screen apps.
            if (hwnd == IntPtr.Zero || hwnd == GetShellWindow() || hwnd == GetDesktopWindow())
                return false;

            if (!GetWindowRect(hwnd, out var rect))
                return false;

            // GetMonitorInfo needs cbSize set to the struct size first, or the call fails and this
            // returns false.
            var info = new MONITORINFO { cbSize = Marshal.SizeOf<MONITORINFO>() };
            if (!GetMonitorInfo(MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST), ref info))
                return false;

            // Uses <= and >= so a window larger than the monitor still counts. On a monitor of
            // 0,0,1920,1080, a window at -8,-8,1928,1088 is full-screen. rcMonitor includes the
            // taskbar, so a window that only fills the work area is not.
            return rect.Left <= info.rcMonitor.Left && rect.Top <= info.rcMonitor.Top
                && rect.Right >= info.rcMonitor.Right && rect.Bottom >= info.rcMonitor.Bottom;
        }
    }
}
