/*
 * Reports each password change in PwdAppTextBox as a bubbling MasterPwdKeyPressed routed event, so
 * ancestors can react to typing.
 */
using System.Windows;
using System.Windows.Controls;

namespace GUI.View.Home
{
    /// <summary>
    /// Logique d'interaction pour PasswordLegacyVaultUnlock.xaml
    /// </summary>
    public partial class PasswordLegacyVaultUnlock : UserControl
    {
        public PasswordLegacyVaultUnlock()
        {
            InitializeComponent();

            // This must come after InitializeComponent, because PwdAppTextBox and dial are null
            // until the markup loads; the event's route starts at dial.
            PwdAppTextBox.PasswordChanged += (s, e) => this.dial.RaiseEvent(new RoutedEventArgs(MasterPwdKeyPressedEvent));
        }

        public static readonly RoutedEvent MasterPwdKeyPressedEvent = EventManager.RegisterRoutedEvent("MasterPwdKeyPressed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PasswordLegacyVaultUnlock));

        /// <summary>
        /// This CLR wrapper lets XAML and code attach handlers by event name.
        /// </summary>
        public event RoutedEventHandler MasterPwdKeyPressed { add { AddHandler(MasterPwdKeyPressedEvent, value); } remove { RemoveHandler(MasterPwdKeyPressedEvent, value); } }
    }
}
