/*
 * Lets the view model veto closing: when its OnClosing returns false, the close is cancelled.
 */
using GUI.ViewModel.Windows;
using System.ComponentModel;

namespace GUI.Windows
{
    public partial class LoginWindow
    {
        public LoginWindow()
        {
            InitializeComponent();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (DataContext is IClosing vm)
            {
                e.Cancel = !vm.OnClosing();
            }
        }
    }
}
