using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class Vpn : UserControl
    {
        public Vpn()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
