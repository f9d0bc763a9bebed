/*
 * Drives the vault migration screen as a small state machine. UiState decides which of the four
 * Is*Visible flags is true, and each actual change raises all of those flags along with
 * MigrationUiStateChanged. The upgrade command first checks whether the account already has the
 * password extension, and if not asks the helper app over IPC to migrate the account. Success
 * moves to Unlock. Failure hands off to the main window's provisioning-failure prompt, whose retry
 * runs the same command again. The child view models are built around this instance, and
 * ResetForReexport returns them and the state to the start.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Ipc.Protos.SSApp;
using metric_geezer;
using Utilizr.Globalisation;
using Utilizr.WPF;
using GUI.Util;
using HelperClient;
using Utilizr.Logging;
using Brand;
using Utilizr.Util;
using Grpc.Core;
using Google.Protobuf.WellKnownTypes;

namespace GUI.ViewModel.Home;
using ami = AMI.Generated.Constants.AMIConstants;

public class PasswordVaultMigrationViewModel : ParentViewModel
{
    public PasswordMigrationUnlockViewModel UnlockViewModel { get; }
    public PasswordMigrationProcessingViewModel ProcessingViewModel { get; }
    public PasswordMigrationInstallViewModel InstallViewModel { get; }
    public ICommand UpgradeVaultCommand { get; }

    private readonly PasswordViewModel _passwordViewModel;
    private readonly MainWindowViewModel _mainWindowViewModel;
    
    private MigrationUiState _uiState;
    private bool _isBusy;
    
    public bool IsMigrationVaultIsChangingVisible => UiState == MigrationUiState.Changing;
    public bool IsMigrationUnlockVisible => UiState == MigrationUiState.Unlock;
    public bool IsMigrationProcessingVisible => UiState == MigrationUiState.Processing;
    public bool IsPasswordMigrationInstallVisible => UiState == MigrationUiState.Install;

    public MigrationUiState UiState
    {
        get => _uiState;
        set
        {
            // Equal values return early, so bindings and MigrationUiStateChanged subscribers never
            // see a repeat of the same state.
            if (_uiState == value)
            {
                return;
            }
            _uiState = value;
            OnPropertyChanged(nameof(UiState));
            OnPropertyChanged(nameof(IsMigrationVaultIsChangingVisible));
            OnPropertyChanged(nameof(IsMigrationUnlockVisible));
            OnPropertyChanged(nameof(IsMigrationProcessingVisible));
            OnPropertyChanged(nameof(IsPasswordMigrationInstallVisible));


            // Raised only after all visibility notifications, carrying the new state.
            MigrationUiStateChanged?.Invoke(value);
        }
    }
    
    public ITranslatable HeaderText { get; } = L._("Time for an upgrade");
    public ITranslatable SmallHeaderText { get; } = L._("Don't worry, these are new possibilities, but your entire vault and settings are saved.");
    public ITranslatable ButtonText { get; } = L._("Upgrade with premium support");

    public event MigrationUiStateChangedDelegate MigrationUiStateChanged;
    public delegate void MigrationUiStateChangedDelegate(MigrationUiState state);

    
    public PasswordVaultMigrationViewModel(PasswordViewModel passwordViewModel, MainWindowViewModel mainViewModel)
    {
        _mainWindowViewModel = mainViewModel;
        _passwordViewModel = passwordViewModel;
        // Runs before any handler could subscribe to MigrationUiStateChanged, so only bindings can
        // observe this first state.
        UiState = MigrationUiState.Changing;

        InstallViewModel = new PasswordMigrationInstallViewModel(_passwordViewModel);
        UnlockViewModel = new PasswordMigrationUnlockViewModel(this);
        // Takes this instance plus the unlock and install children, so those two must already
        // exist at this point.
        ProcessingViewModel = new PasswordMigrationProcessingViewModel(this, UnlockViewModel, InstallViewModel, _mainWindowViewModel);
        UpgradeVaultCommand = new RelayCommand(UpgradeVaultAsync);
        
        L.LocaleChanged += (s, e) =>
        {
            OnPropertyChanged(nameof(HeaderText), nameof(SmallHeaderText));
            UnlockViewModel.InvalidateLocale();
            ProcessingViewModel.InvalidateLocale();
            InstallViewModel.InvalidateLocale();
        };
    }
    
    /// <summary>
    /// Returns to the Changing panel, turns off the unlock view's password clearing flag and resets
    /// progress, so a later export starts from the beginning.
    /// </summary>
    public void ResetForReexport()
    {
        UiState = MigrationUiState.Changing;
        UnlockViewModel.ClearPasswordNow = false;
        ProcessingViewModel.ProgressViewModel.Reset(true);
    }

    private void CheckMigratePasswordVault()
    {
        // The retry action re-runs the whole upgrade flow, including the account check and the IPC
        // migration attempt.
        _mainWindowViewModel.ShowFailedToProvisionElsaTo(null, () => UpgradeVaultAsync(null));
    }
    
    private async Task<bool> HasPasswordOnAccount()
    {
        // Skips IPC when the account already reports the extension; the "is true" check treats
        // null as not present.
        if (ServiceState.Account.HasPasswordExtension is true)
        {
            return true;
        }
        MigratePasswordVaultUserAccountResponse response = null;
        try
        {
            // IsBusy covers only the IPC call, and the finally block clears it whether the call
            // succeeds or throws.
            IsBusy = true;
            await IpcClients.InvokeAsync<SSApp.SSAppClient>(async ssAppClient =>
                    response = await ssAppClient.MigratePasswordVaultUserAccountAsync(new Empty())
            );
        }
        catch (Exception e)
        {
            Log.Exception(e, ami.PASSWORD_VAULT_MIGRATION_FAILED);
        }
        finally
        {
            IsBusy = false;
        }
        // A thrown call or a missing response both yield false, which sends UpgradeVaultAsync to
        // the failure prompt.
        return response?.Success ?? false;
    }
    
    /// <summary>
    /// Runs as the RelayCommand handler and as the retry action; HasPasswordOnAccount catches its
    /// own IPC errors, so the await here only yields a result.
    /// </summary>
    private async void UpgradeVaultAsync(object parameter = null)
    {
        var hasPwdVaultOnAccount = await HasPasswordOnAccount();
        if (hasPwdVaultOnAccount == true)
        {
            UiState = MigrationUiState.Unlock;
            // The metric is sent only on the success path, after the panel switches to Unlock.
            MetricGeezer.Send(p => p.OnBehaviourInteract("password", "password_vault_migration", "click upgrade_with_premium_support"));
        }
        else 
        {
            CheckMigratePasswordVault();
        }
    }
    
    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            // Skips the notification when the value is unchanged, so bindings only react to a real
            // transition.
            if (_isBusy == value)
            {
                return;
            }
            _isBusy = value;
            OnPropertyChanged(nameof(IsBusy));
        }
    }
}
