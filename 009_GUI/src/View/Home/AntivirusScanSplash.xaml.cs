using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class AntivirusScanSplash : UserControl
    {
        public AntivirusScanSplash()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
