using System.Windows.Controls;

namespace GUI.Controls
{
    public partial class SdkErrorStandardButtons : UserControl
    {
        public SdkErrorStandardButtons()
        {
            // Loads the XAML part of this control. Named elements exist only after this runs.
            InitializeComponent();
        }
    }
}
