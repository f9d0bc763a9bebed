/*
 * Defines the navigation menu entry for the identity protection store listing. Its view is a
 * StoreListing bound to an IdentityProtectionViewModel, created on first access with the main
 * window view model and this menu; showing and removal of the view are forwarded to that view
 * model.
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
	public class IdentityProtectionFlyoutMenuViewModel : ParentViewModel, IStoreListingFlyoutMenuViewModel
	{
		#region Private properties

		private IdentityProtectionViewModel _identityProtectionViewModel;
		/// <summary>
		/// Held only to pass to the lazily created IdentityProtectionViewModel.
		/// </summary>
		private readonly MainWindowViewModel _mainWindowViewModel;

		#endregion

		#region Public properties

		public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

		public bool CanShow => MenuHelper.CanShowIdentityProtection();

		public int PriorityIndex => 8;

		public bool IncludedInUsersSuite
		{
			get
			{
				// True only when the listing can be shown and the account has identity protection
				// that has not expired.
				return MenuHelper.CanShowIdentityProtection() && ServiceState.Account.HasIdProtectAndNotExpired;
			}
		}

		public IdentityProtectionViewModel IdentityProtectionViewModel
		{
			get
			{
				// Built once on first read, which may happen inside the view factory or the show
				// callback.
				return _identityProtectionViewModel ??= new(_mainWindowViewModel, this);
			}
		}

		#endregion

		public IdentityProtectionFlyoutMenuViewModel(MainWindowViewModel mainWindowViewModel)
		{
			_mainWindowViewModel = mainWindowViewModel;

			NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
				name: UI_element.IdentityProtection,
				analyticsViewName: View.STORE_IDPROTECT,
				icon: UILocation.IdentityProtectionStoreListingPage,
				text: Brand.Config.Instance.IdentityBrandDisplayName.WrapAsTranslatable(),
				view: () => new LazyUI(() => new StoreListing()
				{
					DataContext = IdentityProtectionViewModel
				}, null,
				ui =>
				{
					IdentityProtectionViewModel.BeforeUiShown();
				},
				() =>
				{
					IdentityProtectionViewModel.BeforeUiRemoved();
				}));
		}
	}
}
