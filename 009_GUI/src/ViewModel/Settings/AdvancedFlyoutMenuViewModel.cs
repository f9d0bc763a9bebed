/*
 * Builds the navigation-bar flyout entry for the advanced settings section. Its view is created
 * lazily through LazyUI and bound to one AdvancedViewModel. The LazyUI callbacks for showing and
 * releasing the view forward to that view model's BeforeUiShown and BeforeUiRemoved.
 */
using GUI.View.Settings;
using GUI.ViewModel.Navigation;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using AdvancedView = GUI.View.Settings.Advanced;

namespace GUI.ViewModel.Settings
{
    public class AdvancedFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
    {
        AdvancedViewModel _advancedViewModel;
        private readonly MainWindowViewModel _mainWindowViewModel;

        public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

        /// <summary>
        /// Created on first read and reused afterwards, so the view built by LazyUI and both
        /// lifecycle callbacks work on the same instance.
        /// </summary>
        public AdvancedViewModel AdvancedViewModel => _advancedViewModel ??= new AdvancedViewModel(_mainWindowViewModel);

        public AdvancedFlyoutMenuViewModel(MainWindowViewModel mainWindowViewModel)
        {
            // Stored before the entry is built because the AdvancedViewModel getter passes it on
            // when the view is first created.
            _mainWindowViewModel = mainWindowViewModel;
            NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
                analyticsViewName: SettingSection.ADVANCED.GetAnalyticsViewName(),
                analyticsViewFeatureType: nameof(Advanced),
                icon: nameof(AdvancedView),
                text: GUI.tr.S994(),
                view: new LazyUI(
                lazyUiInit: () => new AdvancedView
                    { DataContext = AdvancedViewModel },
                onUiInit: ui => AdvancedViewModel.BeforeUiShown(),
                onUiRelease: () => AdvancedViewModel.BeforeUiRemoved()
            ));
        }
    }
}
