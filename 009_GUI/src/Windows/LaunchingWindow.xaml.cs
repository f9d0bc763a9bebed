/*
 * Code-behind for a window whose content comes entirely from its markup.
 */
using System.Windows;

namespace GUI.Windows
{
    public partial class LaunchingWindow
    {
        public LaunchingWindow()
        {
            InitializeComponent();
        }
    }
}
