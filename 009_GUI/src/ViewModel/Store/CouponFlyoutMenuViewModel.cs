/*
 * Defines the navigation bar entry for the coupon extension store page with priority 4. Whether it
 * shows at all depends on MenuHelper.CanShowTotalCoupon, and it counts as part of the user's suite
 * only when that check passes and the account also has the coupon extension. The page is built
 * lazily as a StoreListing bound to a CouponViewModel created on first use with this object, and
 * the page's init and release callbacks call that view model's show and remove hooks.
 */
using Brand;
using GUI.LocalizedResources;
using GUI.Util;
using GUI.View.Store;
using GUI.ViewModel.Navigation;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using IL = GUI.LocalizedResources.LocalizationKeysLib.GUI_ViewModel_Navigation_NavigationItem_cs;

namespace GUI.ViewModel.Store
{
    public class CouponFlyoutMenuViewModel : ParentViewModel, IStoreListingFlyoutMenuViewModel
    {
        public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

        public bool CanShow => MenuHelper.CanShowTotalCoupon();

        public int PriorityIndex => 4;

        /// <summary>
        /// Both conditions must hold; an account with the extension still reports false when the
        /// coupon menu cannot be shown.
        /// </summary>
        public bool IncludedInUsersSuite => MenuHelper.CanShowTotalCoupon() && ServiceState.Account.HasCouponExtension;

        private CouponViewModel _couponViewModel;
        /// <summary>
        /// Created on first access with a back-reference to this menu item, and reused for every
        /// later page build.
        /// </summary>
        public CouponViewModel CouponViewModel => _couponViewModel ??= new CouponViewModel(this);

        public CouponFlyoutMenuViewModel()
        {
            NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
                LI.CouponExtension,
                NavigationItemType.Store,

                IL.NavigationItemAwesomeFont_Coupon,
                LoadableConfig.Instance.CouponBrandDisplayName.WrapAsTranslatable(),

                new LazyUI(
                    lazyUiInit: () => new StoreListing()
                    {
                        DataContext = CouponViewModel
                    },
                    lazyUiType: null,
                    onUiInit: ui => CouponViewModel.BeforeUiShown(),
                    onUiRelease: () => CouponViewModel.BeforeUiRemoved()
                )
            );
        }
    }
}
