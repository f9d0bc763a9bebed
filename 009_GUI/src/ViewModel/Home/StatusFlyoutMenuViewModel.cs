/*
 * Supplies the "Status" entry of the navigation bar flyout menu: a Status view built on demand,
 * bound to a StatusViewModel that is created on first use with this object as its parent.
 */
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using GUI.View.Home;
using GUI.ViewModel.Navigation;

namespace GUI.ViewModel.Home;

public class StatusFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
{
    public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }
    /// <summary>
    /// Created on first read, so neither the view nor its hooks build it until needed.
    /// </summary>
    public StatusViewModel StatusViewModel => _statusViewModel ?? (_statusViewModel = new StatusViewModel(_mainWindowViewModel, this));

    private StatusViewModel _statusViewModel;

    public LazyUI StatusView { get; }

    private readonly MainWindowViewModel _mainWindowViewModel;

    public StatusFlyoutMenuViewModel(MainWindowViewModel mainWindowViewModel)
    {
        _mainWindowViewModel = mainWindowViewModel;
        // The last two delegates forward the LazyUI hooks to StatusViewModel.BeforeUiShown and
        // BeforeUiRemoved, keeping setup and teardown paired with the view's lifetime.
        StatusView = new LazyUI(() => new Status
        {
            DataContext = StatusViewModel
        }, null, delegate
        {
            StatusViewModel.BeforeUiShown();
        }, delegate
        {
            StatusViewModel.BeforeUiRemoved();
        });
        NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel("status", "info", "status_heading", L._I("Status"), StatusView);
    }
}
