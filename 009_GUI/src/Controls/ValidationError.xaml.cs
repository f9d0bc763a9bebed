/*
 * A UserControl that shows a translatable error message and can expose a command with a parameter.
 * All three values are dependency properties that default to null. The constructor makes
 * LayoutRoot's DataContext this control, so the XAML inside binds straight to Error, Command and
 * CommandParameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Utilizr.Globalisation;

namespace GUI.Controls
{
    public partial class ValidationError : UserControl
    {
        /// <summary>
        /// Holds an ITranslatable rather than a string, so the XAML can render the text in the
        /// current language.
        /// </summary>
        public static readonly DependencyProperty ErrorProperty =
            DependencyProperty.Register(nameof(Error),
                typeof(ITranslatable),
                typeof(ValidationError),
                new PropertyMetadata(null));

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command),
                typeof(ICommand),
                typeof(ValidationError),
                new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register(nameof(CommandParameter),
                typeof(object),
                typeof(ValidationError),
                new PropertyMetadata(null));

    public ITranslatable Error
    {
        get => (ITranslatable) GetValue(ErrorProperty);
        set => SetValue(ErrorProperty, value);
    }

    public ICommand Command
    {
        get => (ICommand) GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public object CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    public ValidationError()
    {
        InitializeComponent();

        // Only LayoutRoot's subtree sees this object as its DataContext; the control itself keeps
        // the DataContext it inherits.
        LayoutRoot.DataContext = this;

        }
    }
}
