using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class VirusVaultList : UserControl
    {
        public VirusVaultList()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
