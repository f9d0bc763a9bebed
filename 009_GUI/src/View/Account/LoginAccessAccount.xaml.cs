using System.Windows.Controls;

namespace GUI.View.Account
{
    public partial class LoginAccessAccount : UserControl
    {
        public LoginAccessAccount()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
