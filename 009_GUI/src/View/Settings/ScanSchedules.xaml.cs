using System.Windows.Controls;

namespace GUI.View.Settings
{
    public partial class ScanSchedules : UserControl
    {
        public ScanSchedules()
        {
            // InitializeComponent builds the controls declared in this view's XAML.
            InitializeComponent();
        }
    }
}
