using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class VirusVault : UserControl
    {
        public VirusVault()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
