using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Utilizr.Globalisation;
using Brand;
using Grpc.Net.Client;
using GUI.Model;
using GUI.Util;
using Ipc.Protos.SSApp;
using Utilizr.Crypto;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF.Extension;
using Utilizr.Win.Extensions;
using Utilizr.WPF;
using Utilizr.WPF.Validation;
using Validater = Utilizr.WPF.Validation.Validater;

namespace GUI.ViewModel.Windows
{
    /// <summary>
    /// LoginWindow viewModel. This handles logging in to the service (again, they may already be logged in, but IPC may have disconnected/crashed/whatever).
    /// </summary>
    public class LoginViewModel : ParentViewModel, ILoginViewModel, IClosing
    {
        private ITranslatable _errorText;

        /// <summary>
        /// Indicates if we're currently talking to the service (and the button should be disabled)
        /// </summary>
        private bool _isLoginBusy;

        /// <summary>
        /// Are we logged in already? If so, we just wanted to open the window to get the account, so don't
        /// kill the application when closing.
        /// </summary>
        private bool _isAlreadyLoggedIn;

        /// <summary>
        /// delegate to be called when the login window closes
        /// </summary>
        private ILoginViewModel.LoginWindowClosingDelegate _closeCallback; //(bool hasLoggedIn, bool isDifferentUserAfterSignIn)

        private bool _isLoginMode;
        private bool _showError;
        private bool _isSendingRequest;
        private bool _clearPasswordNow;
        private string _name;
        private string _email;
        private SecureString _password;
        private bool _isPasswordViewable;
        private bool _loginOrSignupSuccess;
        private bool _isDifferentUser;
        private readonly MainWindowViewModel _mainWindowView;
        private readonly ManualResetEvent _loginAppEventWaitHandle;

        /// <summary>
        /// Triggers a LoginComplete event - should be registered by the App.Run function to know when to launch MainWindow instead of LoginWindow.
        /// </summary>
        public static event LoginCompleteDelegate Complete;
        /// <summary>
        /// delegate for Complete event.
        /// </summary>
        public delegate void LoginCompleteDelegate(bool canStartOnboardingScan, OnboardingScanStartReason? reason, bool isDifferentUser, bool browserShouldHaveLoginCookie);

        #region Properties

        /// <summary>
        /// Header of window text e.g. Switch to Signup.
        /// </summary>
        public ITranslatable TitleText => IsLoginMode ? Localisation.LoginTitle(Config.Instance.BrandDisplayName)
            : Localisation.SignupTitle(Config.Instance.BrandDisplayName);

        /// <summary>
        /// Text above the text boxes.
        /// </summary>
        public ITranslatable LoginSubtitleText { get; } = Localisation.LoginIntro;

        /// <summary>
        /// Text on the submit button i.e. Login or Signup.
        /// </summary>
        public ITranslatable ButtonText => IsLoginMode ? Localisation.SubmitButtonText : Localisation.CreateAccountButtonText;

        /// <summary>
        /// Text at the bottom of the page to Login if on Signup view and vice versa. 
        /// </summary>
        public ITranslatable SwitchViewText => IsLoginMode ? Localisation.SwitchToSignup : Localisation.SwitchToLogin;

        /// <summary>
        /// The text, if any, to display as an error alert.
        /// </summary>
        public ITranslatable ErrorText
        {
            get { return _errorText; }
            set
            {
                if (Equals(_errorText, value))
                    return;
                _errorText = value;
                OnPropertyChanged(nameof(ErrorText));
            }
        }

        public ITranslatable NameWatermarkText { get; } = Localisation.FullName;

        public ITranslatable EmailWatermarkText { get; } = Localisation.EmailAddress;

        public ITranslatable PasswordWatermarkText { get; } = Localisation.Password;

        public ITranslatable ForgetPasswordText { get; } = Localisation.ForgotPassword;

