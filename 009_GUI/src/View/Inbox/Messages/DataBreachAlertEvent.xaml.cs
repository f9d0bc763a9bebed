using System.Windows.Controls;

namespace GUI.View.Inbox.Messages
{
    public partial class DataBreachAlertEvent : UserControl
    {
        public DataBreachAlertEvent()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
