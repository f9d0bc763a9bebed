using System.Windows.Controls;

namespace GUI.View.Home
{
    /// <summary>
    /// Logique d'interaction pour MultiScannerJunkResults.xaml
    /// </summary>
    public partial class MultiScannerJunkResults : UserControl
    {
        /// <summary>
        /// Loads the XAML layout; named elements are null until this call returns.
        /// </summary>
        public MultiScannerJunkResults()
        {
            InitializeComponent();
        }
    }
}
