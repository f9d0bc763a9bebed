using System.Windows.Controls;

namespace GUI.View.Settings
{
    public partial class GamingMode : UserControl
    {
        public GamingMode()
        {
            InitializeComponent();
        }
    }
}
