/*
 * Backs the password-migration install step: it exposes localized texts and four commands, and
 * works through the parent PasswordViewModel it receives. Install and ReadNow open web pages
 * through WebLinks.LoginToWebsiteAsync, tagging them with an analytics view name built from the
 * parent's navigation item. DoneClicked sends an IPC request marking the vault export as saved,
 * then switches the parent to its splash state and refreshes it in the background. Delete removes
 * the export file named after the account id from the desktop. IsEnabled decides whether the read
 * and delete buttons show their action text or the user-not-found text.
 */
#nullable enable
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Brand;
using GUI.Controls;
using GUI.Util;
using Ipc.Protos.SSApp;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;

namespace GUI.ViewModel.Home
{
    public partial class PasswordMigrationInstallViewModel : ParentViewModel
    {
        /// <summary>
        /// Read from Config on every get rather than stored, and it is not among the names
        /// InvalidateLocale raises.
        /// </summary>
        public string HeaderText => Loadable<Config>.Instance.PasswordBrandDisplayName;

        /// <summary>
        /// Rebuilt on each read from IsEnabled, which is why the IsEnabled setter raises a change
        /// for this property.
        /// </summary>
        public ITranslatable ButtonReadText
        {
            get
            {
                if (!IsEnabled)
                    return L._I(USER_NOT_FOUND);

                return L._I(READ_NOW);
            }
        }

        public ITranslatable ButtonDeleteText
        {
            get
            {
                if (!IsEnabled)
                    return L._I(USER_NOT_FOUND);

                return L._I(DELETE);
            }
        }

        private bool _isEnabled;

        /// <summary>
        /// The setter returns early when the value is unchanged. Otherwise it raises changes for
        /// both button texts and for the name "Language", not for IsEnabled itself.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;

            set
            {
                if (_isEnabled == value)
                    return;
                _isEnabled = value;

                OnPropertyChanged(nameof(ButtonReadText));
                OnPropertyChanged(nameof(ButtonDeleteText));
                OnPropertyChanged("Language");
            }
        }

        private bool _isVisible;

        /// <summary>
        /// Assigning a new value raises a change for the name "IsContinueHidden" rather than for
        /// IsVisible.
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                if (_isVisible == value)
                    return;
                _isVisible = value;

