using System.Windows.Controls;

namespace GUI.View.Inbox.Messages
{
    public partial class OnDemandScanDone : UserControl
    {
        public OnDemandScanDone()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
