using System.Windows.Controls;

namespace GUI.View.LightBox.LegacyPasswordVault
{
    /// <summary>
    /// Interaction logic for LightBoxHeader.xaml
    /// </summary>
    public partial class LightBoxHeader
    {
        /// <summary>
        /// A view without behaviour; its content comes from the bound data context.
        /// </summary>
        public LightBoxHeader()
        {
            InitializeComponent();
        }
    }
}
