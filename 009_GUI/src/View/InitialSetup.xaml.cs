/*
 * Code-behind for a view whose content comes entirely from its markup.
 */
using System.Windows;
using System.Windows.Controls;
using GUI.Model;

namespace GUI.View
{
    public partial class InitialSetup
    {
        public InitialSetup()
        {
            InitializeComponent();
        }
    }
}
