using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class BreachNotFound : UserControl
    {
        public BreachNotFound()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
