using System.Windows.Controls;

namespace GUI.View.LightBox.LegacyPasswordVault
{
    /// <summary>
    /// Interaction logic for GenerateOptions.xaml
    /// </summary>
    public partial class GenerateOptions
    {
        /// <summary>
        /// A view without behaviour; its content comes from the bound data context.
        /// </summary>
        public GenerateOptions()
        {
            InitializeComponent();
        }
    }
}
