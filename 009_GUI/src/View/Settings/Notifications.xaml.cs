using System.Windows.Controls;

namespace GUI.View.Settings
{
    public partial class Notifications : UserControl
    {
        public Notifications()
        {
            // InitializeComponent builds the controls declared in this view's XAML.
            InitializeComponent();
        }
    }
}
