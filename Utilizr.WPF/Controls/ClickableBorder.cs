using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Utilizr.WPF.Controls
{
    /// <summary>
    /// A border that runs its command when clicked with the left mouse button.
    /// </summary>
    public class ClickableBorder : Border
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            nameof(Command), typeof(ICommand), typeof(ClickableBorder), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            nameof(CommandParameter), typeof(object), typeof(ClickableBorder), new PropertyMetadata(null));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public ClickableBorder()
        {
            // The hand cursor shows that the border can be clicked.
            Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Acts on the button's release. A press on this border beforehand is not required.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            var command = Command;
            // If there is no command or it cannot run, the click stays unhandled and bubbles on to
            // the parents.
            if (command == null || !command.CanExecute(CommandParameter))
                return;

            // Marked handled before running, so parents do not act on the same click.
            e.Handled = true;
            command.Execute(CommandParameter);
        }
    }
}
