using System.Windows.Controls;

namespace GUI.View.Settings
{
    public partial class AllowList : UserControl
    {
        public AllowList()
        {
            // InitializeComponent builds the controls declared in this view's XAML.
            InitializeComponent();
        }
    }
}
