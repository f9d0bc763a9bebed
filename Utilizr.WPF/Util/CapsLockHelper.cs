using System;
using System.Windows;
using System.Windows.Input;

namespace Utilizr.WPF.Util
{
    /// <summary>
    /// Tracks the caps lock state of the keyboard and tells when it changes.
    /// </summary>
    public static class CapsLockHelper
    {
        private static bool _initialised;

        public static bool CapsLock { get; private set; }

        public static event Action<bool> CapsLockChanged;

        /// <summary>
        /// Reads the current state and watches key presses in every window of the application.
        /// </summary>
        public static void Initialise()
        {
            if (_initialised)
                return;

            _initialised = true;
            CapsLock = Keyboard.IsKeyToggled(Key.CapsLock);
            EventManager.RegisterClassHandler(typeof(Window), UIElement.PreviewKeyUpEvent, new KeyEventHandler((s, e) => Update()), true);
            EventManager.RegisterClassHandler(typeof(Window), UIElement.GotKeyboardFocusEvent, new KeyboardFocusChangedEventHandler((s, e) => Update()), true);
        }

        private static void Update()
        {
            var capsLock = Keyboard.IsKeyToggled(Key.CapsLock);
            if (capsLock == CapsLock)
                return;

            CapsLock = capsLock;
            CapsLockChanged?.Invoke(capsLock);
        }
    }
}
