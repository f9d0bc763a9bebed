/*
 * Defines the navigation menu entry for the drive store listing. Its view is a StoreListing bound
 * to a DriveViewModel that is created on first access; visibility comes from MenuHelper and suite
 * membership from the account state.
 */
using GUI.Model;
using GUI.Util;
using GUI.View.Store;
using GUI.ViewModel.Navigation;
using Utilizr;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using Brand;
using GUI.Controls;
using Utilizr.Globalisation;
using metric_geezer.Constants;
using metric_geezer.Schema;

namespace GUI.ViewModel.Store
{
	using View = metric_geezer.Constants.View;
	public class DriveFlyoutMenuViewModel : ParentViewModel, IStoreListingFlyoutMenuViewModel
	{
		#region Private properties

		private DriveViewModel _driveViewModel;

		#endregion

		#region Public properties

		public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

		public bool CanShow => MenuHelper.CanShowTotalDrive();

		public int PriorityIndex => 9;

		public bool IncludedInUsersSuite
		{
			get
			{
				return ServiceState.Account.HasDriveAndNotExpired;
			}
		}

		public DriveViewModel DriveViewModel
		{
			get
			{
				// Passing this lets DriveViewModel read the menu item's analytics view name when
				// installing.
				return _driveViewModel ??= new(this);
			}
		}

		#endregion

		public DriveFlyoutMenuViewModel()
		{
			NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
				name: UI_element.TotalDrive,
				analyticsViewName: View.STORE_DRIVE,
				icon: UILocation.TotalDriveStoreListingPage,
				text: Brand.Config.Instance.DriveBrandDisplayName.WrapAsTranslatable(),
				view: () => new LazyUI(() => new StoreListing()
				{
					DataContext = DriveViewModel
				}, null,
				ui =>
				{
					// Forwarding show and removal lets DriveViewModel subscribe to account updates
					// only while its view is shown.
					DriveViewModel.BeforeUiShown();
				},
				() =>
				{
					DriveViewModel.BeforeUiRemoved();
				}));
		}
	}
}
