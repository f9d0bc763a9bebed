using System.Windows.Controls;

namespace GUI.View.Inbox.Messages
{
    public partial class CleanUpScanDone : UserControl
    {
        public CleanUpScanDone()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
