/*
 * Code-behind for DevToolsWindow; it only loads its XAML content.
 */
using System.Windows;

namespace GUI.Windows
{
	public partial class DevToolsWindow : Window
	{
		public DevToolsWindow()
		{
			InitializeComponent();
		}
	}
}
