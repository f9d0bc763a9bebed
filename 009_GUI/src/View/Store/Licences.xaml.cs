using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Utilizr;
using Utilizr.Extensions;

namespace GUI.View.Store
{
    /// <summary>
    /// Interaction logic for Licences.xaml
    /// </summary>
    public partial class Licences : UserControl
    {
        public Licences()
        {
            InitializeComponent();
        }

        public void ScrollToTop()
        {
            scrollView.ScrollToTop();
        }

        /// <summary>
        /// Re-raises the wheel event on the list box's parent so the outer scroll viewer scrolls
        /// instead of the list swallowing it.
        /// </summary>
        private void ListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            //If we don't do this then we crash with a stack overflow exception
            e.Handled = true;

            // A fresh event object is required; re-raising the same one would route it back into
            // this handler.
            MouseWheelEventArgs eventArg = new(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = sender;
            (((Control)sender).Parent as UIElement)?.RaiseEvent(eventArg);
        }
    }
}
