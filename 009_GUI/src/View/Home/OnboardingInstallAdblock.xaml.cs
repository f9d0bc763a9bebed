/*
 * Code-behind with no logic of its own: the constructor only builds the control from its markup.
 */
using System.Windows.Controls;

namespace GUI.View.Home
{
    /// <summary>
    /// Logique d'interaction pour OnboardingInstallAdblock.xaml
    /// </summary>
    public partial class OnboardingInstallAdblock : UserControl
    {
        public OnboardingInstallAdblock()
        {
            InitializeComponent();
        }
    }
}