        /// <summary>
        /// Actually talking to the service
        /// </summary>
        public bool IsLoginBusy
        {
            get { return _isLoginBusy; }
            set
            {
                if (_isLoginBusy == value)
                    return;
                _isLoginBusy = value;
                OnPropertyChanged(nameof(IsLoginBusy));
            }
        }

        public bool IsAlreadyLoggedIn
        {
            get { return _isAlreadyLoggedIn; }
            set
            {
                if (_isAlreadyLoggedIn == value)
                    return;
                _isAlreadyLoggedIn = value;
                OnPropertyChanged(nameof(IsAlreadyLoggedIn));
            }
        }
        #endregion

        #region Login/Signup Login Mode

        /// <summary>
        /// Delegate to be called when the login window closes
        /// </summary>
        /// <remarks>It gets called with a param you can use to know if the login actually succeeded or just closed itself.</remarks>
        public ILoginViewModel.LoginWindowClosingDelegate CloseCallback
        {
            get { return _closeCallback; }
            set
            {
                if (Equals(_closeCallback, value))
                    return;
                _closeCallback = value;
                OnPropertyChanged(nameof(CloseCallback));
            }
        }

        public string Disclaimer
        {
            get
            {
                string byAuthenticatingAgree = Localisation.ByAuthenticatingAgree;
                string endUserAgreement = Localisation.EndUserAgreement;
                string listSeparator = Localisation.ListSeparator;
                string termsOfService = Localisation.TermsOfService;
                string privacyPolicy = Localisation.PrivacyPolicy;
                string andText = Localisation.andText;
                return L._(Localisation.DisclaimerFormat, byAuthenticatingAgree, Config.Instance.BrandDisplayName, endUserAgreement, listSeparator, termsOfService, andText, privacyPolicy);
            }
        }

        public Validater FullNameValidater { get; }

        /// <summary>
        /// Validator for <see cref="Email"/>
        /// </summary>
        public Validater EmailValidater { get; }

        /// <summary>
        /// Validator for <see cref="Password"/>
        /// </summary>
        public Validater PasswordValidater { get; }


        /// <summary>
        /// Login mode (rather than signup mode)
        /// </summary>
        public bool IsLoginMode
        {
            get { return _isLoginMode; }
            set
            {
                if (_isLoginMode == value)
                    return;
                _isLoginMode = value;
                OnPropertyChanged(nameof(TitleText));
                OnPropertyChanged(nameof(ButtonText));
                OnPropertyChanged(nameof(SwitchViewText));
                OnPropertyChanged(nameof(AnalyticsViewName));
                OnPropertyChanged(nameof(IsLoginMode));
            }
        }

        /// <summary>
        /// True if there's an error state to be reported by <see cref="ErrorText"/> and a red error highlight shown
        /// </summary>
        public bool ShowError
        {
            get { return _showError; }
            set
            {
                if (_showError == value)
                    return;
                _showError = value;
                OnPropertyChanged(nameof(ShowError));
            }
        }

        /// <summary>
        /// Useful when we're waiting on a service response, for disabling inputs a while we're at it
        /// </summary>
        public bool IsSendingRequest
        {
            get { return _isSendingRequest; }
            set
            {
                if (_isSendingRequest == value)
                    return;
                _isSendingRequest = value;
                OnPropertyChanged(nameof(IsSendingRequest));
            }
        }

        /// <summary>
        /// When this is true, <see cref="PasswordControl"/> (or whatever displays the user's <see cref="Password"/>) should clear (overwrite with zeros) the raw string stored within
        /// </summary>
        public bool ClearPasswordNow
        {
            get { return _clearPasswordNow; }
            set
            {
                if (_clearPasswordNow == value)
                    return;
                _clearPasswordNow = value;
                OnPropertyChanged(nameof(ClearPasswordNow));
            }
        }

        #endregion

