/*
 * Decides which of five password screens to show (splash, migration, installed-extension, legacy
 * vault unlock or legacy vault list) from login state, brand config, vault lock state, export
 * status and extension install state. Each screen is a LazyUI that builds its control on demand
 * and binds it to a child view model, which is itself only created on first read. BeforeUiShown
 * sets the screen at once, then in the background configures the per-account vault folder and
 * refreshes extension state before choosing the screen again. Static fields carry the last
 * configured account and the forced-migration flag across instances.
 */
using System;
using System.IO;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Windows;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Model;
using Utilizr.WPF.Util;
using Utilizr.Globalisation;
using GUI.View.Home;
using Utilizr.Logging;
using PasswordManager;
using Session = Ipc.Protos.SSApp.SSApp.SSAppClient;

namespace GUI.ViewModel.Home;

public class PasswordViewModel : ParentViewModel
{
    /// <summary>
    /// Child view models stay null until their property is first read; RefreshBrowserExtensionState
    /// uses null-conditional calls so only those already created are refreshed.
    /// </summary>
    private PasswordSplashViewModel _splashViewModel;

    private PasswordVaultMigrationViewModel _migrationViewModel;

    private PasswordInstalledViewModel _installedViewModel;

    private PasswordLegacyVaultUnlockViewModel _legacyVaultUnlockViewModel;

    private PasswordLegacyVaultListViewModel _legacyVaultListViewModel;

    private PasswordUiState _uiState;

    private bool _dirtyFlag;

    private LightBoxInfo _currentLightBox;

    private LightBoxInfo _nestedLightBox;

    /// <summary>
    /// Static, so it outlives this instance; the vault folder is reconfigured only when the
    /// logged-in account differs from this id.
    /// </summary>
    private static string _lastAccountId;

    /// <summary>
    /// Static and only ever set to true (through UpdateView(true)), so once forced, the migration
    /// screen stays suppressed for the rest of the process.
    /// </summary>
    private static bool _cachedForceMigrationDone;

    private readonly LazyUI _splashView;

    private readonly LazyUI _migrationView;

    private readonly LazyUI _installedView;

    private readonly LazyUI _legacyVaultUnlockView;

    private readonly LazyUI _legacyVaultListView;

    private readonly MainWindowViewModel _mainWindowViewModel;

    public PasswordSplashViewModel SplashViewModel => _splashViewModel ?? (_splashViewModel = new PasswordSplashViewModel(this));

    public PasswordVaultMigrationViewModel MigrationViewModel
    {
        get
        {
            if (_migrationViewModel == null)
            {
                _migrationViewModel = new PasswordVaultMigrationViewModel(this, _mainWindowViewModel);
                // ShowSplashBackground depends on the migration processing state, so it is raised
                // again whenever that state changes.
                _migrationViewModel.MigrationUiStateChanged += delegate
                {
                    OnPropertyChanged("ShowSplashBackground");
                };
            }

            return _migrationViewModel;
        }
    }

    public PasswordInstalledViewModel InstalledViewModel => _installedViewModel ?? (_installedViewModel = new PasswordInstalledViewModel(this));

    public PasswordLegacyVaultUnlockViewModel LegacyVaultUnlockViewModel => _legacyVaultUnlockViewModel ?? (_legacyVaultUnlockViewModel = new PasswordLegacyVaultUnlockViewModel(this, _mainWindowViewModel));

    public PasswordLegacyVaultListViewModel LegacyVaultListViewModel => _legacyVaultListViewModel ?? (_legacyVaultListViewModel = new PasswordLegacyVaultListViewModel(this, _mainWindowViewModel));

    public bool IsExtensionOwned
    {
        get
        {
            // Either a live extension or a live vault entitlement counts as owned; for the
            // original password brand, any paid, unexpired account also counts.
            if (GUI.Util.ServiceState.Account.HasPasswordExtensionAndNotExpired || GUI.Util.ServiceState.Account.HasPwdVaultAndNotExpired)
            {
                return true;
            }

            if (GUI.Util.ServiceState.Account.IsOriginalBrandPassword)
            {
                return GUI.Util.ServiceState.Account.IsPaidAndNotExpired;
            }

            return false;
        }
    }

