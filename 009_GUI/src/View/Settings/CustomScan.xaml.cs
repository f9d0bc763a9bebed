using System.Windows.Controls;

namespace GUI.View.Settings
{
    public partial class CustomScan : UserControl
    {
        public CustomScan()
        {
            // InitializeComponent builds the controls declared in this view's XAML.
            InitializeComponent();
        }
    }
}
