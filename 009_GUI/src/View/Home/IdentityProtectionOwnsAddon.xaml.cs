using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class IdentityProtectionOwnsAddon : UserControl
    {
        public IdentityProtectionOwnsAddon()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
