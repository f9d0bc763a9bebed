using System.Windows.Controls;

namespace GUI.View.Inbox.Messages
{
    public partial class MonthlyRoundUp : UserControl
    {
        public MonthlyRoundUp()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
