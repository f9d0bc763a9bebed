using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class Adblock : UserControl
    {
        public Adblock()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
