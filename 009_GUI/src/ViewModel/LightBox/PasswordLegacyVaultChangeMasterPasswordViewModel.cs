/*
 * Backs the light box that changes the legacy vault's master password. The view supplies the three
 * typed passwords through PwdOldDelegate, PwdNewDelegate and PwdConfirmDelegate. The validators
 * and Update call these on demand rather than storing the text. Update validates all three and
 * gates re-entry with IsUpdating under a lock. On a worker thread it then verifies the old
 * password and changes it, marshalling the list reload, the UpdatedSuccessfully callback and
 * closing back to the dispatcher. A wrong old password appears on the old-password field through a
 * replacement validator that always fails; other errors go to the parent's error display.
 */
using PasswordManager;
using System;
using System.Security;
using System.Security.Authentication;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GUI.View.LightBox.LegacyPasswordVault;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Validation;
using GUI.ViewModel.Home;

namespace GUI.ViewModel.LightBox;

public class PasswordLegacyVaultChangeMasterPasswordViewModel : ParentViewModel, ILightBoxHeaderViewModel, ILightBoxFooterViewModel
{
    public ICommand LightBoxButtonCommand { get; }

    public ICommand LightBoxSecondaryButtonCommand { get; }

    /// <summary>
    /// True while a change runs; it disables both footer buttons and makes a second Update return
    /// early.
    /// </summary>
    public bool IsUpdating
    {
        get => _isUpdating;
        set
        {
            if (_isUpdating == value) return;
            _isUpdating = value;
            OnPropertyChanged(nameof(IsUpdating));
            OnPropertyChanged(nameof(LightBoxButtonsEnabled));
        }
    }

    /// <summary>
    /// Null until the first Update. It is replaced rather than changed, and the setter raises
    /// PropertyChanged so the view binds to the new validator.
    /// </summary>
    public Validater OldValidater
    {
        get => _oldValidater;
        private set
        {
            if (Equals(_oldValidater, value)) return;
            _oldValidater = value;
            OnPropertyChanged(nameof(OldValidater));
        }
    }

    public Validater NewValidater { get; }

    public Validater ConfirmValidater { get; }

    public ITranslatable OldWatermarkText { get; } = _Api.LightBox_Password_OldPasswordWatermarkText;

    public ITranslatable NewWatermarkText { get; } = _Api.LightBox_Password_NewPassWordWatermarkText;

    public ITranslatable ConfirmWatermarkText { get; } = _Api.LightBox_Password_ConfirmPasswordWatermarkText;

    public ITranslatable LightBoxHeaderText { get; } = _Api.LightBox_Password_ChangeMasterPassword;

    public ITranslatable LightBoxSubHeaderText { get; } = _Api.LightBox_Password_ChangeMasterText;

    public bool LightBoxButtonsEnabled => !IsUpdating;

    public ITranslatable LightBoxButtonText { get; } = _Api.Button_Ok;

    public bool ShowLightBoxSecondaryButton => true;

    public ITranslatable LightBoxSecondaryButtonText { get; } = _Api.Button_Cancel;

    public bool IsDestructiveLightBoxButton => false;

    public bool IsNestedLightBox => false;

    /// <summary>
    /// Set by the view; while a delegate is null the validators see null text and report the field
    /// invalid.
    /// </summary>
    public Func<string> PwdOldDelegate
    {
        get => _pwdOldDelegate;
        set
        {
            if (Equals(_pwdOldDelegate, value)) return;
            _pwdOldDelegate = value;
            OnPropertyChanged(nameof(PwdOldDelegate));
        }
    }

    public Func<string> PwdNewDelegate
    {
        get => _pwdNewDelegate;
        set
        {
            if (Equals(_pwdNewDelegate, value)) return;
            _pwdNewDelegate = value;
            OnPropertyChanged(nameof(PwdNewDelegate));
        }
    }

    public Func<string> PwdConfirmDelegate
    {
        get => _pwdConfirmDelegate;
        set
        {
            if (Equals(_pwdConfirmDelegate, value)) return;
            _pwdConfirmDelegate = value;
            OnPropertyChanged(nameof(PwdConfirmDelegate));
        }
    }

    /// <summary>
    /// Called on the dispatcher after a successful change, before the light box closes.
    /// </summary>
    public Action UpdatedSuccessfully
    {
        get => _updatedSuccessfully;
        set
        {
            if (Equals(_updatedSuccessfully, value)) return;
            _updatedSuccessfully = value;
            OnPropertyChanged(nameof(UpdatedSuccessfully));
        }
    }

    private readonly PasswordViewModel _passwordViewModel;
    private bool _isUpdating;
    private Validater _oldValidater;
    private Func<string> _pwdOldDelegate;
    private Func<string> _pwdNewDelegate;
    private Func<string> _pwdConfirmDelegate;
    private Action _updatedSuccessfully;

