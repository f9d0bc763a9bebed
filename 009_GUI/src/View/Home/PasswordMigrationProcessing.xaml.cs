/*
 * Code-behind with no logic of its own: the constructor only builds the control from its markup.
 */
using System.Windows.Controls;

namespace GUI.View.Home
{
    /// <summary>
    /// Interaction logic for PasswordMigrationProcessing.xaml
    /// </summary>
    public partial class PasswordMigrationProcessing : UserControl
    {
        public PasswordMigrationProcessing()
        {
            InitializeComponent();
        }
    }
}
