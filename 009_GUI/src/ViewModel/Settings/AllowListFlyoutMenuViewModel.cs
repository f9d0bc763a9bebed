/*
 * Builds the allow-list entry for the navigation bar flyout menu and owns the allow-list view
 * model behind it. The entry pairs an icon, a section key and a translated title with a LazyUI
 * that builds the AllowList view only when it is needed. Its init and release hooks call the view
 * model's show and remove methods, which start and stop its reloads on preference updates.
 */
using System;
using Ipc.Protos.SSApp;
using GUI.Util;
using GUI.View.Settings;
using GUI.ViewModel.Navigation;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using Enum = System.Enum;

namespace GUI.ViewModel.Settings
{
    /// <summary>
    /// Represents the navigation bar flyout menu view models for the allow list.
    /// </summary>
    public class AllowListFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
    {
        private AllowListViewModel _allowListViewModel;
        private readonly MainWindowViewModel _mainWindowViewModel;

        public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

        /// <summary>
        /// Created on first read and reused after, so the view's DataContext and both LazyUI hooks
        /// share one instance.
        /// </summary>
        public AllowListViewModel AllowListViewModel => _allowListViewModel ??= new AllowListViewModel(_mainWindowViewModel, this);

        public AllowListFlyoutMenuViewModel(MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
            NavigationBarMenuItem =
                new NavigationBarFlyoutMenuItemViewEntryViewModel(ImageName.AllowListMenu, LightBoxKeys.EMPTY, ServiceSettingsSectionKeys.ALLOW_LIST,
                    L.I(() => Strings.AllowList_Title),
                    new LazyUI(() => new AllowList {DataContext = AllowListViewModel},
                        onUiInit: ui => AllowListViewModel.BeforeUiShown(),
                        onUiRelease: () => AllowListViewModel.BeforeUiRemoved()));
        }
    }
}
