using System.Windows.Controls;

namespace GUI.View.Inbox.Messages
{
    public partial class RealtimeDetectionEvent : UserControl
    {
        public RealtimeDetectionEvent()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
