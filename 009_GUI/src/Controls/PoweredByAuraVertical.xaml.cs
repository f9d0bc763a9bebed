using System.Windows.Controls;

namespace GUI.Controls
{
    /// <summary>
    /// Interaction logic for PoweredByAuraVertical.xaml
    /// </summary>
    public partial class PoweredByAuraVertical : UserControl
    {
        /// <summary>
        /// Content and visuals come entirely from the XAML; this only loads it.
        /// </summary>
        public PoweredByAuraVertical()
        {
            InitializeComponent();
        }
    }
}
