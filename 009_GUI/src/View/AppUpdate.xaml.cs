using System.Windows;
using System.Windows.Controls;

namespace GUI.View
{
    /// <summary>
    /// Interaction logic for AppUpdate.xaml
    /// </summary>
    public partial class AppUpdate
    {
        /// <summary>
        /// Has no code-behind logic beyond loading its markup.
        /// </summary>
        public AppUpdate()
        {
            InitializeComponent();
        }
    }
}
