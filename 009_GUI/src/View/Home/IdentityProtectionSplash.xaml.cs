using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class IdentityProtectionSplash : UserControl
    {
        public IdentityProtectionSplash()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
