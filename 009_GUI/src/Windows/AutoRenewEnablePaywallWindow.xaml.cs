/*
 * Code-behind that sets a flag on the view model while the agree-and-enroll border is pressed, and
 * clears the flag when the mouse leaves it.
 */
using System.Windows;
using System.Windows.Input;
using GUI.ViewModel;
using GUI.ViewModel.Windows;
using Utilizr.Logging;

namespace GUI.Windows
{
	public partial class AutoRenewEnablePaywallWindow : Window
	{
		public AutoRenewEnablePaywallWindow()
		{
			InitializeComponent();
		}

		private void Border_MouseLeave(object sender, MouseEventArgs e)
		{
			// Does nothing when DataContext is null or of another type.
			if (DataContext is not AutoRenewalEnablePaywallViewModel viewModel)
			{
				return;
			}

			viewModel.AgreeEnrollButtonHasMouseDown = false;
		}

		private void Border_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (DataContext is not AutoRenewalEnablePaywallViewModel viewModel)
			{
				return;
			}

			viewModel.AgreeEnrollButtonHasMouseDown = true;
		}
	}
}
