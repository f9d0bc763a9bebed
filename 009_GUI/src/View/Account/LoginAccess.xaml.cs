using System.Windows.Controls;

namespace GUI.View.Account
{
    public partial class LoginAccess : UserControl
    {
        public LoginAccess()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
