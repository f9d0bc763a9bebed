/*
 * Backs the account panel, which shows one of two views depending on whether the current service
 * account is an anonymous email account. Commands either go to the main window view model (login,
 * account creation, logout), open website links for email and password management, or copy the
 * account Id to the clipboard. The view must call BeforeUiShown before it is displayed and
 * BeforeUiRemoved after, because the first subscribes to account updates and the second
 * unsubscribes. Each update raises property change notifications on the UI dispatcher.
 */
using GUI.Util;
using GUI.View.Account;
using GUI.ViewModel.Account;
using HelperClient;
using Ipc.Protos.SSApp;
using metric_geezer;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;
using Utilizr;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;
using Utilizr.Util;

namespace GUI.ViewModel.Account
{
    public class LoginAccessViewModel : ParentViewModel
    {
        #region commands
        public ICommand LogoutCommand { get; }
        public ICommand LoginFromAnonymousCommand { get; }
        public ICommand ManageEmailCommand { get; }
        public ICommand ManagePasswordCommand { get; }
        public ICommand CopyUserIdCommand { get; }
        public ICommand CreateAccountFromAnonymousCommand { get; }
        #endregion
        #region properties

        /// <summary>
        /// Evaluated on every read, so the view it returns follows the account state at the moment
        /// a change notification makes bindings re-read it.
        /// </summary>
        public LazyUI CurrentView { get { return GUI.Util.ServiceState.Account.IsAnonymousEmailAccount ? _anonymousView : _loggedInView; } }

        #region Strings

        public ITranslatable LogInButtonDescription { get; } = L._I(ami.bol.mp());

