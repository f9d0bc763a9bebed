/*
 * Wraps a password manager entry for display in a list and shows its password either masked or in
 * plain text, according to IsPasswordShown. The commands are static and taken once from the main
 * window's legacy vault list view model, so that view model must exist before the type is first
 * used. Toggling IsPasswordShown or saving the entry re-reads the password and raises change
 * notifications for the bindings.
 */
using System.ComponentModel;
using GUI.ViewModel;
using GUI.ViewModel.Home;
using PasswordManager;
using System.Windows.Input;
using Utilizr.Extensions;
using Utilizr.Globalisation;

namespace GUI.Win.Model;

public class PasswordVaultListItem : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    public string Password { get; private set; }
    
    public bool IsPasswordShown
    {
        get;
        set
        {
            // Equal values return early, so setting the same state again neither re-reads the
            // password nor raises a notification.
            if (field == value)
                return;
            
            field = value;

            if (value)
                ShowPassword();
            else
                MaskPassword();

            OnPropertyChanged(nameof(IsPasswordShown));
        }
    }
    public PwdEntry PwdEntry { get; }
    
    public string SortValue => PwdEntry.Title;

    public static ICommand CopyPasswordCommand { get; }
    public static ICommand CopyUsernameCommand { get; }
    public static ICommand EditCommand { get; }
    public static ICommand DeleteCommand { get; }
    public static ICommand NavigateCommand { get; }

    private static readonly ITranslatable _copyUsernameMenuText = L._I(ami.bol.sJ());
    private static readonly ITranslatable _copyPasswordMenuText = L._I(ami.bol.sj());
    private static readonly ITranslatable _editMenuText = L._I(ami.bol.sK());
    private static readonly ITranslatable _deleteMenuText = L._I(ami.bol.sk());
    private static readonly char _maskChar = '●';
    
    public ITranslatable CopyUsernameMenuText => _copyUsernameMenuText;
    public ITranslatable CopyPasswordMenuText => _copyPasswordMenuText;
    public ITranslatable EditMenuText => _editMenuText;
    public ITranslatable DeleteMenuText => _deleteMenuText;

    /// <summary>
    /// Runs on first use of the type, and every item then shares the same command instances.
    /// </summary>
    static PasswordVaultListItem()
    {
        var legacyVaultListViewModel = MainWindowViewModel.Instance.HomeViewModel.PasswordFlyoutMenuViewModel.PasswordViewModel.LegacyVaultListViewModel;

        CopyPasswordCommand   = legacyVaultListViewModel.EntryCopyPasswordCommand;
        CopyUsernameCommand   = legacyVaultListViewModel.EntryCopyUsernameCommand;
        EditCommand           = legacyVaultListViewModel.EntryEditCommand;
        DeleteCommand         = legacyVaultListViewModel.EntryDeleteCommand;
        NavigateCommand       = legacyVaultListViewModel.EntryNavigateCommand;
    }

    public PasswordVaultListItem(PwdEntry entry)
    {
        PwdEntry = entry;
        // A placeholder of 16 mask characters is shown until the entry is saved or the password is
        // toggled, so at first its length does not reflect the real password.
        Password = new string(_maskChar, 16);
       
        // After each save the displayed text is refreshed in the current mode, and PwdEntry is
        // announced again so bindings on its fields update.
        PwdEntry!.Saved += (s, e) =>
        {
            if (IsPasswordShown)
                ShowPassword();
            else
                MaskPassword();

            OnPropertyChanged(nameof(PwdEntry));
        };
    }

    public void InvalidateLocale()
    {
        // Raises all four menu text properties so bindings read the translations again after a
        // language change.
        OnPropertyChanged(nameof(CopyUsernameMenuText), nameof(CopyPasswordMenuText), nameof(EditMenuText), nameof(DeleteMenuText));
    }

    private void ShowPassword()
    {
        // The password object is disposed when the method returns; only the plain string copy
        // stays in Password.
        using var pwd = PwdManager.GetPasswordForEntry(PwdEntry!);
        Password = pwd.ToUnsecureString();
        OnPropertyChanged(nameof(Password));
    }

    private void MaskPassword()
    {
        using var pwd = PwdManager.GetPasswordForEntry(PwdEntry!);
        // The masked text matches the real length: a 10-character password shows 10 mask
        // characters.
        Password = string.Empty.PadLeft(pwd.Length, _maskChar);
        OnPropertyChanged(nameof(Password));
    }

    protected virtual void OnPropertyChanged(params string[] propertyNames)
    {
        // Takes several names so that one call can notify several properties.
        foreach (var propertyName in propertyNames)
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