                OnPropertyChanged("IsContinueHidden");
            }
        }

        public ICommand InstallCommand { get; }
        public ICommand ReadNowCommand { get; }
        public ICommand DeleteCommand { get; }
        public ICommand DoneCommand { get; }

        /// <summary>
        /// Supplies the analytics view name used by Install and ReadNow, and receives the UI state
        /// set by DoneClicked.
        /// </summary>
        private readonly PasswordViewModel _passwordViewModel;

        public ITranslatable SmallHeaderText { get; } = L._I(INSTALL_EXTENSION_TO_PASSWORD_MANAGER_2);
        public ITranslatable SmallHeaderText1 { get; } = L._I(SENSITIVE_DATA);

        /// <summary>
        /// The brand name is passed inside a lambda, so this initializer does not read Config when
        /// the view model is built.
        /// </summary>
        public ITranslatable SmallMessageText1 { get; } =
            L._I(READ_SECURE_MESSAGE,
                () => L.Args(Loadable<Config>.Instance.PasswordBrandDisplayName));

        public ITranslatable SmallHeaderText2 { get; } = L._I(AUTOFILL);

        public ITranslatable SmallMessageText2 { get; } =
            L._I(AUTOFILL_DESCRIPTION,
                () => L.Args(Loadable<Config>.Instance.BrandDisplayName));

        public ITranslatable SmallHeaderText3 { get; } = L._I(CLEAR_SENSITIVE_DATA);

        public ITranslatable SmallMessageText3 { get; } =
            L._I(BECAUSE_WE_UNDERSTAND_THAT_IT_IS_IMPORTANT_TO_CLEAR_SENSITIVE_DATA);

        public ITranslatable ButtonInstallText { get; } = L._I(INSTALL_EXTENSION);

        public ITranslatable ButtonDoneText { get; } = L._I(DONE_EVEN_IF_I_HAVE_NO_PASSWORDS);

        public ITranslatable NoPasswordsText { get; } = L._I(STORED_PASSWORDS_FOUND);

        /// <summary>
        /// Each command wraps a private method whose parameter is optional, so it runs whatever the
        /// binding passes.
        /// </summary>
        public PasswordMigrationInstallViewModel(PasswordViewModel passwordViewModel)
        {
            _passwordViewModel = passwordViewModel;

            InstallCommand = new RelayCommand(Install);

            ReadNowCommand = new RelayCommand(ReadNow);

            DeleteCommand = new RelayCommand(Delete);

            DoneCommand = new RelayCommand(DoneClicked);
        }

        public void InvalidateLocale()
        {
            // Lets bindings fetch every translatable text again after a language change. The
            // button texts that depend on IsEnabled are included in the list.
            OnPropertyChanged(nameof(SmallHeaderText),
                nameof(SmallHeaderText1),
                nameof(SmallMessageText1),
                nameof(SmallHeaderText2),
                nameof(SmallMessageText2),
                nameof(SmallHeaderText3),
                nameof(SmallMessageText3),
                nameof(ButtonInstallText),
                nameof(ButtonReadText),
                nameof(ButtonDeleteText),
                nameof(ButtonDoneText),
                nameof(NoPasswordsText));
        }

        /// <summary>
        /// Logs in to the website and opens the ELSATO URL, with no origin specified. The view name
        /// is "{navigation view name}_{prefix}_{view}", so the analytics shows which navigation
        /// item led here.
        /// </summary>
        private void Install(object? parameter = null)
        {
            WebLinks.LoginToWebsiteAsync(
                        new WebAnalyticsInfo(userInitiated: true,
                            // ReSharper disable once LocalizableElement
                            SS_URL.ELSATO,
                            view: $"{_passwordViewModel.FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName}_{PASSWORD_MIGRATION_VIEW_PREFIX}_{PASSWORD_MIGRATION_VIEW}",
                            source: PASSWORD_MANAGER),
                        SS_URL_ORIGIN.NOT_SPECIFIED,
                        SS_URL_ACTION.NONE);
        }

        /// <summary>
        /// Starts the IPC request without waiting for it. The parent then moves to Splash right
        /// away, and a thread-pool task refreshes the browser extension state before calling
        /// UpdateView(true).
        /// </summary>
        private void DoneClicked(object? parameter = null)
        {
            try
            {
                // The static lambda cannot capture this view model, so it only uses the client it
                // is handed.
                IpcClients.InvokeAsync<SSApp.SSAppClient>(async static ssAppClient =>
                {
                    // Despite its name, this object is the request, and it marks the exported
                    // vault as saved.
                    PasswordVaultExportedStateRequest passwordVaultUserAccountResponse = new()
                    {
                        IsSaved = true
                    };

                    await ssAppClient.SetPasswordVaultExportedAsync(passwordVaultUserAccountResponse);
                });

                _passwordViewModel.UiState = PasswordUiState.Splash;
                // Running on the thread pool keeps the awaited refresh off the calling thread.
                // UpdateView runs only after the refresh has completed, so it sees the new
                // extension state.
                Task.Run(async () =>
                {
                    await _passwordViewModel.RefreshBrowserExtensionState();
                    _passwordViewModel.UpdateView(true);
                });
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e, LIMITED_ERROR);
            }
        }

        /// <summary>
        /// Works like Install but opens the vault-migration help page, with the migration view as
        /// the origin and the migration source.
        /// </summary>
        private void ReadNow(object? parameter = null)
        {
            WebLinks.LoginToWebsiteAsync(
                        new WebAnalyticsInfo(userInitiated: true,
                            SS_URL.HELP_PASSWORD_VAULT_MIGRATION,
                            view:
                            $"{_passwordViewModel.FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName}_{PASSWORD_MIGRATION_VIEW_PREFIX}_{PASSWORD_MIGRATION_VIEW}",
                            source: PASSWORD_VAULT_MIGRATION),
                        SS_URL_ORIGIN.PASSWORD_VAULT_MIGRATION_VIEW,
                        SS_URL_ACTION.NONE);
        }

        /// <summary>
        /// Builds the path Desktop\{account Id}{export extension}. For Id 42 that is the desktop
        /// folder joined with "42" plus the extension. If no file exists there, only a warning is
        /// logged, and any exception is logged instead of being thrown.
        /// </summary>
        private void Delete(object? parameter = null)
        {
            try
            {
                string desktopFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                string file_name = $"{ServiceState.Account.Id}{PASSWORD_EXPORT_FILE_EXTENSION}";
                // The variable is reused here to hold the full file path, not just the folder.
                desktopFolder = Path.Combine(desktopFolder, file_name);
                if (File.Exists(desktopFolder))
                {
                    File.Delete(desktopFolder);
                }
                else
                {
                    Log.Warning(LogCat, PASSWORD_EXPORT_FILE_NOT_FOUND);
                }
            }
            catch (Exception e)
            {
                Log.Exception(e, LIMITED_ERROR);
            }
        }
    }
}
