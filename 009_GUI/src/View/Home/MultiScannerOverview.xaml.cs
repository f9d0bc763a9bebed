using System.Windows.Controls;

namespace GUI.View.Home
{
    /// <summary>
    /// Logique d'interaction pour MultiScannerOverview.xaml
    /// </summary>
    public partial class MultiScannerOverview : UserControl
    {
        /// <summary>
        /// Builds the visual tree declared in the XAML before the view is shown.
        /// </summary>
        public MultiScannerOverview()
        {
            InitializeComponent();
        }
    }
}
