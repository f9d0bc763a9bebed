/*
 * Code-behind for a user control that loads its XAML and leaves mouse-wheel events unhandled in
 * its preview handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GUI.View.Store
{
    /// <summary>
    /// Interaction logic for SuiteHome.xaml
    /// </summary>
    public partial class SuiteHome : UserControl
    {
        public SuiteHome() : base()
        {
            InitializeComponent();
        }

        private void ScrollViewer_PreviewMouseWheel(object? sender, MouseWheelEventArgs e)
        {
            // Marks the wheel event as not handled, so its routing continues to other handlers.
            e.Handled = false;
        }
    }
}
