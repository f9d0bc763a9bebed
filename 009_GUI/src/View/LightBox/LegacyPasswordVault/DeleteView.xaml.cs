using System.Windows.Controls;

namespace GUI.View.LightBox.LegacyPasswordVault
{
    /// <summary>
    /// Interaction logic for DeleteView.xaml
    /// </summary>
    public partial class DeleteView : UserControl
    {
        /// <summary>
        /// A view without behaviour; its content comes from the bound data context.
        /// </summary>
        public DeleteView()
        {
            InitializeComponent();
        }
    }
}
