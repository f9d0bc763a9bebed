using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class CleanUpScanSplash : UserControl
    {
        public CleanUpScanSplash()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
