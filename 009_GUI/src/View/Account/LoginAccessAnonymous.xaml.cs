using System.Windows.Controls;

namespace GUI.View.Account
{
    public partial class LoginAccessAnonymous : UserControl
    {
        public LoginAccessAnonymous()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
