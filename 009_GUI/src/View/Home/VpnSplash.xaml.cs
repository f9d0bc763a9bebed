using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class VpnSplash : UserControl
    {
        public VpnSplash()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
