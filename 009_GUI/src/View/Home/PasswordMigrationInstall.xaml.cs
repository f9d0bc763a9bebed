using System.Windows.Controls;

namespace GUI.View.Home
{
    /// <summary>
    /// Interaction logic for PasswordMigrationInstall.xaml
    /// </summary>
    public partial class PasswordMigrationInstall : UserControl
    {
        /// <summary>
        /// Loads the XAML layout; named elements are null until this call returns.
        /// </summary>
        public PasswordMigrationInstall()
        {
            InitializeComponent();
        }
    }
}
