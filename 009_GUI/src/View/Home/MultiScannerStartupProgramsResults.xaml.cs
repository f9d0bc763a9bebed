using System.Windows;
using System.Windows.Controls;
using GUI.Model;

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

        /// <summary>
        /// A row's toggle asks its wrapper's check, which changes the program's state through the
        /// service; the box then follows the program's IsEnabled as the service leaves it.
        /// </summary>
        private void StartupProgramToggle_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as FrameworkElement)?.DataContext is StartupProgramWrapper wrapper)
            {
                wrapper.PreToggledCheck(!wrapper.StartupProgram.IsEnabled);
            }
        }
    }
}
