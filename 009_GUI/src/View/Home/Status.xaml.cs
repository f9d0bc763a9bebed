using System.Windows.Controls;

namespace GUI.View.Home
{
    /// <summary>
    /// Logique d'interaction pour Status.xaml
    /// </summary>
    public partial class Status : UserControl
    {
        /// <summary>
        /// Loads the XAML layout for this view before it is used.
        /// </summary>
        public Status()
        {
            InitializeComponent();
        }
    }
}
