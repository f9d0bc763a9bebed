/*
 * Creates the navigation menu entry for identity protection. Its view is a LazyUI whose
 * IdentityProtectionViewModel is created on first use and given this flyout, so that it can read
 * back the entry's analytics view name. The LazyUI shown and removed callbacks forward to
 * BeforeUiShown and BeforeUiRemoved, which decide when account updates are listened to.
 */
using System.Windows;
using GUI.Locale;
using GUI.View.Home;
using GUI.ViewModel.Navigation;
using Brand;
using Utilizr.Globalisation;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Home
{
    public class IdentityProtectionFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
    {
        private IdentityProtectionViewModel _identityProtectionViewModel;
        private readonly MainWindowViewModel _mainWindowViewModel;

        public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

        /// <summary>
        /// Created lazily, on first access, either from the view factory or from the two callbacks
        /// below, and then kept for the life of the flyout.
        /// </summary>
        public IdentityProtectionViewModel IdentityProtectionViewModel => _identityProtectionViewModel ?? (_identityProtectionViewModel = new IdentityProtectionViewModel(_mainWindowViewModel, this));

        public IdentityProtectionFlyoutMenuViewModel(MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;

            NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
                analyticsViewName: W._.KJ4,
                icon: AppIconGlyph2.AppIdProtect,
                analyticsViewFeatureType: AU._.ER,
                text: Loadable<Config>.Instance.IdentityBrandDisplayName.WrapAsTranslatable(),
                view: new LazyUI(() => new IdentityProtection() { DataContext = IdentityProtectionViewModel }, null, ui=> IdentityProtectionViewModel.BeforeUiShown(), () => IdentityProtectionViewModel.BeforeUiRemoved()),
                secondaryIcon: null);
        }
    }
}
