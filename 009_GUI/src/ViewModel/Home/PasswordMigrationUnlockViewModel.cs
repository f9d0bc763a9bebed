/*
 * Drives the unlock step of the vault migration. The user enters a master password, which is
 * checked by a validator with minimum length 3 and a trimming transform. After it passes,
 * PasswordManager is unlocked, every entry is read and handed to StartProcessing subscribers, and
 * the parent moves to its Processing state. Skipping instead sends an IPC account-migration
 * request and moves the parent to Install. Errors show through ErrorText and ShowError, and
 * RemoveErrorCommand clears them along with the validator's errors.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Windows.Input;
using GUI.Util;
using Ipc.Protos.SSApp;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Validation;

namespace GUI.ViewModel.Home
{
    public partial class PasswordMigrationUnlockViewModel : ParentViewModel
    {


        /// <summary>
        /// Subscribers receive the full list of entries read from the unlocked vault.
        /// </summary>
        public delegate void StartProcessingDelegate(List<PasswordManager.PwdEntry> pwdEntry);
        public event StartProcessingDelegate? StartProcessing;

        private bool _clearPasswordNow;
        public bool ClearPasswordNow
        {
            get => _clearPasswordNow;
            set
            {
                if (_clearPasswordNow == value)
                    return;
                _clearPasswordNow = value;

                OnPropertyChanged(nameof(ClearPasswordNow));
            }
        }

        private SecureString? _password;
        public SecureString? Password
        {
            get => _password;
            set
            {
                if (Equals(_password, value))
                    return;
                _password = value;

                OnPropertyChanged(nameof(Password));
            }
        }

        private ITranslatable? _errorText;
        public ITranslatable? ErrorText
        {
            get => _errorText;
            set
            {
                if (Equals(_errorText, value))
                    return;

                _errorText = value;
                OnPropertyChanged(nameof(ErrorText));
            }
        }

        private Validater? _passwordValidater;

        public Validater? PasswordValidater
        {
            get => _passwordValidater;
            set
            {
                if (Equals(_passwordValidater, value))
                    return;
                _passwordValidater = value;
                OnPropertyChanged(nameof(PasswordValidater));
            }
        }

        public ITranslatable HeaderText { get; } = L._I(PASSWORD_NEEDED);
        public ITranslatable SmallHeaderText { get; } = L._I(IMPORT_NEW_EXTENSION_PASSWORD_FROM_EXTENSION2);
        public ITranslatable ButtonText { get; } = L._I(CLEAR_PASSWORD_AND_CONTINUE);
        public ITranslatable ButtonTextSkip { get; } = L._I(SKIP_THIS_STEP);
        public ITranslatable PasswordWatermarkText { get; } = L._I(ENTER_MASTER_PASSWORD_PASSWORD);

        public ICommand UnlockVaultCommand { get; }

        public ICommand SkipThisStepCommand { get; }

        public ICommand RemoveErrorCommand { get; }

        private bool _showError;
        public bool ShowError
        {
            get => _showError;
            set
            {
                if (_showError == value)
                    return;
                _showError = value;

                OnPropertyChanged(nameof(ShowError));
            }
        }

        private PasswordVaultMigrationViewModel _passwordVaultMigrationViewModel;

        public PasswordMigrationUnlockViewModel(PasswordVaultMigrationViewModel passwordVaultMigrationViewModel)
        {
            // The transform trims its input, so "  ab " becomes "ab".
            PasswordValidater = Validater.CreatePasswordValidater(
                MinLength: 3,
                input => input?.Trim());

            _passwordVaultMigrationViewModel = passwordVaultMigrationViewModel;

            // Each method is passed with the null-forgiving operator and has an optional
            // parameter, so a null command parameter is accepted.
            UnlockVaultCommand = new RelayCommand(UnlockClicked!);

            RemoveErrorCommand =
                 new RelayCommand(RemoveError!);

            SkipThisStepCommand = new RelayCommand(SkipThisStep!);
        }

        public void InvalidateLocale()
        {
            // Raises changes for the translatable texts, plus the name "ErrorWatermarkText", so
            // bindings refresh after a language change.
            OnPropertyChanged("ErrorWatermarkText",
                nameof(SmallHeaderText),
                nameof(ErrorText),
                nameof(ButtonText),
                nameof(ButtonTextSkip),
                nameof(PasswordWatermarkText));
        }

        public void OnStartProcessing(List<PasswordManager.PwdEntry> pwdEntry)
        {
            // If there are no subscribers, the list is simply not delivered.
            StartProcessing?.Invoke(pwdEntry);
        }

        /// <summary>
        /// The migration request runs without being awaited, and its own failures are logged inside
        /// the lambda. The parent moves to Install at once, and ClearPasswordNow is set.
        /// </summary>
        private void SkipThisStep(object? parameter = null)
        {
            try
            {
                IpcClients.InvokeAsync<SSApp.SSAppClient>(async static ssAppClient =>
                {
                    try
                    {
                        var migratePasswordVaultUserAccountResponse = await ssAppClient.MigratePasswordVaultUserAccountAsync(new Google.Protobuf.WellKnownTypes.Empty());
                        Log.Info($"{nameof(PasswordMigrationUnlockViewModel)}: MigratePasswordVaultUserAccountAsync, Success: {migratePasswordVaultUserAccountResponse.Success}");
                    }
                    catch(Exception e)
                    {
                        Log.Exception(e, LIMITED_ERROR);
                    }
                });

                _passwordVaultMigrationViewModel.UiState = MigrationUiState.Install;
                ClearPasswordNow = true;
            }
            catch (Exception e)
            {
                Log.Exception(e, LIMITED_ERROR);
            }
        }
        private void UnlockClicked(object? parameter = null)
        {
            DoUnlock();
        }

        /// <summary>
        /// The validator sees the password only as a pinned string, and only inside the using
        /// block. Failing validation shows an incorrect-password error and stops before the vault
        /// is touched.
        /// </summary>
        private void DoUnlock()
        {
            using (PinnedString ps = new(Password!, ex => { Log.Exception(LogCat, ex, LIMITED_ERROR); }))
            {
                if (!PasswordValidater!.Validate(ps.String!).IsValid)
                {
                    ErrorText = L._I(INCORRECT_PASSWORD);
                    ShowError = true;
                    return;
                }
            }

            List<PasswordManager.PwdEntry> final;

            try
            {
                // Unlocks with the entered password and the value 30.
                PasswordManager.PwdManager.Unlock(Password!, 30);
                final = PasswordManager.PwdManager.All().ToList();

                // Event handlers run synchronously inside the try block. An exception in a handler
                // is shown as an unlock error and stops the step change below.
                OnStartProcessing(final);
            }
            catch (Exception e)
            {
                // The raw exception message is wrapped as the displayed text instead of a
                // translated string.
                ErrorText = e.Message.WrapAsTranslatable();
                ShowError = true;
                return;
            }

            // Reached only when unlocking, listing and the handlers all succeeded.
            _passwordVaultMigrationViewModel.UiState = MigrationUiState.Processing;
            OnPropertyChanged("IsPasswordProcessing");
            ClearPasswordNow = true;
        }

        private void RemoveError(object? parameter = null)
        {
            // Hides the error, drops its text, and clears the validator's errors so the input no
            // longer shows as invalid.
            ShowError = false;
            ErrorText = null;
            PasswordValidater!.ClearErrors();
        }
    }
}