        #region User-entered properties
        /// <summary>
        /// Only used in Signup view
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                    return;
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                if (string.Equals(_email, value, StringComparison.Ordinal))
                    return;
                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        /// <summary>
        /// For a bit more security, the user's password is stored in a SecureString, to keep it out of memory for potentially long times.
        /// </summary>
        public SecureString Password
        {
            get { return _password; }
            set
            {
                if (Equals(_password, value))
                    return;
                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        /// <summary>
        /// If true, <see cref="Password"/> should be displayed in PlainText. If false, the eyeball should be closed.
        /// </summary>
        public bool IsPasswordViewable
        {
            get { return _isPasswordViewable; }
            set
            {
                if (_isPasswordViewable == value)
                    return;
                _isPasswordViewable = value;
                OnPropertyChanged(nameof(IsPasswordViewable));
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Execute on the <see cref="SwitchViewText"/> link to login if in signup view and vice versa
        /// </summary>
        public ICommand SwitchViewCommand { get; }

        public ICommand RemoveErrorCommand { get; }

        /// <summary>
        /// Login or Signup depending on <see cref="IsLoginMode"/>. Basically what happpens when you click the blue Submit button, which also submits on enter keypress in the textbox
        /// </summary>
        public ICommand LoginOrSignupCommand { get; }

        /// <summary>
        /// Execute the forgot password link thing at the bottom
        /// </summary>
        public ICommand ForgotPasswordCommand { get; }

        public ICommand PrivacyPolicyCommand { get; }

        public ICommand EulaCommand { get; }

        public ICommand TermsCommand { get; }

        /// <summary>
        /// Indicates if <see cref="DoLoginOrSignup"/> finished successfully (so we can fire the <see cref="CloseCallback"/> if the window is closed after this event)
        /// </summary>
        private bool LoginOrSignupSuccess
        {
            get { return _loginOrSignupSuccess; }
            set
            {
                if (_loginOrSignupSuccess == value)
                    return;
                _loginOrSignupSuccess = value;
                OnPropertyChanged(nameof(LoginOrSignupSuccess));
            }
        }

        #endregion

        public bool IsDifferentUser
        {
            get => _isDifferentUser;
            set
            {
                if (_isDifferentUser == value) return;
                _isDifferentUser = value;
                OnPropertyChanged(nameof(IsDifferentUser));
            }
        }

        /// <summary>
        /// Analytics view name for the window
        /// </summary>
        public string AnalyticsViewName => IsLoginMode ? Localisation.AnalyticsLoginViewName : Localisation.AnalyticsSignupViewName;

        /// <summary>
        /// Builds the commands and validators and subscribes to service and locale events. The
        /// handle starts unset, so a completion after login waits until the service reports the
        /// logged-in state or the wait times out.
        /// </summary>
        public LoginViewModel(MainWindowViewModel mainWindowView)
        {
            _mainWindowView = mainWindowView;

            // Manual reset: once set it stays set until OnComplete resets it, so a LoggedIn signal
            // that arrives before the wait still lets the wait return at once.
            _loginAppEventWaitHandle = new ManualResetEvent(false);

            // The returned task is discarded, because the command cannot await it. DoLoginOrSignup
            // catches its own exceptions so none go unobserved.
            LoginOrSignupCommand = new RelayCommand(obj => _ = DoLoginOrSignup(obj));
            SwitchViewCommand = new RelayCommand(SwitchView);
            ForgotPasswordCommand = new RelayCommand(ForgotPassword);
            RemoveErrorCommand = new RelayCommand(RemoveError);
            PrivacyPolicyCommand = new RelayCommand(PrivacyPolicy);
            TermsCommand = new RelayCommand(Terms);
            EulaCommand = new RelayCommand(DoEula);

            // The trim delegates mean leading or trailing spaces do not count towards the length
            // checks. For example, " ab " trims to "ab", which is 2 characters and below the 3
            // passed here.
            FullNameValidater = Validater.CreateNameValidater(
                3,
                input => input?.Trim());

            PasswordValidater = Validater.CreatePasswordValidater(
                3,
                input => input?.Trim());

            EmailValidater = Validater.CreateEmailValidater(
                input => input?.Trim());

            // Only sets the wait handle. OnComplete waits on it before raising Complete, so the
            // main window opens only after the service has confirmed the login or 30 seconds have
            // passed.
            ServiceState.LoggedIn += async (wasSignup, account) =>
            {
                try
                {
                    _loginAppEventWaitHandle.Set();
                }
                catch (Exception e)
                {
                    Log.Exception(LogCat, e);
                }
            };
            // ErrorText and Disclaimer are included because their text depends on the current
            // locale, so bindings must read them again after a language change.
            L.LocaleChanged += (_, _) =>
                OnPropertyChanged(
                    nameof(TitleText),
                    nameof(NameWatermarkText),
                    nameof(EmailWatermarkText),
                    nameof(SwitchViewText),
                    nameof(ButtonText),
                    nameof(PasswordWatermarkText),
                    nameof(ErrorText),
                    nameof(ForgetPasswordText),
                    nameof(Disclaimer),
                    nameof(LoginSubtitleText));
        }

        /// <summary>
        /// Entry point for the submit command. Busy and sending flags are raised before the request
        /// and always lowered at the end, whatever the outcome, so the inputs become usable again
        /// after a failure.
        /// </summary>
        private async Task DoLoginOrSignup(object parameter = null)
        {
            bool wasSuccessful = true;

            try
            {
                IsLoginBusy = true;

                // The password is hidden before the request is sent. The extra notification fires
                // even when the value was already false.
                IsPasswordViewable = false;
                OnPropertyChanged(nameof(IsPasswordViewable));
            
                IsSendingRequest = true;
                // Clears the errors from any earlier attempt so they do not stay visible beside a
                // new result.
                RemoveError();
                try
                {
                    if (IsLoginMode)
                    {
                        await DoLogin();
                    }
                    else
                    {
                        await DoSignup();
                    }
                }
                catch (Exception e)
                {
                    Log.Exception(LogCat, e);

                    // Service errors arrive as exceptions thrown by DoLogin or DoSignup, so the
                    // server's message is shown to the user as is.
                    ErrorText = e.Message.WrapAsTranslatable();
                    ShowError = true;
                    wasSuccessful = false;
                    IsLoginBusy = false;
                }
            }
            catch (Exception e)
            {
                IsLoginBusy = false;
                wasSuccessful = false;
                Log.Exception(LogCat, e);
            }

            IsLoginBusy = false;
            // A validation failure returns from DoLogin or DoSignup without throwing and sets
            // ShowError. Checking ShowError here treats that case as a failure too.
            HandleLoginFinished(wasSuccessful && !ShowError);
        }

        private async Task DoLogin()
        {
            // Trimmed before it is validated and sent, so the value sent and the one compared in
            // IsDifferentUserLoginAttempt are the same.
            Email = Email?.Trim();
            ValidationResult emailAddressValidation = EmailValidater.Validate(Email);

            var encryptedPassword = string.Empty;
            // The password stays pinned only inside this block. The plain string is encrypted
            // while pinned, and the pin is released before the network call.
            using (var pinnedPassword = new PinnedString(Password,
                       ex => Log.Exception(LogCat, ex)))
            {
                var passwordValidation = PasswordValidater.Validate(pinnedPassword.String);
                // Both results are computed before this check, so every invalid field is reported
                // in one message rather than one at a time.
                if (!emailAddressValidation.IsValid || !passwordValidation.IsValid)
                {
                    ShowValidationError(emailAddressValidation,
                        passwordValidation);
                    return;
                }

                using var phrase = new PinnedString(LoginRequest.Phrase(),
                    ex => Log.Exception(LogCat, ex));

                encryptedPassword = StringEncrypter.EncryptString(
                    pinnedPassword.String,
                    phrase.String);
            }

            // Worked out before the request, so it reflects the account that was logged in before
            // this attempt.
            IsDifferentUser = IsDifferentUserLoginAttempt(Email);
            var loginResponse = await IpcClients.InvokeAsync<SSApp.SSAppClient, LoginSignupResponse>(
                async ssAppClient => await ssAppClient.LoginAsync(new LoginRequest
                {
                    EncyptedPassword = encryptedPassword,
                    Email = Email
                }));

            // A failed response becomes an exception, which DoLoginOrSignup shows in ErrorText.
            if (!loginResponse.Success)
                throw new Exception(loginResponse.Error);

            // Set before OnComplete, so closing the window from now on counts as a success and
            // does not exit the process.
            LoginOrSignupSuccess = true;
            try
            {
                // The onboarding scan is offered only to unpaid accounts, and only when
                // Switches.IsInstalled is true.
                bool canStartOnboardingScan = !loginResponse.Account.IsPaid && Switches.IsInstalled;
                OnComplete(canStartOnboardingScan,
                           canStartOnboardingScan ?
                               OnboardingScanStartReason.AccountType :
                               null,
                           IsDifferentUser,
                           false);
                
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e);
            }
        }

        /// <summary>
        /// Perform a registration/signup (IsLoginMode is false)
        /// </summary>
        private async Task DoSignup()
        {
            // Name and Email are trimmed and written back, so the fields show exactly what is
            // sent.
            Name = Name?.Trim();
            Email = Email?.Trim();
            var nameValidation = FullNameValidater.Validate(Name);
            ValidationResult emailAddressValidation = EmailValidater.Validate(Email);

            var encryptedPassword = string.Empty;
            using (var pinnedPassword = new PinnedString(Password,
                       ex => Log.Exception(LogCat, ex)))
            {
                var passwordValidation = PasswordValidater.Validate(pinnedPassword.String);
                if (!nameValidation.IsValid
                        || !emailAddressValidation.IsValid
                        || !passwordValidation.IsValid)
                {
                    // Same approach as login, with the name included. Only the invalid results end
                    // up in the message.
                    ShowValidationError([
                        nameValidation,
                        emailAddressValidation,
                        passwordValidation]);
                    return;
                }

                using var phrase = new PinnedString(LoginRequest.Phrase(),
                    ex => Log.Exception(LogCat, ex));
                encryptedPassword = StringEncrypter.EncryptString(pinnedPassword.String, phrase.String);
            }

            IsDifferentUser = IsDifferentUserLoginAttempt(Email);
            var signupResponse = await IpcClients.InvokeAsync<SSApp.SSAppClient, LoginSignupResponse>(
                async ssAppClient => await
                    ssAppClient.SignupAsync(new SignupRequest
                    {
                        Name = Name,
                        EncyptedPassword = encryptedPassword,
                        Email = Email
                    }));
            
            if (!signupResponse.Success)
                throw new Exception(signupResponse.Error);

            LoginOrSignupSuccess = true;
            
            try
            {
                // After a sign-up the onboarding scan is always allowed, with no check of paid
                // status or installation.
                OnComplete(canStartOnboardingScan:true, OnboardingScanStartReason.AccountType, IsDifferentUser, false);
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e);
            }
        }

        /// <summary>
        /// False when the e-mail is null. Otherwise true when it differs, ignoring case, from the
        /// current account's e-mail. If there is no current account, the comparison is with null,
        /// which gives true.
        /// </summary>
        private bool IsDifferentUserLoginAttempt(string newEmail)
        {
            return newEmail == null 
                ? false 
                : !newEmail.Equals(ServiceState.Account?.Email, StringComparison.OrdinalIgnoreCase);
        }

        private void ShowValidationError(params ValidationResult[] validationResults)
        {
            // Joins the invalid results one per line, using each result's string form.
            var errorMessage = string.Join(Environment.NewLine,
                validationResults.Where(p => !p.IsValid));
            ErrorText = errorMessage.WrapAsTranslatable();
            ShowError = true;
        }

        #region Commands

        private void SwitchView(object parameter = null)
        {
            IsLoginMode = !IsLoginMode;
            RemoveError();
        }

        private void RemoveError(object parameter = null)
        {
            ShowError = false;
            ErrorText = null;
            FullNameValidater.ClearErrors();
            EmailValidater.ClearErrors();
            PasswordValidater.ClearErrors();
        }

        private void ForgotPassword(object parameter = null)
        {
            GUI.Util.WebLinks.LoginToWebsite(new(true, GUI.Util.SS_URL.FORGOT_PASSWORD, AnalyticsViewName, Localisation.ForgotPassword), SS_URL_ORIGIN.LOGIN_WINDOW);
        }

        private void PrivacyPolicy(object parameter = null) => Util.WebLinks.GoToWebsite(new WebAnalyticsInfo (true, SS_URL.PRIVACY_POLICY, AnalyticsViewName, Localisation.TermsAndPrivacyPolicy), SS_URL_ORIGIN.LOGIN_WINDOW);
        private void Terms(object parameter = null) => Util.WebLinks.GoToWebsite(new WebAnalyticsInfo (true, SS_URL.TERMS, AnalyticsViewName, Localisation.TermsAndPrivacyPolicy), SS_URL_ORIGIN.LOGIN_WINDOW);
        private void DoEula(object parameter = null) => Util.WebLinks.GoToWebsite(new WebAnalyticsInfo (true, SS_URL.EULA, AnalyticsViewName, Localisation.TermsAndPrivacyPolicy), SS_URL_ORIGIN.LOGIN_WINDOW);

        #endregion

        /// <summary>
        /// Clears the entered credentials first, then raises Complete on the UI thread after the
        /// wait, so the main window is created on the dispatcher.
        /// </summary>
        protected virtual void OnComplete(bool canStartOnboardingScan, OnboardingScanStartReason? reason, bool isDifferentUser, bool browserShouldHaveLoginCookie)
        {
            Name = null;
            Email = null;
            Password = null;
            
            //Need Task.Run here so that mainWindow.show and the LoginViewModel.Complete are only fired after the current runtime instructions/iteration are complete
            Task.Run(() =>
            {
                Log.Info(LogCat, Localisation.Wait30SecondsForMainWindowToOpenBeforeClosingLoginWindow);
                // Waits at most 30000 ms (30 s) for the LoggedIn signal. On timeout the result is
                // false, and Complete still fires.
                bool mainWindowWaitResult = _loginAppEventWaitHandle.SafeWaitOne(30000);
                Log.Info(LogCat, $"{Localisation.WaitFinishedMainWindowOpenDevVal}{mainWindowWaitResult}");
                
                // Reset so a later login attempt waits for its own LoggedIn signal.
                _loginAppEventWaitHandle.Reset();
                
                Application.Current.Dispatcher.SafeInvoke(() =>
                {
                    Complete?.Invoke(canStartOnboardingScan, reason, isDifferentUser, browserShouldHaveLoginCookie);
                }, System.Windows.Threading.DispatcherPriority.Normal);
            });
        }

        /// <summary>
        /// Always returns true. The callback receives the result before both flags are reset, so a
        /// reopened window starts clean. Closing before any success while not already logged in
        /// ends the whole process with exit code 0.
        /// </summary>
        public bool OnClosing()
        {
            var wasSuccess = LoginOrSignupSuccess;
            CloseCallback?.Invoke(wasSuccess, IsDifferentUser);
            LoginOrSignupSuccess = false;
            IsDifferentUser = false;
            if (IsAlreadyLoggedIn || wasSuccess)
                return true;
            
            Log.Info(LogCat, Localisation.ExitBeforeLoginSuccess);
            Environment.Exit(0);
            
            return true;
        }

        #region Convenience functions
        /// <summary>
        /// The password is cleared only after success, so a failed attempt keeps the typed password
        /// for a retry.
        /// </summary>
        private void HandleLoginFinished(bool wasSuccessful)
        {
            IsSendingRequest = false;
            ClearPasswordNow = wasSuccessful;
            // A forced collection, aiming to shorten how long freed password strings remain in
            // memory.
            GC.Collect();
        }

        #endregion
    }
}
