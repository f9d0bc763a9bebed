using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class AdblockSplash : UserControl
    {
        public AdblockSplash()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
