using System.Windows.Controls;

namespace GUI.View.Home
{
    public partial class BreachResult : UserControl
    {
        public BreachResult()
        {
            InitializeComponent();
        }
    }
}