    /// <summary>
    /// Any state not listed, including Splash, falls back to the splash view.
    /// </summary>
    public LazyUI CurrentView => (UiState switch
    {
        PasswordUiState.LegacyVaultUnlock => _legacyVaultUnlockView,
        PasswordUiState.LegacyVaultList => _legacyVaultListView,
        PasswordUiState.Installed => _installedView,
        PasswordUiState.Migration => _migrationView,
        _ => _splashView,
    }) as LazyUI;

    public PasswordUiState UiState
    {
        get
        {
            return _uiState;
        }
        set
        {
            // The three raised properties are re-read by bindings after a real state change;
            // setting the same value raises nothing.
            if (_uiState != value)
            {
                _uiState = value;
                OnPropertyChanged("CurrentView");
                OnPropertyChanged("ShowSplashBackground");
                OnPropertyChanged("AddonRealPlanCode");
            }
        }
    }

    public string AddonKey => "password";

    public string AddonRealPlanCode
    {
        get
        {
            if (!IsExtensionOwned)
            {
                // When not owned, the plan code comes from the splash addon, and is "password" if
                // there is no addon or it has no plan code.
                return SplashViewModel.Addon?.RealPlanCode ?? "password";
            }

            return "password";
        }
    }

    public bool ShowSplashBackground
    {
        get
        {
            // Reads the migration field rather than the property so that checking the background
            // never creates the migration view model.
            if (UiState != PasswordUiState.LegacyVaultList && UiState != PasswordUiState.LegacyVaultUnlock && !(_migrationViewModel?.IsMigrationProcessingVisible ?? false))
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Static and written by UpdateView on each run while logged in.
    /// </summary>
    public static bool ShowReExportPwdVaultAgain { get; set; } 

    public ICommand ReExportPwdVaultAgainButtonCommand { get; }

    public bool DirtyFlag
    {
        get
        {
            return _dirtyFlag;
        }
        set
        {
            if (_dirtyFlag != value)
            {
                _dirtyFlag = value;
                OnPropertyChanged("DirtyFlag");
            }
        }
    }

    public PasswordFlyoutMenuViewModel FlyoutMenuViewModel { get; }

    public LightBoxInfo CurrentLightBox
    {
        get
        {
            return _currentLightBox;
        }
        set
        {
            if (!object.Equals(_currentLightBox, value))
            {
                _currentLightBox = value;
                OnPropertyChanged("CurrentLightBox");
            }
        }
    }

    public LightBoxInfo NestedLightBox
    {
        get
        {
            return _nestedLightBox;
        }
        set
        {
            if (!object.Equals(_nestedLightBox, value))
            {
                _nestedLightBox = value;
                OnPropertyChanged("NestedLightBox");
            }
        }
    }

    public ITranslatable ReExportPwdVaultAgainButtonText { get; } = L._I("ReExport password vault again");

    public PasswordViewModel(MainWindowViewModel mainViewModel, PasswordFlyoutMenuViewModel flyoutMenuViewModel)
    {
        _mainWindowViewModel = mainViewModel;
        FlyoutMenuViewModel = flyoutMenuViewModel;
        _splashView = new LazyUI(() => new PasswordSplash
        {
            DataContext = SplashViewModel
        });
        _migrationView = new LazyUI(() => new PasswordVaultMigration
        {
            DataContext = MigrationViewModel
        });
        _installedView = new LazyUI(() => new PasswordInstalled
        {
            DataContext = InstalledViewModel
        });
        _legacyVaultUnlockView = new LazyUI(() => new PasswordLegacyVaultUnlock
        {
            DataContext = LegacyVaultUnlockViewModel
        });
        _legacyVaultListView = new LazyUI(() => new PasswordLegacyVaultList
        {
            DataContext = LegacyVaultListViewModel
        });
        // The migration view model is reset before the state switch so the migration screen opens
        // in its re-export form.
        ReExportPwdVaultAgainButtonCommand = new RelayCommand(delegate
        {
            MigrationViewModel.ResetForReexport();
            UiState = PasswordUiState.Migration;
            metric_geezer.MetricGeezer.Send((HelperClient.EventFactory p) => p.OnBehaviourInteract("password", "view", "reexport", "reexport_vault_button"));
        });
        L.LocaleChanged += delegate
        {
            OnPropertyChanged("ReExportPwdVaultAgainButtonText");
        };
        // Only legacy-vault brands watch locking: a lock re-runs UpdateView, which moves to the
        // unlock screen, and both lightboxes are hidden.
        if (Utilizr.Util.Loadable<Brand.Config>.Instance.HasLegacyPasswordVault)
        {
            PwdManager.Locked += delegate
            {
                UpdateView();
                CloseCurrentLightBox();
                CloseNestedLightBox();
            };
        }
    }

    public void BeforeUiShown()
    {
        // BeforeUiRemoved removes this handler, so the two calls must come in pairs or handlers
        // pile up.
        GUI.Util.ServiceState.LoggedIn += ServiceState_LoggedIn;
        // The first pass uses the state already known; the background pass picks up the new vault
        // folder and extension state.
        UpdateView();
        try
        {
            Task.Run(async delegate
            {
                await UpdateLegacyV5PasswordVaultPath();
                await RefreshBrowserExtensionState();
                UpdateView();
            });
        }
        catch (Exception ex)
        {
            Log.Exception(base.LogCat, ex);
        }
    }

    public void BeforeUiRemoved()
    {
        GUI.Util.ServiceState.LoggedIn -= ServiceState_LoggedIn;
    }

    private void ServiceState_LoggedIn(bool wasSignUp, Ipc.Protos.SSApp.Account account)
    {
        UpdateLegacyV5PasswordVaultPath();
    }

    public void UpdateView(bool forceMigrationDone = false)
    {
        // When logged out nothing changes, and UiState keeps its previous value.
        if (!GUI.Util.ServiceState.IsLoggedIn)
        {
            return;
        }

        if (forceMigrationDone)
        {
            _cachedForceMigrationDone = true;
        }

        bool isMasterPasswordConfigured = PwdManager.IsMasterPasswordConfigured;
        // Example: master password set, vault not exported and no forced flag gives canMigrate
        // true; once exported or forced, migration is off and the re-export button shows instead,
        // as long as a master password is set.
        bool canMigrate = !_cachedForceMigrationDone && isMasterPasswordConfigured && !GUI.Util.ServiceState.UIState.IsPasswordVaultExported;
        ShowReExportPwdVaultAgain = (_cachedForceMigrationDone || GUI.Util.ServiceState.UIState.IsPasswordVaultExported) && isMasterPasswordConfigured; 
        // UpdateView is also called from a background task, so the UiState change and its bound
        // notifications are made on the dispatcher.
        Application.Current.Dispatcher.SafeInvoke(delegate
        {
            // Legacy-vault brands skip the migration and extension checks entirely; an unlocked
            // vault reloads its list before that list is shown.
            if (Utilizr.Util.Loadable<Brand.Config>.Instance.HasLegacyPasswordVault)
            {
                if (!PwdManager.IsLocked)
                {
                    LegacyVaultListViewModel.ReloadAll();
                }

                UiState = ((!PwdManager.IsLocked) ? PasswordUiState.LegacyVaultList : PasswordUiState.LegacyVaultUnlock);
            }
            else if (canMigrate)
            {
                UiState = PasswordUiState.Migration;
            }
            else if (GUI.Util.SuiteState.PasswordExtension.IsInstalled)
            {
                UiState = PasswordUiState.Installed;
            }
            else
            {
                UiState = PasswordUiState.Splash;
            }
        });
    }

    public static Task UpdateLegacyV5PasswordVaultPath(Action newAccountConfigured = null)
    {
        try
        {
            Task t = Task.Run(delegate
            {
                // With no id recorded, or a different account (ids compared ignoring case), the
                // vault is moved; calls for the same account do nothing.
                if (GUI.Util.ServiceState.IsLoggedIn && (string.IsNullOrEmpty(_lastAccountId) || !_lastAccountId.Equals(GUI.Util.ServiceState.Account.Id, StringComparison.OrdinalIgnoreCase)))
                {
                    if (PwdManager.IsConfigured)
                    {
                        PwdManager.UnConfigure();
                    }

                    // The folder is Documents, then the brand name, then "password", then the
                    // account id.
                    PwdManager.Configure(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Utilizr.Util.Loadable<Brand.Config>.Instance.BrandName, "password", GUI.Util.ServiceState.Account.Id));
                    _lastAccountId = GUI.Util.ServiceState.Account.Id;
                    // The callback runs on the background thread and only when a new account was
                    // just configured.
                    newAccountConfigured?.Invoke();
                    // Asks the service to migrate the vault account for a non-legacy brand whose
                    // vault entitlement is live, with no master password set and ElsaToConfigured
                    // equal to NotUser; the call is not awaited and its result is only logged.
                    if (!Utilizr.Util.Loadable<Brand.Config>.Instance.HasLegacyPasswordVault && !PwdManager.IsMasterPasswordConfigured && GUI.Util.ServiceState.Account.HasPwdVaultAndNotExpired && GUI.Util.ServiceState.Account.ElsaToConfigured == Ipc.Protos.SSApp.ElsaToUser.NotUser)
                    {
                        Log.Info("password", "v5 holder with empty vault — triggering vault migration.");
                        GUI.Util.IpcClients.InvokeAsync(async delegate (Session ssAppClient)
                        {
                            try
                            {
                                Ipc.Protos.SSApp.MigratePasswordVaultUserAccountResponse obj = await ssAppClient.MigratePasswordVaultUserAccountAsync(new Google.Protobuf.WellKnownTypes.Empty());
                                Log.Info($"password MigratePasswordVaultUserAccountAsync:{obj.Success}");
                            }
                            catch (Exception exception3)
                            {
                                Log.Exception(exception3);
                            }
                        });
                    }
                }
            });
            return t;
        }
        catch (Exception exception)
        {
            Log.Exception("password", exception);
            // A failure to start is returned as a faulted task rather than thrown to the caller.
            return Task.FromException(exception);
        }
    }

    public async Task RefreshBrowserExtensionState()
    {
        try
        {
            await GUI.Util.SuiteState.PasswordExtension.RefreshStateAsync();
            // Views are refreshed on the dispatcher after the extension state update completes.
            Application.Current.Dispatcher.SafeInvoke(delegate
            {
                _splashViewModel?.RefreshState();
                _installedViewModel?.RefreshState();
            });
        }
        catch (Exception exception)
        {
            Log.Exception(base.LogCat, exception);
        }
    }

    public void CloseCurrentLightBox(object parameter = null)
    {
        // The dirty flag is cleared and the auto-lock call is made even when no lightbox is open.
        DirtyFlag = false;
        PwdAutoLock.InvalidateAutoLock();
        if (!(CurrentLightBox == null))
        {
            CurrentLightBox.Show = false;
        }
    }

    public void CloseNestedLightBox(object parameter = null)
    {
        // With no nested lightbox set, this does nothing.
        if (!(NestedLightBox == null))
        {
            NestedLightBox.Show = false;
        }
    }

    /// <summary>
    /// Errors are shown through the main window's ad hoc error lightbox, not through this view
    /// model's lightboxes.
    /// </summary>
    public void ShowError(ITranslatable errorMessage)
    {
        _mainWindowViewModel.ShowAdhocErrorLightbox(errorMessage);
    }
}
