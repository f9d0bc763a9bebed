using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class CleanUpScan : UserControl
    {
        public CleanUpScan()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
