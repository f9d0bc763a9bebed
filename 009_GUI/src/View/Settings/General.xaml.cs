using System.Windows.Controls;

namespace GUI.View.Settings
{
    public partial class General : UserControl
    {
        public General()
        {
            // InitializeComponent builds the controls declared in this view's XAML.
            InitializeComponent();
        }
    }
}
