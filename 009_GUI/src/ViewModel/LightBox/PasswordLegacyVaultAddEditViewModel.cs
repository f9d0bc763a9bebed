/*
 * Backs the light box for adding a new legacy vault entry or editing an existing one. The view
 * edits the PwdEntry's title, URL and username directly, while the password is held as
 * SecureString in Password and PasswordConfirm. In edit mode the constructor snapshots the
 * original text fields and loads the stored password, so Cancel can roll the text back. Save runs
 * the three validators and uses IsSaving to block a second save. It then writes the password into
 * the entry, persists it on a worker thread and, for a new entry, adds it to the parent's list
 * before closing. GeneratePassword opens a nested generator light box that is handed this view
 * model.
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
using Utilizr.WPF.Model;
using Utilizr.WPF.Util;
using Utilizr.WPF.Validation;
using GUI.ViewModel.Home;

namespace GUI.ViewModel.LightBox;

public class PasswordLegacyVaultAddEditViewModel : ParentViewModel, ILightBoxHeaderViewModel, ILightBoxFooterViewModel
{
    /// <summary>
    /// True while a save is in flight; it disables the footer buttons through
    /// LightBoxButtonsEnabled and makes a second Save return early.
    /// </summary>
    private bool _isSaving;

    public PwdEntry PwdEntry { get; }

    public bool InEditMode { get; }

    public bool IsSaving
    {
        get => _isSaving;
        set
        {
            if (_isSaving == value)
            {
                return;
            }

            _isSaving = value;
            // The button text and enabled state are derived from this flag, so both are re-raised
            // here; PropertyChanged.Fody weaves the flag's own change notice.
            OnPropertyChanged(nameof(LightBoxButtonsEnabled));
            OnPropertyChanged(nameof(LightBoxButtonText));
        }
    }

    public bool ShowPassword
    {
        get => _showPassword;
        private set
        {
            if (_showPassword == value)
            {
                return;
            }

            _showPassword = value;
            // The watermark is raised here; PropertyChanged.Fody weaves ShowPassword's own change notice.
            OnPropertyChanged(nameof(PasswordWatermarkText));
        }
    }

    public Validater NameValidater { get; }
    public Validater PasswordValidater { get; }
    public Validater ConfirmPasswordValidater { get; }

    public SecureString Password
    {
        get => _password;
        set
        {
            // Only fire the password changed event when the user has change the value.

            bool check = _password != value;
            _password = value;

            // PropertyChanged is raised on every assignment, but PasswordChanged only when the
            // reference differs; SecureString is compared by reference above, so a new instance
            // with the same characters still counts as a change.
            OnPropertyChanged(nameof(Password));

            if (check == true)
            {
                PasswordChanged?.Invoke(sender: this, EventArgs.Empty);
            }
        }
    }

    public SecureString PasswordConfirm
    {
        get => _passwordConfirm;
        set
        {
            if (_passwordConfirm == value)
            {
                return;
            }

            _passwordConfirm = value;
            OnPropertyChanged(nameof(PasswordConfirm));
        }
    }
    
    /// <summary>
    /// InEditMode is fixed in the constructor, so the header chosen here never switches during the
    /// light box's life.
    /// </summary>
    public ITranslatable LightBoxHeaderText => InEditMode
        ? _Api.LightBox_Password_EditEntry
        : _Api.LightBox_Password_NewEntry;

    public ITranslatable LightBoxSubHeaderText { get; }

    public ITranslatable DisplayNameWatermarkText { get; } = _Api.LightBox_Password_DisplayNameWatermarkText;

    public ITranslatable UrlWatermarkText { get; } = _Api.LightBox_Password_UrlWatermarkText;

    public ITranslatable UsernameWatermarkText { get; } = _Api.LightBox_Password_UsernameWatermarkText;

    public ITranslatable PasswordWatermarkText { get; } = _Api.LightBox_Password_PasswordWatermarkText;

    public ITranslatable ConfirmPasswordWatermarkText { get; } = _Api.LightBox_Password_ConfirmPasswordWatermarkText;

    public ICommand LightBoxButtonCommand { get; }

    public ICommand LightBoxSecondaryButtonCommand { get; }

    public ICommand ViewCommand { get; }

    public ICommand CopyCommand { get; }

    public ITranslatable ViewToolTip { get; } = _Api.KeyboardMouse_Mouse_Global_Preview_ViewLiveStreamButtonTooltip;

    public ITranslatable CopyToolTip { get; } = _Api.Button_Copy;

    public ICommand GeneratePasswordCommand { get; }

    public ITranslatable GenerateToolTip { get; } = _Api.LightBox_Password_GenerateButtonToolTip;

    public bool IsDestructiveLightBoxButton => false;

    public bool LightBoxButtonsEnabled => !IsSaving;

    public ITranslatable LightBoxButtonText { get; } = _Api.Button_Ok;

    public bool ShowLightBoxSecondaryButton => true;

    public ITranslatable LightBoxSecondaryButtonText { get; } = _Api.Button_Cancel;

    public bool IsNestedLightBox => false;

    public event EventHandler PasswordChanged;

    private bool _showPassword;
    private SecureString _password;
    private SecureString _passwordConfirm;
    /// <summary>
    /// Filled only in edit mode, so Cancel can restore them; they stay null when adding.
    /// </summary>
    private readonly string _originalTitle;
    private readonly string _originalUrl;
    private readonly string _originalUsername;

    /// <summary>
    /// The generator view is built on first use and reused on later opens; each open gives it a
    /// fresh DataContext.
    /// </summary>
    private readonly LazyLoadDispatch<GenerateOptions> _guiPwdGenerator;
    private readonly PasswordViewModel _passwordViewModel;
    /// <summary>
    /// Kept so InvalidateLocale can forward to the open generator; null until GeneratePassword
    /// first runs.
    /// </summary>
    private PasswordLegacyVaultGenerateViewModel _generatorViewModel;

    public PasswordLegacyVaultAddEditViewModel(PasswordViewModel passwordViewModel, PwdEntry pwdEntry, bool isEditing)
    {
        _passwordViewModel = passwordViewModel;
        PwdEntry = pwdEntry;
        InEditMode = isEditing;

        _guiPwdGenerator = new LazyLoadDispatch<GenerateOptions>(() => new GenerateOptions());

        // Any property change on the entry marks the parent dirty, including edits typed into the
        // bound fields and Cancel's rollback.
        pwdEntry.PropertyChanged += (s, e) =>
        {
            _passwordViewModel.DirtyFlag = true;
        };

        if (InEditMode)
        {
            _originalTitle = pwdEntry.Title;
            _originalUrl = pwdEntry.Url;
            _originalUsername = pwdEntry.Username;

            // Both fields get the same SecureString, so the confirm validator passes without the
            // user retyping the stored password.
            var pw = PwdManager.GetPasswordForEntry(pwdEntry);
            // Nothing can subscribe before the constructor returns, so this PasswordChanged raise
            // reaches no handler.
            Password = pw;
            PasswordConfirm = pw;
        }

        ViewCommand = new RelayCommand(ViewPassword);
        CopyCommand = new RelayCommand(CopyPassword);
        GeneratePasswordCommand = new RelayCommand(GeneratePassword);
        // Save catches exceptions from its own steps and reports them, so the command only starts
        // it.
        LightBoxButtonCommand = new RelayCommand(obj => Save(obj));
        LightBoxSecondaryButtonCommand = new RelayCommand(obj => Cancel(obj));

        NameValidater = new Validater(i =>
        {
            // A null input lifts Length to null, and null > 0 is false, so null and empty both
            // fail.
            var res = new ValidationResult { IsValid = i?.Length > 0 };
            if (!res.IsValid)
            {
                res.Messages.Add(_Api.LightBox_Password_Error_InvalidDisplayName);
            }

            return res;
        });
        // An empty confirmation reports "required". A mismatch is checked only when both values
        // are non-empty, so an empty Password with confirm "abc" passes here and is reported by
        // PasswordValidater instead.
        ConfirmPasswordValidater = new Validater(input =>
        {
            var res = new ValidationResult { IsValid = true };
            if (string.IsNullOrEmpty(input))
            {
                res.IsValid = false;
                res.Messages.Add(_Api.LightBox_Password_Error_Confirm_InvalidPassword);
            }

            if (!string.IsNullOrEmpty(input) && Password?.Length > 0 && input != Password.ToUnsecureString())
            {
                res.IsValid = false;
                res.Messages.Add(_Api.LightBox_Password_Error_Confirm_PasswordDoesntMatch);
            }

            return res;
        });
        PasswordValidater = new Validater(i =>
        {
            var res = new ValidationResult { IsValid = i?.Length > 0 };
            if (!res.IsValid)
            {
                res.Messages.Add(_Api.LightBox_Password_Error_Invalid);
            }

            return res;
        });
    }

    /// <summary>
    /// Re-raises each translatable property so bindings re-read the text after a language change,
    /// then forwards to the generator if one was opened.
    /// </summary>
    public void InvalidateLocale()
    {
        OnPropertyChanged(
            nameof(DisplayNameWatermarkText),
            nameof(UrlWatermarkText),
            nameof(UsernameWatermarkText),
            nameof(PasswordWatermarkText),
            nameof(LightBoxButtonText),
            nameof(LightBoxSecondaryButtonText),
            nameof(ViewToolTip),
            nameof(CopyToolTip),
            nameof(ConfirmPasswordWatermarkText),
            nameof(GenerateToolTip),
            nameof(LightBoxHeaderText)
        );

        _generatorViewModel?.InvalidateLocale();
    }

    private async Task Save(object parameter = null)
    {
        try
        {
            // Validation runs before the gate, so invalid input only updates field messages and
            // leaves IsSaving untouched.
            if (Validate().IsValid == false) return;

            // The check and set happen together under the lock, so a second OK click during the
            // awaited save returns. IsSaving is cleared only on failure, because success closes
            // the light box.
            lock(this)
            {
                if (IsSaving)
                {
                    return;
                }
                IsSaving = true;
            }

            if (Password is null)
            {
                throw new InvalidOperationException(_Api.LightBox_Password_Error_NullPassword);
            }

            // The password is written into the entry first, so the background Save persists it;
            // ConfigureAwait(true) brings AddEntry and the close back to the captured context.
            PwdManager.SetPasswordForEntry(PwdEntry, Password);

            await Task.Run(() => { PwdEntry.Save(); }).ConfigureAwait(true);

            if (!InEditMode)
            {
                // if we are editing we should already have it added to the list
                _passwordViewModel.LegacyVaultListViewModel.AddEntry(PwdEntry);
            }

            _passwordViewModel.CloseCurrentLightBox(null);
        }
        catch (Exception ex)
        {
            // On any failure, including a null Password or a throwing Save, the error is logged
            // and shown, and IsSaving is cleared so the user can retry.
            Log.Exception(LogCat, ex);
            ShowError(ex);
            lock(this)
            {
                IsSaving = false;
            }
        }
    }

    /// <summary>
    /// Only the text fields need restoring: the password is written into the entry only in Save, so
    /// an unsaved password edit never reaches it.
    /// </summary>
    private void Cancel(object parameter = null)
    {
        if (InEditMode)
        {
            PwdEntry.Title = _originalTitle;
            PwdEntry.Url = _originalUrl;
            PwdEntry.Username = _originalUsername;
        }

        _passwordViewModel.CloseCurrentLightBox(parameter: null);
    }

    /// <summary>
    /// All three validators run before merging, so every invalid field shows its messages at once
    /// rather than stopping at the first.
    /// </summary>
    private ValidationResult Validate()
    {
        var nameValid = NameValidater.Validate(PwdEntry.Title);
        var passwordValid = PasswordValidater.Validate(Password?.ToUnsecureString());
        var confirmPasswordValid = ConfirmPasswordValidater.Validate(PasswordConfirm?.ToUnsecureString());

        return nameValid
            .MergeResult(passwordValid)
            .MergeResult(confirmPasswordValid);
    }

    /// <summary>
    /// Flipping ShowPassword also re-raises PasswordWatermarkText through its setter.
    /// </summary>
    private void ViewPassword(object parameter = null)
    {
        ShowPassword = !ShowPassword;
    }

    private void CopyPassword(object parameter = null)
    {
        if (Password is null)
        {
            return;
        }

        // The clipboard receives the password as plain text; with no password set, nothing is
        // copied.
        Clipboard.SetDataObject(Password.ToUnsecureString());
    }

    private void GeneratePassword(object parameter = null)
    {
        // A new generator view model is created on each open and given this instance; only the
        // view is reused.
        _generatorViewModel = new PasswordLegacyVaultGenerateViewModel(_passwordViewModel, this);
        _guiPwdGenerator.Value.DataContext = _generatorViewModel;

        _passwordViewModel.NestedLightBox = new LightBoxInfo(_guiPwdGenerator.Value, showCloseButton: true, canCloseOnBgClicked: true);
    }

    private void ShowError(Exception ex)
    {
        // The wording depends on edit versus add mode; a newline and the exception message fill
        // the format arguments.
        var msg = InEditMode
            ? _Api.LightBox_Password_SaveEntryFail.Args(Environment.NewLine, ex.Message)
            : _Api.LightBox_Password_AddEntryFail.Args(Environment.NewLine, ex.Message);

        _passwordViewModel.ShowError(msg);
    }
}
