using System;
using System.Windows;
using System.Windows.Input;

namespace Utilizr.WPF.Attached
{
    /// <summary>
    /// Lets an element run an action when Escape is pressed inside it.
    /// </summary>
    public static class EscapeKeyBehaviour
    {
        /// <summary>
        /// Turning this on subscribes the element to its own key presses. It is off by default.
        /// </summary>
        public static readonly DependencyProperty EnableEscapeKeyProperty = DependencyProperty.RegisterAttached(
            "EnableEscapeKey", typeof(bool), typeof(EscapeKeyBehaviour), new PropertyMetadata(false, OnEnableEscapeKeyChanged));

        public static readonly DependencyProperty EscapeKeyActionProperty = DependencyProperty.RegisterAttached(
            "EscapeKeyAction", typeof(Action<UIElement>), typeof(EscapeKeyBehaviour), new PropertyMetadata(null));


        public static void SetEnableEscapeKey(this UIElement element, bool value) => element.SetValue(EnableEscapeKeyProperty, value);

        public static Action<UIElement> GetEscapeKeyAction(this UIElement element) => (Action<UIElement>)element.GetValue(EscapeKeyActionProperty);

        public static void SetEscapeKeyAction(this UIElement element, Action<UIElement> value) => element.SetValue(EscapeKeyActionProperty, value);

        private static void OnEnableEscapeKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not UIElement element)
                return;

            // The handler is always removed first. Setting true twice then adds only one handler,
            // and setting false leaves none.
            element.PreviewKeyDown -= Element_PreviewKeyDown;
            if ((bool)e.NewValue)
                element.PreviewKeyDown += Element_PreviewKeyDown;
        }

        private static void Element_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Runs in the preview stage, before the focused child gets Escape. Other keys pass
            // through untouched.
            if (e.Key != Key.Escape || sender is not UIElement element)
                return;

            var action = element.GetEscapeKeyAction();
            if (action == null)
                return;

            // Escape is marked handled only when an action exists. Without an action, Escape still
            // reaches other handlers.
            e.Handled = true;
            action(element);
        }
    }
}
