using System.Windows.Controls;

namespace GUI.View.Home
{
    /// <summary>
    /// Logique d'interaction pour MultiScannerStartupProgramsResults.xaml
    /// </summary>
    public partial class MultiScannerStartupProgramsResults : UserControl
    {
        /// <summary>
        /// Loads the XAML layout; the named elements are only usable after this call.
        /// </summary>
        public MultiScannerStartupProgramsResults()
        {
            InitializeComponent();
        }
    }
}
