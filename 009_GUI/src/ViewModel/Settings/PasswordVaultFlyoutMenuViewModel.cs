/*
 * Supplies the navigation-bar flyout entry for the password vault page. The entry's view is built
 * by a factory passed to LazyUI, and its DataContext is a PasswordVaultViewModel.
 */
using GUI.View.Settings;
using GUI.ViewModel.Navigation;
using Brand;
using Utilizr;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Settings;

public class PasswordVaultFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
{
	public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

	private PasswordVaultViewModel _passwordVaultViewModel;
	/// <summary>
	/// Created by ??= on the first read and reused after that, so every view built by the factory
	/// shares one instance.
	/// </summary>
	public PasswordVaultViewModel PasswordVaultViewModel => _passwordVaultViewModel ??= new PasswordVaultViewModel();


	public PasswordVaultFlyoutMenuViewModel()
	{
		NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
																				  ami.bol.hr(),
																				  ami.bol.ff(),
																				  ami.bol.hS(), 
																				  Utilizr.Globalisation.L._I(ami.bol.hs()),
																				  new LazyUI(() => new PasswordVault() { DataContext = PasswordVaultViewModel}));
	}
}
