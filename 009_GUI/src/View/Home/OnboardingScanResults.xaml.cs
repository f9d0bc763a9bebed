using System.Windows.Controls;

namespace GUI.View.Home
{
    /// <summary>
    /// Logique d'interaction pour OnboardingScanResults.xaml
    /// </summary>
    public partial class OnboardingScanResults : UserControl
    {
        /// <summary>
        /// Builds the visual tree declared in the XAML before the view is shown.
        /// </summary>
        public OnboardingScanResults()
        {
            InitializeComponent();
        }
    }
}
