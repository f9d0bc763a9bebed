/*
 * Code-behind that asks the view model, when it implements IClosing, whether the window may close,
 * and cancels the close if it says no.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GUI.ViewModel.Windows;
using PropertyChanged;

namespace GUI.Windows
{
    [AddINotifyPropertyChangedInterface]
    public partial class OnboardingScanResultsWindow
    {
        public OnboardingScanResultsWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A DataContext without IClosing never blocks closing.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (DataContext is IClosing vm)
            {
                e.Cancel = !vm.OnClosing();
            }
        }
    }
}
