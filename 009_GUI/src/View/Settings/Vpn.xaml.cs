using System.Windows.Controls;

namespace GUI.View.Settings
{
    public partial class Vpn : UserControl
    {
        public Vpn()
        {
            InitializeComponent();
        }
    }
}
