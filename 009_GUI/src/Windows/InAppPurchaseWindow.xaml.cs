/*
 * Code-behind that tells the purchase view model whether a mouse button is held down on the buy
 * button's border.
 */
using GUI.ViewModel.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GUI.Windows
{
    public partial class InAppPurchaseWindow
    {
        public InAppPurchaseWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Leaving the border clears the flag, so a press that ends outside the border is dropped.
        /// </summary>
        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            if (DataContext is InAppPurchaseViewModel vm)
            {
                vm.BuyButtonHasMouseDown = false;
            }
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is InAppPurchaseViewModel vm)
            {
                vm.BuyButtonHasMouseDown = true;
            }
        }
    }
}
