/*
 * Drives the antivirus engine repair screen. It asks the antivirus service over IPC to reinstall
 * the engine, then watches a progress stream until a repair check finishes, and either leaves
 * repair mode or shows an error screen. The constructor picks the entry point: a cached setup
 * error goes straight to the error screen, a reinstall request starts ReinstallAvEngine, and
 * otherwise it only watches progress. The bound texts and icons are computed from UiState and
 * ErrorViewModel, so both setters raise change notifications for the properties that depend on
 * them. The static RepairModeAttemptedOnce is shared by all instances and decides whether a repair
 * can still run as the post-app-update install.
 */
using Brand;
using Grpc.Core;
using Ipc.Protos.Antivirus;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using AvInstallError = Ipc.Protos.Antivirus.QualeRaInstallError;
using GUI.Util;
using GUI.View;


namespace GUI.ViewModel
{
    public class RepairAvEngineViewModel : ParentViewModel, IRepairSdkViewModel, ISdkErrorViewModelProvider
    {
        private RepairSdkState _uiState;
        public RepairSdkState UiState
        {
            get => _uiState;
            set
            {
                // Assigning the same state raises nothing, so a caller that needs bindings
                // refreshed without a state change must raise the notifications itself, as
                // HandleRepairError does.
                if (_uiState == value)
                    return;
                _uiState = value;
                OnPropertyChanged(
                    nameof(UiState),
                    nameof(IsRepairing),
                    nameof(IconCentre),
                    nameof(Title),
                    nameof(Message),
                    nameof(ProgressBarText),
                    nameof(StatusText),
                    nameof(Icon)
                );
            }
        }

        /// <summary>
        /// UiState's setter does not list this property, so it is refreshed through the
        /// ErrorViewModel setter and HandleRepairError instead.
        /// </summary>
        public bool InstallError => UiState == RepairSdkState.InstallError;

        /// <summary>
        /// Both in-progress states count as repairing, so the progress view and check icon show
        /// whether the reinstall is a plain repair or the post-update install.
        /// </summary>
        public bool IsRepairing => UiState is RepairSdkState.RepairingNow or RepairSdkState.InstallingPostAppUpdate;

        public string Icon { get; } = RepairAvEngineStrings.RepairResList;

        public string IconCentre
        {
            get
            {
                // Repairing is tested before the error, so a retry after AntivirusNotRunning shows
                // the check icon even though ErrorViewModel still holds that error.
                if (IsRepairing)
                    return RepairAvEngineStrings.RepairCheckResList;
                if (CurrentError == AvInstallError.AntivirusNotRunning)
                    return RepairAvEngineStrings.RepairFailResList;
                return RepairAvEngineStrings.RepairCheckResCityFightResList;
            }
        }

        public ITranslatable Title
        {
            get
            {
                // In the error state the title comes from the error view model, so it is null
                // until HandleRepairError has set one.
                return UiState switch
                {
                    RepairSdkState.InstallingPostAppUpdate => L._I(RepairAvEngineStrings.ApplyingUpdateTitle),
                    RepairSdkState.InstallError => ErrorViewModel?.TitleText,
                    _ => L._I(RepairAvEngineStrings.RepairAntivirusTitle)
                };
            }
        }

        public ITranslatable Message
        {
            get
            {
                return UiState switch
                {
                    RepairSdkState.InstallingPostAppUpdate => L._I(RepairAvEngineStrings.ApplyingUpdateMainMessage),
                    RepairSdkState.InstallError => ErrorViewModel?.MessageText,
                    _ => L._I(RepairAvEngineStrings.RepairAntivirusMainMessageCf)
                };
            }
        }

        public ITranslatable ProgressBarText
        {
            get
            {
                // Only the post-update install has its own secondary text; repairing and error
                // states share the repair text.
                return UiState switch
                {
                    RepairSdkState.InstallingPostAppUpdate => L._I(RepairAvEngineStrings.ApplyingUpdateSecondaryMessage),
                    _ => L._I(RepairAvEngineStrings.RepairAntivirusSecondaryMessage),
                };
            }
        }

        private string _StatusIcon = RepairAvEngineStrings.RepairFailResList;
        public string StatusIcon
        {
            get => _StatusIcon;
            set
            {
                // An ordinal comparison means only an exact string change raises StatusIcon.
                if (string.Equals(_StatusIcon, value, StringComparison.Ordinal))
                    return;

                _StatusIcon = value;
                OnPropertyChanged(nameof(StatusIcon));
            }
        }

