using System.Windows.Controls;

namespace GUI.View.Home
{
    /// <summary>
    /// Logique d'interaction pour UninstallerList.xaml
    /// </summary>
    public partial class UninstallerList : UserControl
    {
        /// <summary>
        /// Builds the visual tree declared in the XAML before the view is shown.
        /// </summary>
        public UninstallerList()
        {
            InitializeComponent();
        }
    }
}
