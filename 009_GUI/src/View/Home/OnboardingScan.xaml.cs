using System.Windows.Controls;

namespace GUI.View.Home
{
    /// <summary>
    /// Logique d'interaction pour OnboardingScan.xaml
    /// </summary>
    public partial class OnboardingScan : UserControl
    {
        /// <summary>
        /// Builds the visual tree declared in the XAML before the view is shown.
        /// </summary>
        public OnboardingScan()
        {
            InitializeComponent();
        }
    }
}
