/*
 * Code-behind for the inbox flyout menu view; the constructor just loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using GUI.ViewModel.Navigation;
using Utilizr.Globalisation;

namespace GUI.Controls
{
    public partial class NavigationBarInboxFlyoutMenu : UserControl
    {
        public NavigationBarInboxFlyoutMenu()
        {
            InitializeComponent();
        }
    }
}
