using System.Windows.Controls;

namespace GUI.View.Inbox.Messages
{
    /// <summary>
    /// Interaction logic for AppUninstalledEvent.xaml
    /// </summary>
    public partial class AppUninstalledEvent : UserControl
    {
        /// <summary>
        /// A view without behaviour; its content comes from the bound message.
        /// </summary>
        public AppUninstalledEvent()
        {
            InitializeComponent();
        }
    }
}
