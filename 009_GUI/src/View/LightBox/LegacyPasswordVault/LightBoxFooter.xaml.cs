using System.Windows.Controls;

namespace GUI.View.LightBox.LegacyPasswordVault
{
    /// <summary>
    /// Interaction logic for LightBoxFooter.xaml
    /// </summary>
    public partial class LightBoxFooter
    {
        /// <summary>
        /// A view without behaviour; its content comes from the bound data context.
        /// </summary>
        public LightBoxFooter()
        {
            InitializeComponent();
        }
    }
}
