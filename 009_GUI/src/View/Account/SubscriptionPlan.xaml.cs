using System.Windows.Controls;

namespace GUI.View.Account
{
    public partial class SubscriptionPlan : UserControl
    {
        public SubscriptionPlan()
        {
            // InitializeComponent builds the XAML content; named elements are null until then.
            InitializeComponent();
        }
    }
}
