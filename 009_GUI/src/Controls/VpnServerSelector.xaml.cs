using System.Windows.Controls;

namespace GUI.Controls
{
    /// <summary>
    /// Interaction logic for VpnServerSelector.xaml
    /// </summary>
    public partial class VpnServerSelector : UserControl
    {
        /// <summary>
        /// Only loads its XAML; this code-behind adds no behaviour.
        /// </summary>
        public VpnServerSelector()
        {
            InitializeComponent();
        }
    }
}
