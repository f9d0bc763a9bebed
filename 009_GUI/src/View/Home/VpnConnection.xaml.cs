using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class VpnConnection : UserControl
    {
        public VpnConnection()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
