using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class BreachScan : UserControl
    {
        public BreachScan()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
