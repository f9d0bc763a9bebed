/*
 * Registers the password store listing in the navigation bar. The listing can always be shown and
 * has priority index 5. The menu entry is labelled with the password brand display name. Its
 * LazyUI creates a StoreListing bound to a PasswordViewModel, which is created on first access
 * with this flyout passed in, and wires callbacks to that model's BeforeUiShown and
 * BeforeUiRemoved.
 */
using Brand;
using GUI.Util;
using GUI.ViewModel.Navigation;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using Utilizr.Util;
using GUI.View.Store;

namespace GUI.ViewModel.Store
{
    public class PasswordFlyoutMenuViewModel : ParentViewModel, IStoreListingFlyoutMenuViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
    {
        #region IStoreListingFlyoutMenuViewModel

        public bool CanShow => true;

        public int PriorityIndex => 5;

        /// <summary>
        /// Evaluated from the current account on every read. Any one of an unexpired password
        /// extension, an unexpired vault or IsOriginalBrandPassword makes it true.
        /// </summary>
        public bool IncludedInUsersSuite => ServiceState.Account.HasPasswordExtensionAndNotExpired || ServiceState.Account.HasPwdVaultAndNotExpired || ServiceState.Account.IsOriginalBrandPassword;

        #endregion


        #region Sub Vms

        private PasswordViewModel? _passwordViewModel;

        public PasswordViewModel PasswordViewModel => _passwordViewModel ??= new PasswordViewModel(this);

        #endregion


        #region Nav Bar

        public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

        #endregion


        public PasswordFlyoutMenuViewModel()
        {
            NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
                ami.bol.yo(),
                ami.bol.ix(),
                ami.bol.Eo(),
                Loadable<Config>.Instance.PasswordBrandDisplayName.WrapAsTranslatable(),
                new LazyUI(
                    () => new StoreListing { DataContext = PasswordViewModel },
                    null,
                    (ui) => PasswordViewModel.BeforeUiShown(),
                    () => PasswordViewModel.BeforeUiRemoved())
            );
        }
    }
}
