/*
 * Wraps the login-access page as a flyout menu entry for the navigation bar. Both the page's view
 * model and its WPF control are created only when first needed. The show and remove hooks of the
 * entry are passed through to that view model.
 */
using GUI.ViewModel.Navigation;
using GUI.View.Account;
using Utilizr.WPF;
using Utilizr.Globalisation;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Account
{
    public class LoginAccessFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
    {
        public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

        private LoginAccessViewModel _loginAccessViewModel;
        private readonly MainWindowViewModel _mainWindowViewModel;

        /// <summary>
        /// Created on first read and reused afterwards; this menu model is passed to it as its
        /// parent.
        /// </summary>
        public LoginAccessViewModel LoginAccessViewModel 
            => _loginAccessViewModel ??= new LoginAccessViewModel(_mainWindowViewModel, this);
        
        public LoginAccessFlyoutMenuViewModel(MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
            
            // The LazyUI factory builds the control bound to the lazily created view model, and
            // the last two callbacks call its BeforeUiShown and BeforeUiRemoved hooks.
            NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(D13.J18(37), D13.J18(77), D13.J18(315), L._I(D13.J18(36)), new LazyUI(() => new LoginAccess { DataContext = LoginAccessViewModel }, null, ui => LoginAccessViewModel.BeforeUiShown(), () => LoginAccessViewModel.BeforeUiRemoved()));
        }
    }
}
