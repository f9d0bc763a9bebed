using System.Windows.Controls;

namespace GUI.View.Store
{
    /// <summary>
    /// Interaction logic for StoreListing.xaml
    /// </summary>
    public partial class StoreListing : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML for the store listing.
        /// </summary>
        public StoreListing()
        {
            InitializeComponent();
        }
    }
}
