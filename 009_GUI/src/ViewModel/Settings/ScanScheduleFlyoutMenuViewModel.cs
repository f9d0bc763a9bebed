/*
 * Supplies the navigation-bar flyout entry for scan schedules in the same way as the password
 * vault flyout. Its view is a ScanSchedules control whose DataContext is a ScanScheduleViewModel.
 */
using GUI.View.Settings;
using GUI.ViewModel.Navigation;
using Brand;
using Utilizr;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Settings;

public class ScanScheduleFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
{
	public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

	private ScanScheduleViewModel _scanScheduleViewModel;
	/// <summary>
	/// Created by ??= on the first read and reused after that, so rebuilding the view does not
	/// create a second view model.
	/// </summary>
	public ScanScheduleViewModel ScanScheduleViewModel => _scanScheduleViewModel ??= new ScanScheduleViewModel();


	public ScanScheduleFlyoutMenuViewModel()
	{
		NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
																				  ami.bol.hW(),
																				  ami.bol.ff(),
																				  ami.bol.hw(), Utilizr.Globalisation.L._I(ami.bol.hX()), new LazyUI(() => new ScanSchedules { DataContext = ScanScheduleViewModel }));
	}
}
