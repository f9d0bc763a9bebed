using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class AdblockInstalled : UserControl
    {
        public AdblockInstalled()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
