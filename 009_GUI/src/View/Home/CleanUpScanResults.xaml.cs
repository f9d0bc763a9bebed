using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class CleanUpScanResults : UserControl
    {
        public CleanUpScanResults()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
