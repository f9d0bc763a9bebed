using System.Windows.Controls;

namespace GUI.View.Home
{
    /// <summary>
    /// Interaction logic for PasswordMigrationUnlock.xaml
    /// </summary>
    public partial class PasswordMigrationUnlock : UserControl
    {
        /// <summary>
        /// Loads the XAML layout; named elements are null until this call returns.
        /// </summary>
        public PasswordMigrationUnlock()
        {
            InitializeComponent();
        }
    }
}
