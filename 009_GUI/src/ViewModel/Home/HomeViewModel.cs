/*
 * Builds the home navigation-bar button and its flyout menu out of one flyout view model per
 * feature, each constructed with the shared main window view model. The menu items are grouped
 * under three headings. The adblock entry is created only when the config asks for the suite menu;
 * otherwise it is left out. The class also switches the three antivirus-engine-dependent child
 * view models in and out of repair mode by handing them a single lazily built repair view. It
 * listens to account and login events to keep the identity protection entry's visibility and the
 * data breach view current.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using GUI.View;
using GUI.Util;
using GUI.ViewModel.Navigation;
using Brand;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;
using NavigationBarButtonViewModel = GUI.ViewModel.Navigation.NavigationBarButtonViewModel;

namespace GUI.ViewModel.Home
{
    public class HomeViewModel : ParentViewModel, IHomeViewModel, INavigationBarButtonProvider
    {
        /// <summary>
        /// Backing cache for AvEngineDependentViewModels; null until that property is first read.
        /// </summary>
        private IAvEngineDependantViewModel[] _avEngineDependentViewModels;
        private readonly MainWindowViewModel _mainWindowViewModel;

        public INavigationBarButton NavigationBarButton { get; }
        public StatusFlyoutMenuViewModel StatusFlyoutMenuViewModel { get; }
        public AntivirusScanFlyoutMenuViewModel AntivirusScanFlyoutMenuViewModel { get; }
        public VirusVaultFlyoutMenuViewModel VirusVaultFlyoutMenuViewModel { get; }
        public VpnFlyoutMenuViewModel VpnFlyoutMenuViewModel { get; }
        public PasswordFlyoutMenuViewModel PasswordFlyoutMenuViewModel { get; }
        public DataBreachFlyoutMenuViewModel DataBreachFlyoutMenuViewModel { get; }
        public AdblockFlyoutMenuViewModel AdblockFlyoutMenuViewModel { get; }
        public IdentityProtectionFlyoutMenuViewModel IdentityProtectionFlyoutMenuViewModel { get; }
        public CleanUpScanFlyoutMenuViewModel CleanUpScanFlyoutMenuViewModel { get; }
        public UninstallerFlyoutMenuViewModel UninstallerFlyoutMenuViewModel { get; }
        /// <summary>
        /// Built on the first read and reused after that: status, scan and vault, in that order.
        /// The three flyout properties are get-only and set in the constructor, so the cached array
        /// never goes stale.
        /// </summary>
        public IAvEngineDependantViewModel[] AvEngineDependentViewModels => _avEngineDependentViewModels ?? (
                _avEngineDependentViewModels = new IAvEngineDependantViewModel[]
                {
                    StatusFlyoutMenuViewModel.StatusViewModel,
                    AntivirusScanFlyoutMenuViewModel.AntivirusScanViewModel,
                    VirusVaultFlyoutMenuViewModel.VirusVaultViewModel
                });

        /// <summary>
        /// Stays null until a repair view is actually built by EnterAvEngineRepairMode; the locale
        /// handler in the constructor relies on the null check for that reason.
        /// </summary>
        private RepairAvEngineViewModel _repairSdkViewModel;

        public RepairAvEngineViewModel RepairSdkViewModel
        {
            get => _repairSdkViewModel;
            set
            {
                if (Equals(_repairSdkViewModel, value)) return;
                _repairSdkViewModel = value;
                OnPropertyChanged("RepairSdkViewModel");
            }
        }

        public HomeViewModel(MainWindowViewModel mainVm)
        {
            _mainWindowViewModel = mainVm;
            StatusFlyoutMenuViewModel = new StatusFlyoutMenuViewModel(mainVm);
            AntivirusScanFlyoutMenuViewModel = new AntivirusScanFlyoutMenuViewModel(mainVm);
            // Takes the scan flyout as an argument, so the scan flyout must be created on the line
            // before it.
            VirusVaultFlyoutMenuViewModel = new VirusVaultFlyoutMenuViewModel(mainVm, AntivirusScanFlyoutMenuViewModel);
            VpnFlyoutMenuViewModel = new VpnFlyoutMenuViewModel(mainVm);
            PasswordFlyoutMenuViewModel = new PasswordFlyoutMenuViewModel(mainVm);

            // When the flag is off, AdblockFlyoutMenuViewModel stays null, and the menu list below
            // uses ?. to cope with that.
            if (Loadable<Config>.Instance.IncludeSuiteMenu)
                AdblockFlyoutMenuViewModel = new AdblockFlyoutMenuViewModel(mainVm);

            DataBreachFlyoutMenuViewModel = new DataBreachFlyoutMenuViewModel(mainVm);
            IdentityProtectionFlyoutMenuViewModel = new IdentityProtectionFlyoutMenuViewModel(mainVm);
            CleanUpScanFlyoutMenuViewModel = new CleanUpScanFlyoutMenuViewModel(mainVm);
            UninstallerFlyoutMenuViewModel = new UninstallerFlyoutMenuViewModel(mainVm);

            // The handler only recomputes visibility after account updates, so the direct call on
            // the next line is what sets the initial state.
            ServiceState.AccountUpdated += (Ipc.Protos.SSApp.Account account) => { UpdateIdentityProtectionVisibility(); };
            UpdateIdentityProtectionVisibility();

            // Mixes group headers with feature items, in display order. The OfType/Where filter
            // drops the null adblock entry, so no gap is left in the menu.
            var innerItems = new List<INavigationBarFlyoutDefaultMenuItem>
            {
                new NavigationBarFlyoutDefaultMenuItemGroupViewModel(L._(()=>W._.KJ1) /* PROTECTION */),
                StatusFlyoutMenuViewModel.NavigationBarMenuItem,
                AntivirusScanFlyoutMenuViewModel.NavigationBarMenuItem,
                VirusVaultFlyoutMenuViewModel.NavigationBarMenuItem,

                new NavigationBarFlyoutDefaultMenuItemGroupViewModel(L._(()=>W._.KJ2) /* PRIVACY */),
                VpnFlyoutMenuViewModel.NavigationBarMenuItem,
                PasswordFlyoutMenuViewModel.NavigationBarMenuItem,
                AdblockFlyoutMenuViewModel?.NavigationBarMenuItem, //adblock may not exist in config, can be null
                DataBreachFlyoutMenuViewModel.NavigationBarMenuItem,
                IdentityProtectionFlyoutMenuViewModel.NavigationBarMenuItem,

                new NavigationBarFlyoutDefaultMenuItemGroupViewModel(L._(()=>W._.KJ3) /* CLEAN & OPTIMISE */),
                CleanUpScanFlyoutMenuViewModel.NavigationBarMenuItem,
                UninstallerFlyoutMenuViewModel.NavigationBarMenuItem
            }.OfType<INavigationBarFlyoutDefaultMenuItem>().Where(p => p != null).ToList();

            // Picks the first entry that implements the view-entry interface and hands it to the
            // flyout menu. First() throws if no entry implements it.
            var flyoutMenuItem = innerItems.OfType<INavigationBarDefaultFlyoutMenuItemViewEntry>().First();
            NavigationBarButton = new NavigationBarButtonViewModel(
                icon: SwishGlyph.AppSuiteWindow,
                toolTip: L._(() => W._.KW1),
                provider: this,
                flyoutMenu: new NavigationBarFlyoutDefaultMenuViewModel(L._(() => W._.KW1), innerItems, flyoutMenuItem)
            ); //main flyout menu

            // Only the repair view model needs a locale push from here; the ?. skips it while no
            // repair view has been built.
            L.LocaleChanged += (_, __) =>
            {
                RepairSdkViewModel?.InvalidateLocale();
            };

            ServiceState.LoggedIn += (bool wasSignUp, Ipc.Protos.SSApp.Account account) => { DataBreachFlyoutMenuViewModel.ResetViewForLogin(); };
        }

        /// <summary>
        /// Routed through the application dispatcher because it is called from the AccountUpdated
        /// handler as well as from the constructor.
        /// </summary>
        public void UpdateIdentityProtectionVisibility() => Application.Current.Dispatcher.SafeInvoke(() => IdentityProtectionFlyoutMenuViewModel.NavigationBarMenuItem.ShowInFlyoutMenu = MenuHelper.CanShowIdentityProtection(), DispatcherPriority.Normal);

        /// <summary>
        /// A new LazyUI is created on each call and shared by all three dependent view models. A
        /// fresh RepairAvEngineViewModel is created, and assigned to RepairSdkViewModel, only when
        /// that view is first built, using the two arguments given here.
        /// </summary>
        public void EnterAvEngineRepairMode(bool installSdkNow = false, Ipc.Protos.Antivirus.QualeRaInstallError? initialSetupError = null)
        {
            var ui = new LazyUI(() => new RepairSdk { DataContext = RepairSdkViewModel = new RepairAvEngineViewModel(_mainWindowViewModel, installSdkNow, initialSetupError) });
            AvEngineDependentViewModels.ForEach(p => p.EnterRepairMode(ui));
        }

        /// <summary>
        /// Undoes EnterAvEngineRepairMode on the same three view models, in the same order.
        /// </summary>
        public void ExitAvEngineRepairMode() => AvEngineDependentViewModels.ForEach(p => p.ExitRepairMode());
    }
}
