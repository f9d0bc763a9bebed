/*
 * Code-behind for a window whose content comes from its markup; pressing Escape closes it.
 */
using System.Windows;
using Utilizr.Util;
using Utilizr.WPF.Attached;

namespace GUI.Windows
{
    public partial class MultiScannerCompleteWindow
    {
        public static bool DISABLE_UPSELL_WINDOW;

        public MultiScannerCompleteWindow()
        {
            InitializeComponent();

            this.SetEnableEscapeKey(true);
            this.SetEscapeKeyAction((el) => Close());
        }
    }
}