        public ITranslatable StatusText
        {
            get
            {
                return UiState switch
                {
                    RepairSdkState.InstallingPostAppUpdate => L._I(RepairAvEngineStrings.ApplyingUpdateStatusFailureMessage),
                    _ => L._I(RepairAvEngineStrings.RepairAntivirusStatusFailureMessage),
                };
            }
        }

        public ITranslatable ButtonText => ErrorViewModel?.PrimaryButtonText;

        private IAvEngineErrorViewModel _errorViewModel;
        public IAvEngineErrorViewModel ErrorViewModel
        {
            get => _errorViewModel;
            set
            {
                // Reassigning the same error view model is ignored, which is why HandleRepairError
                // raises Title and Message itself when the same error repeats.
                if (Equals(_errorViewModel, value))
                    return;

                _errorViewModel = value;
                OnPropertyChanged(
                    nameof(Title),
                    nameof(Message),
                    nameof(ButtonText),
                    nameof(CurrentError),
                    nameof(IconCentre),
                    nameof(InstallError)
                );
            }
        }

        /// <summary>
        /// Null when no error view model exists yet, so comparisons against a specific error are
        /// false at that point.
        /// </summary>
        public AvInstallError? CurrentError => ErrorViewModel?.CurrentError;

        /// <summary>
        /// Used to stop AppEnvironmentChange from spamming a new screen for each 
        /// install error which occurs.
        /// </summary>
        public static bool RepairModeAttemptedOnce { get; private set; } = false;

        private readonly MainWindowViewModel _mainWindowViewModel;

        public RepairAvEngineViewModel(MainWindowViewModel mainViewModel, bool installSdkNow = false, AvInstallError? initialSetupError = null)
        {
            _mainWindowViewModel = mainViewModel;

            // A cached setup error takes precedence over installSdkNow, so the screen opens on the
            // error without starting a reinstall.
            if (initialSetupError != null)
            {
                HandleRepairError(initialSetupError.Value, isOriginalInitialSetupError: true);
            }
            else if (installSdkNow)
            {
                // The first instance to repair may treat it as the post-update install; once any
                // instance has set RepairModeAttemptedOnce, later ones use the plain repair state.
                bool isDueToPostAppUpdate = ResetUIForRepair(isFirstAttempt: !RepairModeAttemptedOnce);
                ReinstallAvEngine(isDueToPostAppUpdate);
            }
            else
                CheckProgress();
        }

        // only do post app update if this is the first time we're attempting to repair
        private bool ResetUIForRepair(bool isFirstAttempt)
        {
            // Example: on the first attempt, with the engine removed for an app update, the result
            // is true and the state becomes InstallingPostAppUpdate; a retry passes false and
            // always gets RepairingNow.
            bool isDueToPostAppUpdate = isFirstAttempt && ServiceState.Antivirus.AvEngineRemovedForAppUpdate;
            UiState = isDueToPostAppUpdate ? RepairSdkState.InstallingPostAppUpdate : RepairSdkState.RepairingNow;
            return isDueToPostAppUpdate;
        }

