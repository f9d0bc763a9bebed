using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Utilizr.WPF.Controls.Toggle;

namespace GUI.View.Home
{
    public partial class BreachResult : UserControl
    {
        public BreachResult()
        {
            InitializeComponent();
        }

        // The view model decides the toggle through its check delegate; the box then shows the
        // view model's state again, whether the request succeeded or not.
        private async void SubscribeToggle_Click(object sender, RoutedEventArgs e)
        {
            var toggle = (CheckBox)sender;
            if (toggle.Tag is PreToggledCheckDelegate check)
                await check(toggle.IsChecked == true);
            toggle.GetBindingExpression(ToggleButton.IsCheckedProperty)?.UpdateTarget();
        }
    }
}
