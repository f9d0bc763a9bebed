using System.Windows.Controls;

namespace GUI.View.Inbox.Messages
{
    /// <summary>
    /// Interaction logic for AppUpdateEvent.xaml
    /// </summary>
    public partial class AppUpdateEvent : UserControl
    {
        /// <summary>
        /// A view without behaviour; its content comes from the bound message.
        /// </summary>
        public AppUpdateEvent()
        {
            InitializeComponent();
        }
    }
}
