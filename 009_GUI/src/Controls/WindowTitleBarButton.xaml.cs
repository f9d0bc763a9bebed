/*
 * Holds a ButtonMode that defaults to Close, plus a Command and CommandParameter, all as
 * dependency properties so a host can bind them. Its layout root uses the control as data context
 * to reach them.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Utilizr.WPF;

namespace GUI.Controls
{
    /// <summary>
    /// Interaction logic for WindowTitleBarButton.xaml
    /// </summary>
    public partial class WindowTitleBarButton : UserControl
    {
        
        public static readonly DependencyProperty ButtonModeProperty = DependencyProperty.Register(
            "ButtonMode",
            typeof(WindowTitleBarButtonMode),
            typeof(WindowTitleBarButton),
            new PropertyMetadata(WindowTitleBarButtonMode.Close));
        public WindowTitleBarButtonMode ButtonMode
        {
            get => (WindowTitleBarButtonMode)GetValue(ButtonModeProperty);
            set => SetValue(ButtonModeProperty, value);
        }

        /// <summary>
        /// Registered without metadata, so Command and CommandParameter stay null until set or
        /// bound.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(WindowTitleBarButton));
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(WindowTitleBarButton));
        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public WindowTitleBarButton()
        {
            InitializeComponent();
            // Only LayoutRoot gets this control as data context, so bindings the host places on
            // the control itself still resolve against the host's context.
            LayoutRoot.DataContext = this;
        }
    }
}
