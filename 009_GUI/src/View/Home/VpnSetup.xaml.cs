using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class VpnSetup : UserControl
    {
        public VpnSetup()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
