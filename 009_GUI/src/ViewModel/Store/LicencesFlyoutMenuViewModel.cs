/*
 * Supplies the navigation bar entry for the extra licences page. The entry's LazyUI creates a
 * Licences view bound to a LicencesViewModel, which is created on first access and then shared,
 * and forwards the created element to that model's BeforeUiShown.
 */
using GUI.Model;
using GUI.ViewModel.Navigation;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using GUI.View.Store;

namespace GUI.ViewModel.Store
{
    public class LicencesFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
    {
        #region Sub Vms

        private LicencesViewModel? _licencesViewModel;

        /// <summary>
        /// Passes itself so the child can read the menu item's analytics view name when building
        /// web links.
        /// </summary>
        public LicencesViewModel LicencesViewModel => _licencesViewModel ??= new LicencesViewModel(this);

        #endregion


        #region Nav Bar

        public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

        #endregion


        public LicencesFlyoutMenuViewModel()
        {
            NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
                ami.bol.fF(),
                ami.bol.ff(),
                ami.bol.fG(),
                L._I(ami.bol.fg()),
                new LazyUI(
                    () => new Licences { DataContext = LicencesViewModel },
                    null,
                    (ui) => LicencesViewModel.BeforeUiShown(ui),
                    null)
            );
        }
    }
}
