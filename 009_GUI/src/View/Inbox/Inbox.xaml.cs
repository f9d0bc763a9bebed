using System.Windows.Controls;

namespace GUI.View.Inbox
{
    /// <summary>
    /// Interaction logic for Inbox.xaml
    /// </summary>
    public partial class Inbox : UserControl
    {
        /// <summary>
        /// A view without behaviour; the messages come from the bound data context.
        /// </summary>
        public Inbox()
        {
            InitializeComponent();
        }
    }
}
