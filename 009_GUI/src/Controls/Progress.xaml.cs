using System.Windows.Controls;

namespace GUI.Controls
{
    /// <summary>
    /// Interaction logic for Progress.xaml
    /// </summary>
    public partial class Progress : UserControl
    {
        /// <summary>
        /// Content and visuals come entirely from the XAML; this only loads it.
        /// </summary>
        public Progress()
        {
            InitializeComponent();
        }
    }
}
