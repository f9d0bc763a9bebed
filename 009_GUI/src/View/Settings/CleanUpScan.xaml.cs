using System.Windows.Controls;

namespace GUI.View.Settings
{
    public partial class CleanUpScan : UserControl
    {
        public CleanUpScan()
        {
            // InitializeComponent builds the controls declared in this view's XAML.
            InitializeComponent();
        }
    }
}
