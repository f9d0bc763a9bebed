/*
 * Drives the VPN install screen by streaming install progress from the VPN IPC client and mapping
 * it onto bindable state. CheckProgress sets UiState to Installing and opens a progress stream,
 * asking the service to start an install if none is running. Each streamed update is pushed
 * through the UI dispatcher into InstallProgressState and InstallProgress. When the stream ends, a
 * final Error state switches the screen to its error view, and a final Done state asks the parent
 * VpnViewModel to refresh its views. The title, message, progress text and icons are all derived
 * from the two state values, and Retry reruns CheckProgress with IsRetryStarting set until that
 * call finishes.
 */
using GUI.Util;
using Grpc.Core;
using Ipc.Protos.SSApp;
using Ipc.Protos.Vpn;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Input;
using Utilizr.Globalisation;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using static Ipc.Protos.Vpn.Vpn;

namespace GUI.ViewModel.Home;

public class VpnSetupViewModel : ParentViewModel
{
    private readonly VpnViewModel _vpnViewModel;

    public ITranslatable TitleText
    {
        get
        {
            // Only Installing and Error have a title, and both pass the VPN brand display name as
            // a format argument; any other state yields an empty translatable.
            return UiState switch
            {
                VpnSetupUiState.Installing => L._I(nameof(GUI.Localisation.Views.VPN.Setup.InstallingVpn), () => Utilizr.Globalisation.L.Args(Loadable<Brand.Config>.Instance.VpnBrandDisplayName)),
                VpnSetupUiState.Error => L._I(nameof(GUI.Localisation.Views.VPN.Setup.InstallFailedTitle), () => Utilizr.Globalisation.L.Args(Loadable<Brand.Config>.Instance.VpnBrandDisplayName)),
                _ => string.Empty.WrapAsTranslatable()
            };
        }
    }

    public ITranslatable MessageText
    {
        get
        {
            return UiState switch
            {
                VpnSetupUiState.Installing => L._I(nameof(GUI.Localisation.Views.VPN.Setup.InstallingMessage)),
                VpnSetupUiState.Error => L._I(nameof(GUI.Localisation.Views.VPN.Setup.InstallFailedMessage)),
                _ => string.Empty.WrapAsTranslatable()
            };
        }
    }

    public ITranslatable ProgressText
    {
        get
        {
            // Downloading, Extracting and Initialising each have a bar label. Any other state,
            // such as Done or Error, gives an empty label, and that empty label hides the icon
            // through ShowProgressIcon.
            return InstallProgressState switch
            {
                VpnInstallProgressState.Downloading => L._I(nameof(GUI.Localisation.Views.VPN.Setup.BarDescriptionDownload)),
                VpnInstallProgressState.Extracting => L._I(nameof(GUI.Localisation.Views.VPN.Setup.BarDescriptionUnpack)),
                VpnInstallProgressState.Initialising => L._I(nameof(GUI.Localisation.Views.VPN.Setup.BarDescriptionFinalise)),
                _ => string.Empty.WrapAsTranslatable()
            };
        }
    }

    public string ProgressBarIcon => IsDownloading ? nameof(GUI.Localisation.Icons.Dll.vopn_update_progress_bar) : nameof(GUI.Localisation.Icons.Dll.vopn_install_progress_bar);

    /// <summary>
    /// Reads the current translation, so it is true exactly when the progress state has a non-empty
    /// label.
    /// </summary>
    public bool ShowProgressIcon => !string.IsNullOrEmpty(ProgressText.Translation);

    private VpnSetupUiState _uiState;

    public VpnSetupUiState UiState
    {
        get => _uiState;
        set
        {
            // The equality guard keeps repeated assignments of the same state from re-raising
            // every dependent notification.
            if (_uiState == value)
                return;
            _uiState = value;
            // Notifications are raised for each property computed from UiState, so bindings that
            // only read TitleText, IsInstalling or IconCentre also refresh.
            OnPropertyChanged(nameof(UiState));
            OnPropertyChanged(nameof(TitleText));
            OnPropertyChanged(nameof(MessageText));
            OnPropertyChanged(nameof(IsInstalling));
            OnPropertyChanged(nameof(HasError));
            OnPropertyChanged(nameof(IconCentre));
        }
    }

    public bool IsInstalling => UiState == VpnSetupUiState.Installing;
    public bool HasError => UiState == VpnSetupUiState.Error;

    /// <summary>
    /// Any state other than Installing, including the default value, shows the failed icon.
    /// </summary>
    public string IconCentre => IsInstalling ? nameof(GUI.Localisation.Icons.Dll.vopn_install_butterfly) : nameof(GUI.Localisation.Icons.Dll.vopn_failed_butterfly);

