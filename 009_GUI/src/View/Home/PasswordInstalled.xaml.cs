using System.Windows.Controls;

namespace GUI.View.Home
{
    /// <summary>
    /// Logique d'interaction pour PasswordInstalled.xaml
    /// </summary>
    public partial class PasswordInstalled : UserControl
    {
        /// <summary>
        /// Builds the visual tree declared in the XAML before the view is shown.
        /// </summary>
        public PasswordInstalled()
        {
            InitializeComponent();
        }
    }
}
