/*
 * Code-behind for the default flyout menu view; it only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using GUI.ViewModel.Navigation;

namespace GUI.Controls
{
    public partial class NavigationBarDefaultFlyoutMenu : UserControl
    {
        public NavigationBarDefaultFlyoutMenu()
        {
            InitializeComponent();
        }
    }
}
