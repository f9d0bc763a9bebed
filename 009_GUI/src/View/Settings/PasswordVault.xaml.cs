using System.Windows.Controls;

namespace GUI.View.Settings
{
    public partial class PasswordVault : UserControl
    {
        public PasswordVault()
        {
            // InitializeComponent builds the controls declared in this view's XAML.
            InitializeComponent();
        }
    }
}
