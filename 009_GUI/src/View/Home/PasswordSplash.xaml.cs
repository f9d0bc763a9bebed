using System.Windows.Controls;

namespace GUI.View.Home
{
    /// <summary>
    /// Logique d'interaction pour PasswordSplash.xaml
    /// </summary>
    public partial class PasswordSplash : UserControl
    {
        /// <summary>
        /// Builds the visual tree declared in the XAML before the view is shown.
        /// </summary>
        public PasswordSplash()
        {
            InitializeComponent();
        }
    }
}
