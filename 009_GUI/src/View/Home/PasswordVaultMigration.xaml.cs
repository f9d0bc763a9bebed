using System.Windows.Controls;

namespace GUI.View.Home
{
    /// <summary>
    /// Logique d'interaction pour PasswordVaultMigration.xaml
    /// </summary>
    public partial class PasswordVaultMigration : UserControl
    {
        /// <summary>
        /// Loads the XAML layout; named elements are null until this call returns.
        /// </summary>
        public PasswordVaultMigration()
        {
            InitializeComponent();
        }
    }
}
