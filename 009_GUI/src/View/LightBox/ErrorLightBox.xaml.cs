/*
 * A lightbox control whose title, message, button labels, button icon and two commands are all
 * dependency properties, so the host sets them in markup or code. Its XAML binds to them through
 * its DataContext, which the constructor points at the control itself. The text properties are
 * ITranslatable values, so the displayed strings come from the localisation layer and not from
 * fixed text. Every property defaults to null, so any label or command the host leaves unset stays
 * empty in the UI.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GUI.ViewModel.LightBox;
using Utilizr.Globalisation;
using Utilizr.WPF;

namespace GUI.View.LightBox
{
    /// <summary>
    /// Interaction logic for ErrorLightBox.xaml
    /// </summary>
    public partial class ErrorLightBox
    {
        /// <summary>
        /// Bound to the main button; with the default null, that button has no command to run.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof (ICommand), typeof (ErrorLightBox), new PropertyMetadata(null));

        public ICommand Command
        {
            get { return (ICommand) GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Bound to the cancel button, paired with CancelButtonText; null by default.
        /// </summary>
        public static readonly DependencyProperty CancelCommandProperty =
            DependencyProperty.Register("CancelCommand", typeof(ICommand), typeof(ErrorLightBox), new PropertyMetadata(null));

        public ICommand CancelCommand
        {
            get { return (ICommand)GetValue(CancelCommandProperty); }
            set { SetValue(CancelCommandProperty, value); }
        }

        /// <summary>
        /// The field is named TitleProprety but registers the property "Title", and the Title
        /// wrapper reads and writes through this field.
        /// </summary>
        public static readonly DependencyProperty TitleProprety =
            DependencyProperty.Register("Title", typeof (ITranslatable), typeof (ErrorLightBox), new PropertyMetadata(null));

        public ITranslatable Title
        {
            get { return (ITranslatable) GetValue(TitleProprety); }
            set { SetValue(TitleProprety, value); }
        }

        public static readonly DependencyProperty MessageProprety =
            DependencyProperty.Register("Message", typeof(ITranslatable), typeof(ErrorLightBox), new PropertyMetadata(null));

        public ITranslatable Message
        {
            get { return (ITranslatable)GetValue(MessageProprety); }
            set { SetValue(MessageProprety, value); }
        }

        public static readonly DependencyProperty ButtonTextProprety =
            DependencyProperty.Register("ButtonText", typeof (ITranslatable), typeof (ErrorLightBox), new PropertyMetadata(null));

        public ITranslatable ButtonText
        {
            get { return (ITranslatable) GetValue(ButtonTextProprety); }
            set { SetValue(ButtonTextProprety, value); }
        }

        public static readonly DependencyProperty CancelButtonTextProprety =
            DependencyProperty.Register("CancelButtonText", typeof(ITranslatable), typeof(ErrorLightBox), new PropertyMetadata(null));

        public ITranslatable CancelButtonText
        {
            get { return (ITranslatable)GetValue(CancelButtonTextProprety); }
            set { SetValue(CancelButtonTextProprety, value); }
        }

        /// <summary>
        /// Registered with nameof, so renaming the ButtonIcon property also renames the
        /// registration.
        /// </summary>
        public static readonly DependencyProperty ButtonIconProperty =
            DependencyProperty.Register(nameof(ButtonIcon), typeof(string), typeof(ErrorLightBox), new PropertyMetadata((PropertyChangedCallback)null));

        public string ButtonIcon
        {
            get { return (string)GetValue(ButtonIconProperty); }
            set { SetValue(ButtonIconProperty, value); }
        }

        public ErrorLightBox()
        {
            InitializeComponent();
            // Setting the DataContext to the control makes XAML bindings resolve against these
            // dependency properties. It runs after InitializeComponent, so it replaces any
            // DataContext the markup set on the root.
            DataContext = this;
        }
    }
}
