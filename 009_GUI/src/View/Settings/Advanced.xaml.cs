using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Utilizr.WPF.Controls.Toggle;

namespace GUI.View.Settings
{
    public partial class Advanced : UserControl
    {
        public Advanced()
        {
            InitializeComponent();
        }

        private void PreToggled_Click(object sender, RoutedEventArgs e) => AskPreToggledCheck(sender);

        /// <summary>
        /// A toggle whose Tag holds its view model's PreToggledCheckDelegate keeps its new state only
        /// when the delegate (which saves the setting) returns true; otherwise it goes back.
        /// </summary>
        internal static async void AskPreToggledCheck(object sender)
        {
            var toggle = (ToggleButton)sender;
            var newState = toggle.IsChecked == true;
            if (toggle.Tag is not PreToggledCheckDelegate check || !await check(newState))
                toggle.SetCurrentValue(ToggleButton.IsCheckedProperty, !newState);
        }
    }
}
