using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class AntivirusScanResults : UserControl
    {
        public AntivirusScanResults()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
