/*
 * Code-behind for a user control that only loads its XAML layout and adds no behaviour of its own.
 */
using Brand;
using Utilizr;
using Utilizr.Globalisation;
using Utilizr.Logging;
using System.Windows;
using System.Windows.Controls;

namespace GUI.View
{
    /// <summary>
    /// Interaction logic for License.xaml
    /// </summary>
    public partial class License : UserControl
    {
        public License()
        {
            InitializeComponent();
        }
    }
}
