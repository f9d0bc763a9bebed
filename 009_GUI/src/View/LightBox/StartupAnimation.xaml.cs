using System.Windows.Controls;

namespace GUI.View.LightBox
{
    /// <summary>
    /// Interaction logic for StartupAnimation.xaml
    /// </summary>
    public partial class StartupAnimation : UserControl
    {
        /// <summary>
        /// Visual only; all behaviour lives in the XAML.
        /// </summary>
        public StartupAnimation()
        {
            InitializeComponent();
        }
    }
}
