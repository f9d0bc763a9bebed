using System.Windows.Controls;

namespace GUI.View.Settings
{
    public partial class Advanced : UserControl
    {
        public Advanced()
        {
            InitializeComponent();
        }
    }
}
