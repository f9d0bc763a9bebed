/*
 * Code-behind for a control with no logic of its own; the constructor only loads the XAML-defined
 * content.
 */
using System.Windows;
using System.Windows.Controls;

namespace GUI.Controls
{
    /// <summary>
    /// Interaction logic for SdkErrorDiskSpaceCleanUpButtons.xaml
    /// </summary>
    public partial class SdkErrorDiskSpaceCleanUpButtons : UserControl
    {
        public SdkErrorDiskSpaceCleanUpButtons()
        {
            InitializeComponent();
        }
    }
}
