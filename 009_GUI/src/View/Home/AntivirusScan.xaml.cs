using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class AntivirusScan : UserControl
    {
        public AntivirusScan()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
