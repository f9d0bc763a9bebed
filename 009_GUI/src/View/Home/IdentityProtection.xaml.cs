using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class IdentityProtection : UserControl
    {
        public IdentityProtection()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
