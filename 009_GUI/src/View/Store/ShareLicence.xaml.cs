/*
 * Code-behind for a user control that only loads its XAML layout and adds no behaviour of its own.
 */
using Utilizr;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using System.Windows;
using System.Windows.Controls;

namespace GUI.View.Store
{
    /// <summary>
    /// Interaction logic for ShareLicence.xaml
    /// </summary>
    public partial class ShareLicence : UserControl
    {
        public ShareLicence()
        {
            InitializeComponent();
        }
    }
}
