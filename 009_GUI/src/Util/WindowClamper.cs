/*
 * Keeps secondary windows pinned to the application's main window, with at most one window per
 * type, tracked in a locked dictionary together with the time each one was clamped. Clamp
 * registers a window and hooks events on both it and the main window. Moving any clamped window
 * moves the main window, and moving the newest one also moves the others. When the main window
 * loads or activates, every clamped window is moved to its position and only the newest is
 * activated; closing the main window closes them all, and closing a clamped window unhooks its
 * handlers and removes its entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace GUI.Util
{
    internal static class WindowClamper
    {
        /// <summary>
        /// Keyed by the window's runtime type, so a second window of the same class cannot be
        /// clamped until the first one has closed.
        /// </summary>
        private static readonly Dictionary<Type, WindowClampInfo> _clampedWindows = [];
        private static readonly object CLAMP_DICT_LOCK = new();

        /// <summary>
        /// Read again on each use, so the handlers act on whichever window is the application's
        /// main window at that moment.
        /// </summary>
        private static Window AttachWindow => Application.Current.MainWindow;

        public static void Clamp(Window clampWindow)
        {
            Clamp(clampWindow, false);
        }

        public static void Clamp(Window clampWindow, bool showClampWindowInTaskBar)
        {
            var clampType = clampWindow.GetType();
            lock (CLAMP_DICT_LOCK)
            {
                // The check and the insert happen under the lock before any event is hooked, so a
                // duplicate type throws and leaves the existing entry and its handlers untouched.
                if (_clampedWindows.ContainsKey(clampType))
                    throw new InvalidOperationException($"Window {clampWindow} is already clamped. A private value has changed");

                _clampedWindows[clampType] = new WindowClampInfo { ClampedWindow = clampWindow, OpenedUtc = DateTime.UtcNow };
            }

            clampWindow.ShowInTaskbar = showClampWindowInTaskBar;

            AttachWindow.Loaded += AttachWindow_Loaded;
            AttachWindow.Closing += AttachWindow_Closing;
            AttachWindow.Activated += AttachWindow_Activated;

            clampWindow.LocationChanged += ClampWindow_LocationChanged;
            clampWindow.Closing += ClampWindow_Closing;
            clampWindow.StateChanged += ClampWindow_StateChanged;

            // When the main window is not yet loaded, AttachWindow_Loaded sets the owner later
            // instead.
            if (AttachWindow.IsLoaded)
                clampWindow.Owner = AttachWindow;

            UpdateLocation(AttachWindow, clampWindow, activate: true);
        }

        private static void ClampWindow_StateChanged(object? sender, EventArgs e)
        {
            if (AttachWindow != null && sender is Window w)
                AttachWindow.WindowState = w.WindowState;
        }

        private static void AttachWindow_Loaded(object sender, RoutedEventArgs e)
        {
            lock (CLAMP_DICT_LOCK)
            {
                foreach (var c in _clampedWindows.Values)
                {
                    c.ClampedWindow.Owner = AttachWindow;
                    // Only the entry with the latest OpenedUtc is activated: of two windows
                    // clamped one after the other, just the second is activated and so ends up in
                    // front.
                    var activate = _clampedWindows.Max(p => p.Value.OpenedUtc) == c.OpenedUtc;
                    UpdateLocation(AttachWindow, c.ClampedWindow, activate);
                }
            }
        }

        private static void AttachWindow_Activated(object? sender, EventArgs e)
        {
            if (sender is not Window window)
                return;

            lock (CLAMP_DICT_LOCK)
            {
                foreach (var c in _clampedWindows.Values)
                {
                    var activate = _clampedWindows.Max(p => p.Value.OpenedUtc) == c.OpenedUtc;
                    UpdateLocation(window, c.ClampedWindow, activate);
                }
            }
        }

        private static void AttachWindow_Closing(object? sender, System.ComponentModel.CancelEventArgs e)
        {
            lock (CLAMP_DICT_LOCK)
            {
                foreach (var c in _clampedWindows.Values)
                    c.ClampedWindow.Close();
            }
        }

        private static void ClampWindow_LocationChanged(object? sender, EventArgs e)
        {
            if (sender is not Window window)
                return;

            // The main window follows the moved window; the main window's own LocationChanged is
            // not hooked, so this move does not loop back.
            UpdateLocation(window, AttachWindow, false);

            lock (CLAMP_DICT_LOCK)
            {
                var activeClampValue = _clampedWindows.Max(p => p.Value.OpenedUtc);
                if (!_clampedWindows.TryGetValue(window.GetType(), out var wci))
                    return;

                // Moving the other clamped windows raises their LocationChanged as well; those
                // re-entrant calls stop here because they are not the newest, so only the newest
                // window moves the rest.
                if (wci.OpenedUtc != activeClampValue)
                    return;

                foreach (var cwi in _clampedWindows.Values)
                {
                    if (cwi.ClampedWindow != window)
                        UpdateLocation(window, cwi.ClampedWindow, false);
                }
            }
        }

        private static void ClampWindow_Closing(object? sender, System.ComponentModel.CancelEventArgs e)
        {
            if (sender is not Window window)
                return;

            AttachWindow.Loaded -= AttachWindow_Loaded;
            AttachWindow.Closing -= AttachWindow_Closing;
            AttachWindow.Activated -= AttachWindow_Activated;

            window.LocationChanged -= ClampWindow_LocationChanged;
            window.Closing -= ClampWindow_Closing;
            window.StateChanged -= ClampWindow_StateChanged;
            // Removing the type frees it for a later Clamp call with a window of the same class.
            lock (CLAMP_DICT_LOCK)
                _clampedWindows.Remove(window.GetType());
        }

        private static void UpdateLocation(Window source, Window target, bool activate)
        {
            // Only the position is copied; size is left as it is, and window state is mirrored
            // separately in ClampWindow_StateChanged.
            target.Top = source.Top;
            target.Left = source.Left;

            if (activate)
                target.Activate();
        }

        /// <summary>
        /// Stored by value in the dictionary; OpenedUtc also marks the newest window, so entries
        /// with equal timestamps would all count as newest.
        /// </summary>
        private struct WindowClampInfo
        {
            public Window ClampedWindow { get; set; }
            public DateTime OpenedUtc { get; set; }
        }
    }
}