    private VpnInstallProgressState _installProgressState;

    public VpnInstallProgressState InstallProgressState
    {
        get => _installProgressState;
        set
        {
            // Streamed updates often repeat the same state, and this guard keeps those from
            // re-raising the seven notifications below.
            if (_installProgressState == value)
                return;
            _installProgressState = value;
            OnPropertyChanged(nameof(InstallProgressState));
            OnPropertyChanged(nameof(IsDownloading));
            OnPropertyChanged(nameof(IsExtracting));
            OnPropertyChanged(nameof(ShowPercentage));
            OnPropertyChanged(nameof(ProgressBarIcon));
            OnPropertyChanged(nameof(ProgressText));
            OnPropertyChanged(nameof(ShowProgressIcon));
        }
    }

    public bool IsDownloading => InstallProgressState == VpnInstallProgressState.Downloading;
    public bool IsExtracting => InstallProgressState == VpnInstallProgressState.Extracting;
    public bool ShowPercentage => IsDownloading || IsExtracting;

    private double _installProgress;

    public double InstallProgress
    {
        get => _installProgress;
        set
        {
            if (_installProgress == value)
                return;
            _installProgress = value;
            OnPropertyChanged(nameof(InstallProgress));
        }
    }

    public ICommand RetryCommand { get; }

    private bool _isRetryStarting;
    public bool IsRetryStarting
    {
        get => _isRetryStarting;
        set
        {
            if (_isRetryStarting == value)
                return;
            _isRetryStarting = value;
            OnPropertyChanged(nameof(IsRetryStarting));
        }
    }

    public ITranslatable ButtonText { get; } = L._I(nameof(GUI.Localisation.Views.VPN.Setup.Button));

    public VpnSetupViewModel(VpnViewModel vpnViewModel)
    {
        _vpnViewModel = vpnViewModel;
        RetryCommand = new RelayCommand(Retry);
        // On a locale change the text properties are re-raised so bound views re-read their
        // translations.
        L.LocaleChanged += (s, e) =>
        {
            OnPropertyChanged(nameof(TitleText), nameof(MessageText), nameof(ProgressText), nameof(ButtonText));
        };
    }

    public async Task CheckProgress()
    {
        try
        {
            // Set before the IPC call so the installing view is shown while the stream is being
            // opened.
            UiState = VpnSetupUiState.Installing;
            await IpcClients.InvokeAsync<VpnClient>(async client =>
            {
                // StartIfNotInProgress makes the same request serve both the first setup and a
                // retry: it starts an install if none is running, otherwise it reports on the one
                // in progress.
                var call = client.InstallProgress(new InstallProgressRequest { StartIfNotInProgress = true });
                await foreach (var singleResponse in call.ResponseStream.ReadAllAsync())
                {
                    // Each update is applied through the dispatcher so that bound properties
                    // change on the UI thread.
                    Application.Current.Dispatcher.SafeInvoke(() =>
                    {
                        InstallProgressState = singleResponse.Update;
                        InstallProgress = singleResponse.Progress;
                    }, System.Windows.Threading.DispatcherPriority.Normal);
                }

                // Checked after the stream has completed, using the state set by the last update.
                // Any final state other than Error or Done leaves the Installing view in place.
                if (InstallProgressState == VpnInstallProgressState.Error)
                {
                    Application.Current.Dispatcher.SafeInvoke(() =>
                    {
                        UiState = VpnSetupUiState.Error;
                    }, System.Windows.Threading.DispatcherPriority.Normal);
                }
                else if (InstallProgressState == VpnInstallProgressState.Done)
                {
                    Application.Current.Dispatcher.SafeInvoke(() =>
                    {
                        _vpnViewModel.RefreshViews(true);
                    }, System.Windows.Threading.DispatcherPriority.Normal);
                }
            });
        }
        catch (Exception ex)
        {
            // A failure anywhere in the IPC call or while reading the stream shows the error view
            // and is logged.
            UiState = VpnSetupUiState.Error;
            Utilizr.Logging.Log.Exception(LogCat, ex, nameof(CheckProgress));
        }
        finally
        {
            // Cleared whether the call succeeded or failed, which ends the retry-starting state
            // that Retry set.
            IsRetryStarting = false;
        }
    }

    private void Retry(object? parameter = null)
    {
        IsRetryStarting = true;
        // The task is discarded because CheckProgress catches and logs its own exceptions.
        _ = CheckProgress();
    }
}