        private async Task ReinstallAvEngine(bool isDueToPostAppUpdate)
        {
            Log.Info(LogCat, $"ReinstallAvEngineWithProgress. isDueToPostAppUpdate: {isDueToPostAppUpdate}");
            try
            {
                // The reinstall call is awaited inside the IPC lambda, so a failed request lands
                // in the catch below, and progress is only watched after the service has accepted
                // the request.
                await IpcClients.InvokeAsync<Antivirus.AntivirusClient>(async (Antivirus.AntivirusClient av) =>
                {
                    await av.ReinstallAvEngineAsync(new ReinstallAvEngineRequest() { IsPostAppUpdate = isDueToPostAppUpdate });
                });

                CheckProgress();
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, "Failed to get reinstall SDK");

                // Set through the dispatcher because the continuation may not run on the UI
                // thread. The error view model gives the error screen its texts and retry action.
                Application.Current.Dispatcher.SafeInvoke(() =>
                {
                    HandleRepairError(AvInstallError.Other);
                }, System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Translated texts are recomputed on each read, so raising their names makes bindings
        /// fetch them in the new language; the error view model rebuilds its own texts.
        /// </summary>
        public void InvalidateLocale()
        {
            OnPropertyChanged(
                nameof(Title),
                nameof(Message),
                nameof(ProgressBarText),
                nameof(StatusText),
                nameof(ButtonText)
            );
            ErrorViewModel?.InitText(); 
        }

        private void CheckProgress()
        {
            // The task is discarded here; faults from the call or the stream are handled only by
            // the OnlyOnFaulted continuation below.
            _ = IpcClients.InvokeAsync<Antivirus.AntivirusClient>(async (Antivirus.AntivirusClient av) =>
            {
                // A server-streaming call; the loop reads updates until the service ends the
                // stream.
                var res = av.CurrentRepairAvEngineState(new RepairAvEngineStateRequest());
                await foreach (var progress in res.ResponseStream.ReadAllAsync())
                {
                    Log.Info(LogCat, $"CheckProgress-> State: {progress.State}, Error: {progress.Error}");

                    // Intermediate states are only logged; only a finished check decides between
                    // success and error.
                    if (progress.State is not RepairAvEngineProgressState.RepairCheckFinished)
                        continue;

                    if (progress.Error == AvInstallError.NoError)
                    {
                        // This state is used to prevent AppEnvironmentChange from spamming a new screen for each 
                        // install error which occurs.
                        RepairModeAttemptedOnce = true;

                        _mainWindowViewModel.ExitAvEngineRepairMode();
                    }
                    else
                    {
                        // The stream loop may not run on the UI thread, so the error screen is set
                        // up through the dispatcher.
                        Application.Current.Dispatcher.SafeInvoke(() =>
                        {
                            HandleRepairError(progress.Error);
                        }, System.Windows.Threading.DispatcherPriority.Normal);
                    }
                }
            }).ContinueWith(task =>
            {
                // A dropped service or a broken progress stream ends on the error screen, with its
                // retry, instead of leaving the screen repairing.
                Log.Exception(LogCat, task.Exception, "Failed to watch the repair progress");
                Application.Current.Dispatcher.SafeInvoke(() =>
                {
                    HandleRepairError(AvInstallError.Other);
                }, System.Windows.Threading.DispatcherPriority.Normal);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Builds or updates the error view model for the given error and switches the screen into
        /// the error state; every path through here marks a repair as attempted.
        /// </summary>
        private void HandleRepairError(AvInstallError error, bool isOriginalInitialSetupError = false)
        {
            RepairModeAttemptedOnce = true;

            // The same error after a retry means the reinstall reproduced it, so the existing view
            // model is kept and only told that the error is still occurring.
            if (ErrorViewModel?.CurrentError == error)
            {
                // We already had an error, and we tried again and the error is still occurring                    
                ErrorViewModel.ErrorStillOccurring();
                // ErrorViewModel is unchanged, so its setter raises nothing, and UiState may
                // already be InstallError; these names are raised explicitly so bindings re-read
                // them.
                OnPropertyChanged(nameof(InstallError), nameof(Title), nameof(Message));
            }
            else
            {
                // A different error, or the first one, gets a new view model whose retry action
                // either restarts the machine or starts another reinstall from this screen.
                ErrorViewModel = 
                    AvEngineErrorFactory.FromError(
                        error, 
                        isViaRepairMode: true, 
                        isCachedInitialSetupError: isOriginalInitialSetupError,
                        _mainWindowViewModel, 
                        retryAction: errorVm =>
                        {
                            if (errorVm.IsRestartError)
                            {
                                try
                                {
                                    UserEnvironment.AttemptMachineRestart();
                                }
                                catch (Exception ex)
                                {
                                    Log.Exception(LogCat, ex);
                                    // A failed restart is logged and reported in a lightbox; the
                                    // screen stays on the error.
                                    _mainWindowViewModel?.ShowRestartFailedLightbox();
                                }
                            }
                            else
                            {
                                // Retries always pass false, so a retry never runs as the
                                // post-update install.
                                ResetUIForRepair(isFirstAttempt: false);
                                ReinstallAvEngine(isDueToPostAppUpdate: false);
                            }
                        });
            }

            // Set after ErrorViewModel so that the UiState notifications read the new error's
            // title and message.
            UiState = RepairSdkState.InstallError;

            // For restart errors a reboot notification is also shown, told whether the engine was
            // removed for an app update.
            if (ErrorViewModel.IsRestartError)
            {
                _mainWindowViewModel.Notifications.ShowRebootNeededForAvEngine(ServiceState.Antivirus.AvEngineRemovedForAppUpdate);
            }
        }


    }
}
