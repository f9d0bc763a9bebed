using System.Windows.Controls;

namespace GUI.View.Home
{
    /// <summary>
    /// Logique d'interaction pour Password.xaml
    /// </summary>
    public partial class Password : UserControl
    {
        /// <summary>
        /// Loads the XAML layout for this view before it is used.
        /// </summary>
        public Password()
        {
            InitializeComponent();
        }
    }
}