    public PasswordLegacyVaultChangeMasterPasswordViewModel(PasswordViewModel passwordViewModel)
    {
        _passwordViewModel = passwordViewModel;
        // Both commands are still null here, so ??= always assigns. Cancel passes its command
        // parameter straight to CloseCurrentLightBox.
        LightBoxSecondaryButtonCommand ??= new RelayCommand(_passwordViewModel.CloseCurrentLightBox);
        LightBoxButtonCommand ??= new RelayCommand(obj => Update(obj));

        // Ignores its input and reads PwdNewDelegate instead. An empty new password returns at
        // once with "required". Old "abc" with new "abc" fails as "must be different".
        NewValidater = new Validater((i) =>
        {
            var result = new ValidationResult { IsValid = true };
            var pwd = PwdNewDelegate?.Invoke();
            if (string.IsNullOrEmpty(pwd))
            {
                result.IsValid = false;
                result.Messages.Add(_Api.LightBox_Password_Error_NewMasterPasswordRequired);
                return result;
            }

            if (PwdOldDelegate?.Invoke() == pwd)
            {
                result.IsValid = false;
                result.Messages.Add(_Api.LightBox_Password_Error_NewMasterPasswordMustBeDifferent);
            }

            return result;
        });

        // Also ignores its input. It fails when the new password is empty or the confirmation
        // differs; a null confirm delegate yields null, which never equals a non-empty new
        // password.
        ConfirmValidater = new Validater((input) =>
        {
            var result = new ValidationResult { IsValid = true };
            var pwd = PwdNewDelegate?.Invoke();
            if (string.IsNullOrEmpty(pwd) || pwd != PwdConfirmDelegate?.Invoke())
            {
                result.IsValid = false;
                result.Messages.Add(_Api.LightBox_Password_Error_NewMasterPasswordDoesntMatch);
            }

            return result;
        });
    }

    public void InvalidateLocale()
    {
        OnPropertyChanged(
            nameof(OldWatermarkText),
            nameof(LightBoxHeaderText),
            nameof(NewWatermarkText),
            nameof(LightBoxButtonText),
            nameof(LightBoxSecondaryButtonText),
            nameof(LightBoxSubHeaderText),
            nameof(ConfirmWatermarkText)
        );
    }

    private async Task Update(object commandParameter = null)
    {
        // Recreated with a plain "required" check on every Update, so a wrong-password validator
        // left by an earlier attempt does not stay in force.
        OldValidater = new Validater((input) =>
                {
                    var result = new ValidationResult();
                    result.IsValid = !string.IsNullOrEmpty(input);
                    if (!result.IsValid)
                    {
                        result.Messages.Add(_Api.LightBox_Password_Error_Required);
                    }
                    return result;
                });

        var oldResult = OldValidater.Validate(PwdOldDelegate?.Invoke());
        var newResult = NewValidater.Validate(PwdNewDelegate?.Invoke());
        var confirmResult = ConfirmValidater.Validate(PwdConfirmDelegate?.Invoke());

        // All three results are computed before this check, so each invalid field shows its
        // message.
        if (!oldResult.IsValid || !newResult.IsValid || !confirmResult.IsValid) return;

        lock(this)
        {
            if (IsUpdating)
            {
                return;
            }
            IsUpdating = true;
        }

        // The text is read again after the gate and turned into SecureStrings, which the finally
        // block disposes whether the change succeeds or fails.
        var old = PwdOldDelegate?.Invoke()?.ToSecureString();
        var newPassword = PwdNewDelegate?.Invoke()?.ToSecureString();
        var confirm = PwdConfirmDelegate?.Invoke()?.ToSecureString();

        try
        {
            await Task.Run(() =>
            {
                // A null value or failed verification becomes an InvalidCredentialException, which
                // the first catch routes to the old-password field instead of the general error
                // display.
                if (old is null || newPassword is null || confirm is null || PwdManager.VerifyMasterPassword(old) == false)
                {
                    throw new InvalidCredentialException(_Api.LightBox_Password_Error_OldPwdIncorrect);
                }

                PwdManager.ChangePassword(old, newPassword);
                // This code runs inside Task.Run, so the list reload, callback and close are sent
                // back to the UI dispatcher.
                Application.Current.Dispatcher.SafeInvoke(() =>
                {
                    _passwordViewModel.LegacyVaultListViewModel.ReloadAll();
                    UpdatedSuccessfully?.Invoke();
                    _passwordViewModel.CloseCurrentLightBox(null);
                });
            });
        }
        catch (InvalidCredentialException icEx)
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                // The replacement validator fails regardless of input and carries the exception
                // text; Validate(null) shows that message on the field at once.
                OldValidater = new Validater((input) =>
                {
                    var result = new ValidationResult();
                    result.IsValid = false;
                    result.Messages.Add(icEx.Message.WrapAsTranslatable());
                    return result;
                });
                OldValidater.Validate(null);
            });
        }
        catch (Exception ex)
        {
            // Any other failure, such as one from ChangePassword, is logged and shown through the
            // parent on the dispatcher.
            Log.Exception(LogCat, ex);
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                ShowError(ex);
            });
        }
        finally
        {
            lock (this)
            {
                // Cleared after success and failure alike, so the buttons re-enable whenever the
                // light box stays open.
                IsUpdating = false;
            }

            old?.Dispose();
            newPassword?.Dispose();
            confirm?.Dispose();
        }
    }

    /// <summary>
    /// A newline and the exception message fill the format arguments of the change-failed text.
    /// </summary>
    private void ShowError(Exception error)
    {
        _passwordViewModel.ShowError(_Api.LightBox_Password_PasswordChangeFailed.Args(Environment.NewLine, error.Message));
    }
}
