using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class BreachScanSplash : UserControl
    {
        public BreachScanSplash()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
