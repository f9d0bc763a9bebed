/*
 * Code-behind that only loads the markup for the empty inbox view.
 */
using System.Windows.Controls;

namespace GUI.View.Inbox
{
    public partial class InboxEmpty
    {
        public InboxEmpty()
        {
            InitializeComponent();
        }
    }
}
