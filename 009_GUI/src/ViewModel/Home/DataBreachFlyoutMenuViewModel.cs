/*
 * Supplies the navigation bar's data breach scan menu entry. Its view factory builds a BreachScan
 * control bound to a lazily created DataBreachViewModel, and it calls that view model's
 * BeforeUiShown and BeforeUiRemoved hooks as the UI is initialised and released. ResetViewForLogin
 * sends an already created view model back to its splash view.
 */
using GUI.View.Home;
using GUI.ViewModel.Navigation;
using Utilizr.Globalisation;
using Utilizr.WPF;

namespace GUI.ViewModel.Home;

public class DataBreachFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
{
    public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

    private DataBreachViewModel? _dataBreachViewModel;

    /// <summary>
    /// Created on first access and then reused, so the view factory, both UI hooks and the reset
    /// all work on the same instance.
    /// </summary>
    public DataBreachViewModel DataBreachViewModel => _dataBreachViewModel ??= new DataBreachViewModel(_mainWindowViewModel, this);

    private readonly MainWindowViewModel _mainWindowViewModel;

    public DataBreachFlyoutMenuViewModel(MainWindowViewModel mainWindowViewModel)
    {
        _mainWindowViewModel = mainWindowViewModel;

        NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
            analyticsViewFeatureType: "databreach",
            analyticsViewName: HapiConstants.VIEW_DATA_BREACH_SCAN,
            icon: ViewShortcutKeys.HOME_PAGE_VIEW_DATA_BREACH_SCAN,
            text: L._I("Data breach scan"),
            view: new(() => new BreachScan()
            {
                DataContext = DataBreachViewModel
            }, onUiInit: (ui) =>
            {
                DataBreachViewModel.BeforeUiShown();
            }, onUiRelease: () =>
            {
                DataBreachViewModel.BeforeUiRemoved();
            })
        );
    }

    public void ResetViewForLogin()
    {
        // The null-conditional makes this a no-op when the breach view was never opened, so a
        // reset never creates the view model just to reset it.
        _dataBreachViewModel?.UpdateView(BreachUiView.Splash);
    }
}
