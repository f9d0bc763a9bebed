/*
 * Adds the password feature to the navigation bar flyout. The constructor builds a menu entry
 * whose view is created lazily, with the shared PasswordViewModel as its DataContext and its show
 * and remove hooks forwarded to that view model. Whether the entry appears is worked out off the
 * UI thread and then applied through the dispatcher.
 */
using System.Threading.Tasks;
using System.Windows;
using GUI.Util;
using GUI.ViewModel.Navigation;
using GUI.View.Home;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;
using IO = AMI.Generated.ViewConstants.ViewConstants.IO;
using HW = AMI.Generated.ViewConstants.ViewConstants.HW;
using Brand;
using Utilizr.Util;

namespace GUI.ViewModel.Home;
using ami = AMI.Generated.Constants.AMIConstants;

public class PasswordFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
{
    private PasswordViewModel _passwordViewModel;
    private readonly MainWindowViewModel _mainWindowViewModel;

    public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }
    /// <summary>
    /// Built on first read and reused afterwards, so the lazy view, its DataContext and both hooks
    /// all use the same instance.
    /// </summary>
    public PasswordViewModel PasswordViewModel => _passwordViewModel ?? (_passwordViewModel = new PasswordViewModel(_mainWindowViewModel, this));

    public PasswordFlyoutMenuViewModel(MainWindowViewModel mainWindowViewModel)
    {
        _mainWindowViewModel = mainWindowViewModel;
        NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(IO.TITLE_PASSWORD, ami.PANE_VIEW_PASSWORD, HW.NAV_BTN_PASSWORD, Loadable<Config>.Instance.PasswordBrandDisplayName.WrapAsTranslatable(), new LazyUI(() =>  new Password{DataContext = PasswordViewModel}, onUiInit: ui =>
        {
            PasswordViewModel.BeforeUiShown();
        }, onUiRelease: () =>
        {
            PasswordViewModel.BeforeUiRemoved();
        }));
        // Not awaited, so the entry's visibility is set later, once the background check finishes.
        UpdateShown();
    }

    public async Task UpdateShown(System.Action<bool> updatedCallback = null)
    {
        try
        {
            // MenuHelper.CanShowPassword runs on a thread-pool thread, and ConfigureAwait(false)
            // may resume off the UI thread, which is why the update below goes through the
            // dispatcher.
            var canShow = await Task.Run(MenuHelper.CanShowPassword).ConfigureAwait(false);
            System.Windows.Application.Current.Dispatcher.SafeInvoke(() =>
            {
                NavigationBarMenuItem.ShowInFlyoutMenu = canShow;
                updatedCallback?.Invoke(canShow);
            });
        }
        catch (System.Exception e)
        {
            // On failure the exception is logged, ShowInFlyoutMenu keeps its previous value and
            // updatedCallback is never invoked.
            Log.Exception(LogCat, e);
        }
    }
}
