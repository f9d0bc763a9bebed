/*
 * Code-behind for BrowserExtensionSyncWindow; it only loads its XAML.
 */
using System.Windows;

namespace GUI.Windows
{
	public partial class BrowserExtensionSyncWindow : Window
	{
		public BrowserExtensionSyncWindow()
		{
			InitializeComponent();
		}
	}
}
