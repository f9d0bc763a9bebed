using System.Windows.Input;

namespace Utilizr.WPF.Util
{
    /// <summary>
    /// Remembers whether the user's last input came from the keyboard (rather than the mouse,
    /// touch or a stylus), e.g. to show focus only to keyboard users.
    /// </summary>
    public static class InputTracker
    {
        private static bool _lastInputWasKeyboard;

        static InputTracker()
        {
            InputManager.Current.PreProcessInput += (s, e) =>
            {
                switch (e.StagingItem.Input)
                {
                    case KeyboardEventArgs:
                        _lastInputWasKeyboard = true;
                        break;
                    case MouseEventArgs:
                    case TouchEventArgs:
                    case StylusEventArgs:
                        _lastInputWasKeyboard = false;
                        break;
                }
            };
        }

        public static bool LastInputWasKeyboard => _lastInputWasKeyboard;
    }
}
