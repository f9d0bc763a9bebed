using System.Windows.Controls;

namespace GUI.View.Home
{
    /// <summary>
    /// Logique d'interaction pour UninstallerSplash.xaml
    /// </summary>
    public partial class UninstallerSplash : UserControl
    {
        /// <summary>
        /// Builds the visual tree declared in the XAML before the view is shown.
        /// </summary>
        public UninstallerSplash()
        {
            InitializeComponent();
        }
    }
}
