/*
 * Code-behind for a paywall window that brings the main window back into focus whenever it closes.
 */
using System.ComponentModel;
using System.Windows;
using GUI.ViewModel;

namespace GUI.Windows
{
	public partial class ComparisonPaywallWindow : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public ComparisonPaywallWindow()
		{
			InitializeComponent();

			Closing += (s, e) =>
			{
				MainWindowViewModel.Instance.OpenWindowAndBringIntoFocus();
			};
		}
	}
}
