using System.Windows;
using System.Windows.Controls;

namespace GUI.View.Settings
{
    public partial class GamingMode : UserControl
    {
        public GamingMode()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This uses the same check as Advanced, so a refused save flips the toggle back.
        /// </summary>
        private void PreToggled_Click(object sender, RoutedEventArgs e) => Advanced.AskPreToggledCheck(sender);
    }
}
