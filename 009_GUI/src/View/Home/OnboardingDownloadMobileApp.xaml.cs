/*
 * Code-behind with no logic of its own; its only work is loading the control's XAML.
 */
using System.Windows.Controls;

namespace GUI.View.Home
{
    /// <summary>
    /// Logique d'interaction pour OnboardingDownloadMobileApp.xaml
    /// </summary>
    public partial class OnboardingDownloadMobileApp : UserControl
    {
        public OnboardingDownloadMobileApp()
        {
            // Named elements from the markup stay null until this call returns.
            InitializeComponent();
        }
    }
}
