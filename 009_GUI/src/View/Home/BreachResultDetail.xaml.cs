using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class BreachResultDetail : UserControl
    {
        public BreachResultDetail()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
