/*
 * Code-behind for a user control that only loads its XAML layout and adds no behaviour of its own.
 */
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using Brand;
using Utilizr.Logging;
using Utilizr;
using Utilizr.Extensions;

namespace GUI.View
{
    /// <summary>
    /// Interaction logic for RepairSdk.xaml
    /// </summary>
    public partial class RepairSdk : UserControl
    {
        public RepairSdk()
        {
            InitializeComponent();
        }
    }
}