        public ITranslatable NarrationChangeEmail { get; } = L._I(ami.bol.mQ());
        public ITranslatable NarrationChangePassword { get; } = L._I(ami.bol.mq());
        /// <summary>
        /// The Id is passed through an argument callback, so it is read when the text is produced.
        /// Unlike the auto-properties, this getter builds a new translatable on each access.
        /// </summary>
        public ITranslatable CustomerId { get { return L._I(ami.bol.mK(), () => L.Args(GUI.Util.ServiceState.Account.Id)); } }
        public string EmailAddress { get { return GUI.Util.ServiceState.Account.DisplayEmail; } }
        public ITranslatable Title { get; } = L._I(ami.bol.mj());
        /// <summary>
        /// The brand display name is supplied lazily through the callback rather than captured when
        /// the property is initialised.
        /// </summary>
        public ITranslatable EmailDescription { get; } = L._I(ami.bol.mk(), () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));
        public ITranslatable Password { get; } = L._I(ami.bol.Lb());
        public ITranslatable PasswordDescription { get; } = L._I(ami.bol.mL(), () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));
        public ITranslatable CustomerIdDescription { get; } = L._I(ami.bol.ml());
        public ITranslatable CustomerIdCopyToolTip { get; } = L._I(ami.bol.mM());
        public ITranslatable GetStarted { get; } = L._I(ami.bol.mm(), () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));
        public ITranslatable GetStartedDescription { get; } = L._I(ami.bol.mN(), () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));
        public ITranslatable ChangeButtonText { get; } = L._I(ami.bol.mn());
        public ITranslatable LogoutButtonText { get; } = L._I(ami.bol.mO());
        public ITranslatable LogInButtonText { get; } = L._I(ami.bol.mo());
        public ITranslatable CreateAccountButtonText { get; } = L._I(ami.bol.mP());
        #endregion
        #endregion

        /// <summary>
        /// Both views set their DataContext to this instance, so bindings in either view read the
        /// properties of this class.
        /// </summary>
        private readonly LazyUI _anonymousView;
        private readonly LazyUI _loggedInView;

        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly LoginAccessFlyoutMenuViewModel _loginAccessFlyoutMenuViewModel;

        public LoginAccessViewModel(MainWindowViewModel mainWindowView, LoginAccessFlyoutMenuViewModel loginAccessFlyoutMenuViewModel)
        {
            this._mainWindowViewModel = mainWindowView;
            this._loginAccessFlyoutMenuViewModel = loginAccessFlyoutMenuViewModel;
            this.LoginFromAnonymousCommand = new RelayCommand(ShowLoginFromAnonymous);
            this.LogoutCommand = new RelayCommand(obj => Logout(obj));
            this.ManageEmailCommand = new RelayCommand(ManageEmail);
            this.ManagePasswordCommand = new RelayCommand(ManagePassword);
            this.CopyUserIdCommand = new RelayCommand(CopyUserId);
            this.CreateAccountFromAnonymousCommand = new RelayCommand(CreateAccountFromAnonymous);

            _anonymousView = new LazyUI(() => new GUI.View.Account.LoginAccessAnonymous() { DataContext = this });
            _loggedInView = new LazyUI(() => new GUI.View.Account.LoginAccessAccount() { DataContext = this });

            // After a locale change, the listed property names are announced as changed so that
            // bound text is fetched again in the new language.
            L.LocaleChanged += (s, e) =>
            {
                OnPropertyChanged(ami.bol.aJ(), ami.bol.mS(), ami.bol.Lb(), ami.bol.ms(),
                    ami.bol.mT(), ami.bol.mt(), ami.bol.mU(), ami.bol.mu(), ami.bol.mV(), ami.bol.mv(),
                    ami.bol.mW(), ami.bol.mw(), ami.bol.mX(), ami.bol.mx(), ami.bol.mY(), ami.bol.my());
            };

            _loginAccessFlyoutMenuViewModel = loginAccessFlyoutMenuViewModel;
        }


        /// <summary>
        /// Subscribes before the first refresh so that an account update during display is not
        /// missed. Calling this twice without BeforeUiRemoved adds the handler twice, and each
        /// update then refreshes twice.
        /// </summary>
        public void BeforeUiShown()
        {
            GUI.Util.ServiceState.AccountUpdated += ServiceState_AccountUpdated;
            RefreshUI();
        }

        public void BeforeUiRemoved()
        {
            GUI.Util.ServiceState.AccountUpdated -= ServiceState_AccountUpdated;
        }

        private void ServiceState_AccountUpdated(Ipc.Protos.SSApp.Account account)
        {
            RefreshUI();
        }

        /// <summary>
        /// The notifications are queued on the application dispatcher at Normal priority, so a
        /// refresh started from any thread reaches the bindings on the UI thread.
        /// </summary>
        private void RefreshUI()
        {
            System.Windows.Application.Current.Dispatcher.SafeInvoke(() => { OnPropertyChanged(ami.bol.cI(), ami.bol.mX(), ami.bol.mZ()); }, DispatcherPriority.Normal);
        }


        /// <summary>
        /// This passes (true, true), CreateAccountFromAnonymous passes (false, true) and Logout
        /// passes (true, false); what the flags mean is up to ShowLoginWindow.
        /// </summary>
        private void ShowLoginFromAnonymous(object parameter = null)
        {
            _mainWindowViewModel.ShowLoginWindow(true, true);
        }

        private void CreateAccountFromAnonymous(object parameter = null)
        {
            _mainWindowViewModel.ShowLoginWindow(false, true);
        }

        private async Task Logout(object parameter = null)
        {
            try
            {
                // If the admin check fails, the method returns before any IPC call, so the service
                // session is left untouched.
                if (!UserEnvironment.PerformAdminCheck(ami.bol.aDK()))
                    return;

                // The window changes below run only after this call completes without throwing. A
                // failed logout leaves the current windows in place, and the exception is only
                // logged.
                await GUI.Util.IpcClients.InvokeAsync<Ipc.Protos.SSApp.SSApp.SSAppClient>(async ssAppClient =>
                {
                    await ssAppClient.LogoutAsync(new LogoutRequest()
                    {
                        IsUserInitiated = true
                    });
                });

                this._mainWindowViewModel.CloseThreatCallbackWindow();
                this._mainWindowViewModel.ShowLoginWindow(true, false);
            }
            catch (Exception exc) { Log.Exception(LogCat, exc); }
        }

        private void ManageEmail(object parameter = null)
        {
            // Both management links read the analytics view name from the flyout's menu item, so
            // that item must exist when the command runs.
            WebLinks.LoginToWebsite(new WebAnalyticsInfo(true, SS_URL.MANAGE_EMAIL_ADDRESS, _loginAccessFlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName, ami.bol.mR()), SS_URL_ORIGIN.LOGIN_ACCESS_VIEW);
        }

        private void ManagePassword(object parameter = null)
        {
            WebLinks.LoginToWebsite(new WebAnalyticsInfo(true, SS_URL.MANAGE_PASSWORD, _loginAccessFlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName, ami.bol.mr()), SS_URL_ORIGIN.LOGIN_ACCESS_VIEW);
        }

        private void CopyUserId(object parameter = null)
        {
            try
            {
                // If the clipboard write throws, the metric is not sent and the exception is only
                // logged.
                Clipboard.SetText(GUI.Util.ServiceState.Account.Id);
                MetricGeezer.Send(p => p.OnBehaviourSupport(ami.bol.aDJ(), ami.bol.aDj(), null));
            }
            catch (Exception exc) { Log.Exception(LogCat, exc); }
        }
    }
}
