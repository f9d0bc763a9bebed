using System.Windows.Controls;

namespace GUI.View.Home
{
    /// <summary>
    /// Logique d'interaction pour PasswordLegacyVaultList.xaml
    /// </summary>
    public partial class PasswordLegacyVaultList : UserControl
    {
        /// <summary>
        /// Loads the XAML layout; named elements are null until this call returns.
        /// </summary>
        public PasswordLegacyVaultList()
        {
            InitializeComponent();
        }
    }
}
