using System.Windows.Controls;

namespace GUI.View.Home
{
    /// <summary>
    /// Logique d'interaction pour Uninstaller.xaml
    /// </summary>
    public partial class Uninstaller : UserControl
    {
        /// <summary>
        /// Loads the XAML layout for this view before it is used.
        /// </summary>
        public Uninstaller()
        {
            InitializeComponent();
        }
    }
}
