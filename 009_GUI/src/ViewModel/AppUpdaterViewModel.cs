/*
 * Drives the app-update screen from a server-streamed update check. CheckForUpdates opens a
 * streaming call through an IPC client and, for each response, sets UiState and Progress on the
 * application dispatcher. Header, SubHeader, ButtonText, IconCentre, Colour and the boolean flags
 * have no storage of their own and are all worked out from UiState, so the UiState setter raises
 * the change notifications that refresh them. The main window view model is marked as having an
 * update in progress for the length of the call. The locale subscription made in the constructor
 * holds this instance until Dispose removes it.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using static ami.bol;
using Brand;
using Grpc.Core;
using GUI.Controls;
using GUI.Util;
using Ipc.Protos.SSApp;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Extension;

namespace GUI.ViewModel;

public class AppUpdaterViewModel : ParentViewModel, IDisposable
{
    /// <summary>
    /// Used by the button command for navigation, and by CheckForUpdates to raise and clear the
    /// in-progress flag.
    /// </summary>
    private readonly MainWindowViewModel _mainWindowViewModel;
    /// <summary>
    /// Holds the last response.Progress value as received; nothing here clamps or checks its range.
    /// </summary>
    private double _progress;

    public ITranslatable Header
    {
        get {
            // Any state not listed here, including every in-progress state, falls to the last arm;
            // only UpdatedComplete passes format arguments, built lazily by the lambda.
            ITranslatable result = UiState switch
            {
                UpdateProgressStatus.ConnectingToServer => L._I(X.bO(), null),
                UpdateProgressStatus.UpdatedComplete    => L._I(X.bo(), () => { return L.Args(GUI.Shapes.SwishTextShape.DefaultSwitchCharacter); }),
                UpdateProgressStatus.UpdateError        => L._I(X.bP(), null),
                UpdateProgressStatus.Cancelled          => L._I(X.bp(), null),
                UpdateProgressStatus.RebootNeededFirst  => L._I(X.bQ(), null),
                _                                       => L._I(X.bq(), null),
            };
            return result;
        }
    }

    public ITranslatable SubHeader
    {
        get {
            // Paired states share one text: both download states, both extract states, and app and
            // SDK file replacement. The brand display name is read from Config only when the
            // arguments are evaluated.
            ITranslatable result = UiState switch
            {
                UpdateProgressStatus.CreatingSystemRestorePoint => L._I(X.bR(), null),
                UpdateProgressStatus.DownloadUpdatePackage      => L._I(X.br(), null),
                UpdateProgressStatus.DownloadSdkPackage         => L._I(X.br(), null),
                UpdateProgressStatus.ExtractingUpdatePackage    => L._I(X.bS(), null),
                UpdateProgressStatus.ExtractingSdkPackage       => L._I(X.bS(), null),
                UpdateProgressStatus.CleaningUp                 => L._I(X.bs(), null),
                UpdateProgressStatus.Restarting                 => L._I(X.bT(), () => { return L.Args(Loadable<Config>.Instance.BrandDisplayName); }),
                UpdateProgressStatus.UpdatedComplete            => L._I(X.bt(), () => { return L.Args(Loadable<Config>.Instance.BrandDisplayName); }),
                UpdateProgressStatus.ReplacingAppFiles          => L._I(X.bU(), null),
                UpdateProgressStatus.ReplacingSdkFiles          => L._I(X.bU(), null),
                UpdateProgressStatus.UpdatingRegistry           => L._I(X.bu(), null),
                UpdateProgressStatus.UpdateError                => L._I(X.bV(), () => { return L.Args(Loadable<Config>.Instance.BrandDisplayName); }),
                UpdateProgressStatus.RollingBack                => L._I(X.bv(), null),
                UpdateProgressStatus.RebootNeededFirst          => L._I(X.bW(), null),
                UpdateProgressStatus.Cancelled                  => L._I(X.bw(), () => { return L.Args(Loadable<Config>.Instance.BrandDisplayName); }),
                _                                               => L._I(X.bX(), null),
            };
            return result;
        }
    }

    public ITranslatable ButtonText
    {
        get {
            // Only UpdatedComplete gets the first text; error, cancelled and running states all
            // get the second.
            if (IsUpToDate)
            {
                return L._I(X.bx(), null);
            }
            else
            {
                return L._I(X.ay(), null);
            }
        }
    }

    /// <summary>
    /// Assigned once in the constructor, so it needs no change notification.
    /// </summary>
    public ICommand ButtonCommand { get; }

    private string _icon = X.Ce();

    public string Icon
    {
        get => _icon;
        set {
            // Uses an ordinal comparison, so a value that differs only in case still counts as a
            // change and raises a notification.
            if (string.Equals(_icon, value, StringComparison.Ordinal))
                return;

            _icon = value;
            OnPropertyChanged(X.bY());
        }
    }

    public string IconCentre
    {
        get {
            var defaultIcon = X.by();
            var errorIcon = X.ag();
            var checkmarkIcon = X.aG();
            // UpdatedComplete shows the checkmark, the error and cancelled states (UpdateError,
            // Cancelled, RebootNeededFirst) show the error icon, and every other state, including
            // in-progress ones, falls to the default icon.
            var iconToShow = UiState switch
            {
                UpdateProgressStatus.UpdatedComplete => checkmarkIcon,
                UpdateProgressStatus.UpdateError or UpdateProgressStatus.Cancelled or UpdateProgressStatus.RebootNeededFirst => errorIcon,
                _ => defaultIcon
            };

            return iconToShow;
        }
    }

    /// <summary>
    /// Exact percentages are shown only for the download and extract states; other states leave
    /// the progress value unshown as a number.
    /// </summary>
    public bool ShowExactProgressBarPercentage => UiState == UpdateProgressStatus.DownloadUpdatePackage || UiState == UpdateProgressStatus.DownloadSdkPackage || UiState == UpdateProgressStatus.ExtractingSdkPackage || UiState == UpdateProgressStatus.ExtractingUpdatePackage;

    public bool IsUpToDate => UiState == UpdateProgressStatus.UpdatedComplete;

    /// <summary>
    /// RebootNeededFirst counts as an error here, while Cancelled is reported only through
    /// WasCancelled, even though IconCentre gives both the error icon.
    /// </summary>
    public bool HasUpdateError => UiState == UpdateProgressStatus.UpdateError || UiState == UpdateProgressStatus.RebootNeededFirst;

    public bool WasCancelled => UiState == UpdateProgressStatus.Cancelled;

    /// <summary>
    /// UpdatedComplete, UpdateError, Cancelled and RebootNeededFirst are the terminal states; every
    /// other value counts as still running.
    /// </summary>
    public bool HasFinished => IsUpToDate || HasUpdateError || WasCancelled;

    /// <summary>
    /// Green only on success; error and cancelled states stay grey like running ones.
    /// </summary>
    public ProgressCircleColour Colour =>
        IsUpToDate ? ProgressCircleColour.Green : ProgressCircleColour.Grey;

    /// <summary>
    /// Starts at ConnectingToServer so the header has its own text before the first response arrives.
    /// </summary>
    private UpdateProgressStatus _uiState = UpdateProgressStatus.ConnectingToServer;

    public UpdateProgressStatus UiState
    {
        get => _uiState;
        set {
            // A stream that repeats the same state raises no notifications, so bindings refresh
            // only on real transitions.
            if (_uiState == value)
                return;

            _uiState = value;
            // Eleven notifications follow because the derived getters depend on UiState alone. A
            // new property derived from UiState needs its own notification here, or its binding
            // will not refresh.
            OnPropertyChanged(X.bZ());
            OnPropertyChanged(X.bz());
            OnPropertyChanged(X.CA());
            OnPropertyChanged(X.Ca());
            OnPropertyChanged(X.CB());
            OnPropertyChanged(X.U());
            OnPropertyChanged(X.Cb());
            OnPropertyChanged(X.CC());
            OnPropertyChanged(X.Cc());
            OnPropertyChanged(X.CD());
            OnPropertyChanged(X.Cd());
        }
    }

    public double Progress
    {
        get => _progress;
        set {
            // Exact double equality means a repeated progress value raises no notification.
            if (_progress == value)
                return;

            _progress = value;
            OnPropertyChanged(X.CE());
        }
    }

    public AppUpdaterViewModel(MainWindowViewModel mainWindowViewModel)
    {
        _mainWindowViewModel = mainWindowViewModel;

        // Does not check UiState, so pressing it clears the priority view and shows the status
        // view whether the update succeeded, failed or is still running.
        ButtonCommand = new RelayCommand(o =>
        {
            _mainWindowViewModel.HomeViewModel.NavigationBarButton.PriorityView = null;

            _mainWindowViewModel.ShowStatus(true);
        });

        // LocaleChanged is static, so this instance stays reachable until Dispose unsubscribes.
        L.LocaleChanged += LocaleChanged;
    }

    private void LocaleChanged(object? s, EventArgs e)
    {
        // Raises only three names at once; other derived properties are not refreshed on a locale
        // change.
        OnPropertyChanged([X.U(), X.bZ(), X.bz()]);
    }

    public async Task CheckForUpdates(bool manualCheck)
    {
        // The log prefix depends on whether the check was user-triggered.
        Log.Info((manualCheck ? X.XJ() : X.Hy()) + X.Xj());

        try
        {
            // Set inside try so the finally block clears it even when the IPC call throws.
            _mainWindowViewModel.IsAppUpdateInProgress = true;

            // ConfigureAwait(false) lets the rest of the method run off the UI thread, which is
            // why the finally block goes through the dispatcher.
            await IpcClients.InvokeAsync<SSApp.SSAppClient>(async ssAppClient =>
            {
                // UserTriggered passes manualCheck on to the server.
                var call = ssAppClient.CheckForAppUpdate(new CheckForAppUpdateRequest
                {
                    UserTriggered = manualCheck
                });

                // Loops once per server message until the stream ends; an error while reading
                // leaves the loop and goes to the catch block.
                await foreach (var response in call.ResponseStream.ReadAllAsync())
                {
                    Log.Debug(LogCat, $"{X.aen()}{response.State}{X.aeO()}{response.Progress}");

                    // The setters raise PropertyChanged for WPF bindings, so each response is
                    // applied on the application dispatcher at Normal priority.
                    Application.Current.Dispatcher.SafeInvoke(() =>
                    {
                        // UiState is set before Progress, so the state change is notified first.
                        UiState = response.State;
                        Progress = response.Progress;
                    }, DispatcherPriority.Normal);
                }

                Log.Info(LogCat, X.aeo());
            }).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            // Exceptions are logged and not rethrown, so the caller's await completes normally,
            // and UiState keeps the last value received.
            Log.Exception(LogCat, e, X.g());
        }
        finally
        {
            // May run on a pool thread after ConfigureAwait(false), so the flag is cleared through
            // the dispatcher.
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                _mainWindowViewModel.IsAppUpdateInProgress = false;
            }, DispatcherPriority.Normal);
        }
    }

    public void Dispose()
    {
        // Without this call the static event keeps the view model alive and keeps raising its
        // notifications.
        L.LocaleChanged -= LocaleChanged;
    }
}
