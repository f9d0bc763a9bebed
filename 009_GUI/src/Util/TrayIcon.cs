/*
 * Builds and owns the GUI's system tray icon: a localized right-click menu whose items route to
 * the main window view model, plus custom balloon notifications. The constructor wires the menu
 * handlers and headers, then starts two long-running background loops. One waits until the GUI
 * process is listed, then creates the icon on the UI dispatcher and retries every five seconds on
 * failure. The other reopens the main window whenever the ShowApp handle is signalled. The wait
 * handle is set once the icon exists, which lets WaitForInitialisation and ShowCustomBalloon block
 * until then, and ExitApp sets IsClosing, disposes the icon and ends the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using AntivirusLibrary.Util;
using AppMetricSdk.Model;
using Grpc.Core;
using HelperClient;
using Ipc.Protos.SSApp;
using static Ipc.Protos.SSApp.SSApp;
using metric_geezer;
using Utilizr;
using Utilizr.Async;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.Win.Extensions;
using H.NotifyIcon;
using H.NotifyIcon.Core;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;
using Brand;
using GUI.ViewModel;
using GUI.ViewModel.Navigation;
using GUI.View.Notifications;

namespace GUI.Util
{
    public class TrayIcon
    {
        private const string _logCat = "system-tray-icon";
        /// <summary>
        /// Null until InitTaskbarIcon succeeds on the dispatcher, and set back to null if creation
        /// throws, so members test it before use.
        /// </summary>
        private TaskbarIcon _taskbarIcon;
        private readonly ContextMenu _contextMenu;
        private readonly MenuItem _openMenuItem;
        private readonly MenuItem _troubleshootingMenuItem;
        private readonly MenuItem _virusVaultMenuItem;
        private readonly MenuItem _settingsMenuItem;
        private readonly MenuItem _checkForUpdatesMenuItem;
        private readonly MenuItem _checkForDefinitionUpdatesMenuItem;

        private readonly MenuItem _exitMenuItem;

        // Provide the ability for other code in this assembly to wait for tray icon to be displayed.
        private readonly ManualResetEvent _initWaitHandle;
        private readonly MainWindowViewModel _mainWindowViewModel;

        /// <summary>
        /// Set only by ExitApp; the ShowApp loop checks it so a signal that arrives during shutdown
        /// does not reopen the window.
        /// </summary>
        public bool IsClosing { get; private set; }

        public TrayIcon(MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
            // Starts unsignalled, only InitTaskbarIcon sets it, and nothing resets it, so once set
            // every later wait returns at once.
            _initWaitHandle = new ManualResetEvent(false);
           
            _troubleshootingMenuItem = new MenuItem();
            _troubleshootingMenuItem.Click += (s, e) =>
            {
                // The returned task is not awaited; progress and outcome reach the user through
                // the notification helper passed in.
                TroubleShootingDataHelper.GenerateLogFilesAsync(_mainWindowViewModel.Notifications, AnalyticsHelpers.Postfix_Logs_Tray);
            };
            _openMenuItem = new MenuItem();
            _openMenuItem.Click += (s, e) => OpenMainWindowAndBringIntoFocus(true);

            _settingsMenuItem = new MenuItem();
            _settingsMenuItem.Click += (s, e) => OpenSettings();

            _virusVaultMenuItem = new MenuItem();
            _virusVaultMenuItem.Click += (s, e) => OpenVirusVault();

            _checkForUpdatesMenuItem = new MenuItem();
            _checkForUpdatesMenuItem.Click += (s, e) => CheckForUpdates();

            _checkForDefinitionUpdatesMenuItem = new MenuItem();
            _checkForDefinitionUpdatesMenuItem.Click += (s, e) => CheckForDefinitionUpdate();

            _exitMenuItem = new MenuItem();
            _exitMenuItem.Click += (s, e) => ExitApp(true);
            
            // Kept subscribed for the object's lifetime so the headers follow language changes;
            // this handler is never removed.
            L.LocaleChanged += (s, e) => InitText();
            InitText();

            // The order of the Items.Add calls is the order the entries appear in the menu.
            _contextMenu = new ContextMenu();
            _contextMenu.Items.Add(_openMenuItem);
            _contextMenu.Items.Add(_virusVaultMenuItem);
            _contextMenu.Items.Add(_checkForUpdatesMenuItem);
            _contextMenu.Items.Add(_checkForDefinitionUpdatesMenuItem);
            _contextMenu.Items.Add(_troubleshootingMenuItem);
            _contextMenu.Items.Add(_settingsMenuItem);
            _contextMenu.Items.Add(_exitMenuItem);
            
            // Returns at once; the icon is created later on the dispatcher, so _taskbarIcon can
            // still be null after the constructor ends.
            InitTaskbarIconAsync();
            
            // This is how the app gets shown when more than one instance is launched
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    // Blocks this background thread until the handle is signalled, then loops back
                    // to wait again, with no exit condition.
                    Mutexes.ShowApp.SafeWaitOne();
                    if (!IsClosing)
                    {
                        Log.Info(_logCat, ConsoleConstants.Info_FirstInstanceReceivedSignalToShowApp);
                        OpenMainWindowAndBringIntoFocus(true);
                    }
                }
            }, TaskCreationOptions.LongRunning);
        }

        private void InitText()
        {
            // The open entry inserts the brand display name into the localized format string.
            _openMenuItem.Header = L._(StringsGui.JalnoNex_Tray_OpenMenuItem, Loadable<Config>.Instance.BrandDisplayName);
            _virusVaultMenuItem.Header = L._(StringsGui.JalnoNex_Tray_VirusVault);
            _settingsMenuItem.Header = L._(StringsGui.JalnoNex_Tray_SettingsMenuItem);
            _checkForUpdatesMenuItem.Header = L._(StringsGui.JalnoNex_Tray_CheckForUpdatesMenuItem);
            _checkForDefinitionUpdatesMenuItem.Header = L._(StringsGui.JalnoNex_Tray_CheckForDefinitionUpdatesMenuItem);
            _exitMenuItem.Header = L._(StringsGui.JalnoNex_Tray_ExitMenuItem);
            _troubleshootingMenuItem.Header = L._(StringsGui.JalnoNex_Tray_TroubleShootingMenuItem);
        }
     
        private void InitTaskbarIconAsync()
        {
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    // Polls once a second until at least one process with the GUI executable name
                    // is listed.
                    if (Process.GetProcessesByName(ConsoleConstants.GUIProcessNameWoEXE).Length == 0)
                    {
                        Sleeper.Sleep(1000);
                    }
                    else
                    {
                        try
                        {
                            Exception inEx = null;
                            // Runs creation on the UI thread because the icon and menu are WPF
                            // objects; an exception is stored in inEx and rethrown here, so the
                            // outer catch logs it and the loop retries.
                            Application.Current.Dispatcher.SafeInvoke(() =>
                            {
                                try
                                {
                                    InitTaskbarIcon();
                                    return;
                                }
                                catch (Exception ex)
                                {
                                    inEx = ex;
                                }
                            });
                            if (inEx != null) throw inEx;
                            // Leaving the loop after success means the icon is created once.
                            break;
                        }
                        catch (Exception ex)
                        {
                            Log.Info(_logCat, "Error while attempting to init task bar icon: " + ex.Message);
                        }

                        // Reached only after a failure, and retries every five seconds without
                        // limit.
                        Sleeper.Sleep(5000);
                    }
                }
            }, TaskCreationOptions.LongRunning);
        }

        private void InitTaskbarIcon()
        {
            // Looks for the icon bytes in the brand resources first, then falls back to the same
            // file in the brand zip folder under the app directory; if both miss, the icon is
            // created with no image.
            var buffer = Loadable<ResourceLoadable>.Instance.Get(Brand.Images.GuiIcon)?.ToArray();
            if (buffer == null)
            {
                Log.Warning(_logCat, "Could not find the brand icon in resources. Trying to retrieve from brand.zip...");

                var path = Path.Combine(AppInfo.AppDirectory, ConsoleConstants.BrandZipFolder, Brand.Images.GuiIcon);
                if(File.Exists(path))
                {
                    buffer = File.ReadAllBytes(path);
                }
            }

            System.Drawing.Icon trayIcon = null;
            if (buffer != null)
            {
                // Copies the bytes into a new stream and rewinds it to position 0, so the Icon
                // constructor reads from the start.
                using (var ms = new MemoryStream())
                {
                    ms.Write(buffer, 0, buffer.Length);
                    ms.Position = 0;
                    trayIcon = new System.Drawing.Icon(ms);
                }
            }
            else
            {
                Log.Warning(_logCat, "Could not find the brand icon on disk. The app will probably have the wrong icon.");
            }

            try
            {
                _taskbarIcon = new TaskbarIcon
                {
                    ContextMenu = _contextMenu,
                    Visibility = Visibility.Visible,
                    MenuActivation = PopupActivationMode.RightClick,
                    Icon = trayIcon
                };
                // Built in code, so never loaded into a visual tree: without this the icon stays unshown.
                _taskbarIcon.ForceCreate(false);
                // A left click calls IpcClients.DumpIpcStats before opening the main window.
                _taskbarIcon.TrayLeftMouseUp += (s, e) =>
                {
                    IpcClients.DumpIpcStats();
                    this.OpenMainWindowAndBringIntoFocus(true);
                };

                // Set inside its own try, so a failure here is logged without tearing down the
                // icon that was just created.
                try
                {
                    _initWaitHandle.Set();
                }
                catch (Exception ex2)
                {
                    Log.Exception(_logCat, ex2, ConsoleConstants.Error_ManualResetEventIsLikelyDisposedWhileTaskbarIconIsInitializing);
                }
            }
            catch (Exception ex)
            {
                // On any creation failure the partly built icon is disposed and cleared, and the
                // exception is rethrown to the retry loop in InitTaskbarIconAsync.
                Log.Exception(_logCat, ex);
               
                _taskbarIcon?.Dispose();
                _taskbarIcon = null;
                throw;
            }
        }

        public void WaitForInitialisation(int msTimeout = -1)
        {
            Log.Info(_logCat, $"{ConsoleConstants.Info_WaitingForTaskbarIconInitialization}{msTimeout}{ConsoleConstants.Info_Milliseconds}");
            // The default -1 waits without limit; the wait result is ignored, so on a timeout the
            // method simply returns.
            _initWaitHandle.SafeWaitOne(msTimeout);
        }

        /// <summary>
        /// Tells the UI client it should always show its tray icon, and not just when the user has logged on.
        /// </summary>
        private async Task PromoteToTaskBar()
        {
            try
            {
                // Sends the current user's SID to the service through the SSApp client; any
                // failure is logged, not thrown.
                await IpcClients.InvokeAsync<SSAppClient>(async app =>
                {
                    await app.PromoteTaskBarIconAsync(new PromoteTaskbarIconRequest()
                    {
                        UserSid = UserEnvironment.UserSID
                    }).ConfigureAwait(false);
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex);
            }
        }
        
        /// <summary>
        /// Shows an INotification balloon on the tray icon and replaces any balloon already
        /// showing. If the icon does not exist yet, waitForInit false drops the balloon with an
        /// error, while true blocks the calling thread for up to 300000 ms (five minutes). A
        /// balloon that is not an INotification is rejected with an error.
        /// </summary>
        public void ShowCustomBalloon(
            UIElement balloon,
            PopupAnimation animation = PopupAnimation.Slide,
            int? timeout = null,
            bool waitForInit = false)
        {
            if (_taskbarIcon == null)
            {
                if (waitForInit == false)
                {
                    Log.Error(_logCat, $"{ConsoleConstants.Error_PassedInBalloonTypeOf}{balloon?.GetType()?.Name}{ConsoleConstants.Error_WaitForRuntimeAndRetry}");
                    return;
                }

                Log.Info(_logCat, ConsoleConstants.Info_WaitingForTaskbarIconInitializationMax5mins);
                // Rechecks the field as well as the wait result, so a null icon after the wait
                // still ends with the error log.
                if (!_initWaitHandle.SafeWaitOne(300000) || _taskbarIcon == null)
                {
                    Log.Error(_logCat, ConsoleConstants.Error_TaskbarIconWasNotInitializedAfter5mins);
                    return;
                }

                Log.Info(_logCat, ConsoleConstants.Info_TaskbarIconHasBeenInitialized);
            }

            var notification = balloon as INotification;
            if (notification == null)
            {
                Log.Error(_logCat, $"{ConsoleConstants.Error_PassedInBalloonTypeOf}{balloon?.GetType()?.Name}{ConsoleConstants.Error_NotAValidNotificationType}");
                return;
            }

            try
            {
                // All three handlers are removed together by onCloseHandler, so a balloon keeps
                // its subscriptions only until it closes.
                EventHandler localeChangedHandler = (sender, args) => notification.InvalidateLocale();
                EventHandler actionedHandler = null;
                CloseNotificationDelegate onCloseHandler = null;

                // Records which analytics actions were already sent for this one balloon, so Seen,
                // Action and Close are each reported at most once; the lock makes the
                // check-and-mark atomic when callbacks arrive on different threads.
                var oncePerNotificationAction = new Dictionary<string, bool>();
                object onceLock = new object();
                void OncePerNotificationAction(string notificationAction)
                {
                    lock (onceLock)
                    {
                        if (oncePerNotificationAction.ContainsKey(notificationAction))
                        {
                            Log.Warning(
                                _logCat,
                                $"{ConsoleConstants.Info_NotificationCallbackFired} '{notificationAction}' {ConsoleConstants.Info_But}  '{notification.AnalyticsName}' {ConsoleConstants.Info_Before}");
                            return;
                        }

                        oncePerNotificationAction[notificationAction] = true;
                    }

                    // The metric is sent outside the lock, after the key has been marked.
                    MetricGeezer.Send(p => p.OnNotificationTray(
                                          source: notification.AnalyticsSource,
                                          action: notificationAction,
                                          type: notification.AnalyticsType,
                                          notification_name: notification.AnalyticsName,
                                          additionalProperties: notification.AnalyticsProperties
                                      )
                    );
                }


                actionedHandler = (sender, args) =>
                {
                    OncePerNotificationAction(NotificationResult.Action);
                };
                // Closing detaches all three handlers; a close with no action is reported as
                // Close, while a close after Actioned adds no second report.
                onCloseHandler = (wasActioned) =>
                {
                    _taskbarIcon?.CloseBalloon();
                    notification.Close -= onCloseHandler;
                    notification.Actioned -= actionedHandler;
                    L.LocaleChanged -= localeChangedHandler;

                    if (wasActioned == false)
                    {
                        OncePerNotificationAction(NotificationResult.Close);
                    }
                };
                notification.Close += onCloseHandler;
                notification.Actioned += actionedHandler;

                L.LocaleChanged += localeChangedHandler;

                // Only one custom balloon is kept: the current one is asked to close through its
                // CloseCommand, and CloseBalloon then removes it before the new one is shown.
                if (_taskbarIcon.CustomBalloon != null)
                {
                    Log.Info(_logCat, $"{ConsoleConstants.Info_ClosingPreviousNotificationOfTypeBefore}{_taskbarIcon.CustomBalloon.GetType().Name}{ConsoleConstants.Info_Before}");
                    var current = _taskbarIcon?.CustomBalloon?.Child as INotification;
                    if (current != null)
                    {
                        current.CloseCommand?.Execute(null);
                    }
                    _taskbarIcon?.CloseBalloon();
                }

                // Passes the main window as the owner and asks for the balloon to close when
                // clicked, with fluid move off.
                _taskbarIcon?.ShowCustomBalloon(balloon,
                    animation,
                    timeout,
                    Application.Current.MainWindow,
                    fluidMove: false,
                    closeOnBalloonClick: true);

                // Seen is reported right after the balloon is shown, through the same once-only
                // guard.
                OncePerNotificationAction(ConsoleConstants.NotificationAction_Seen);

                Log.Info($"{ConsoleConstants.Info_Notification_Seen}{notification.AnalyticsName}");
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex, $"{ConsoleConstants.Error_CouldNotShowCustomBallonOfType}{notification.AnalyticsName}{ConsoleConstants.Error_CouldNotShowCustomBallonOfTypeSuffix}");
            }
        }

        public void UpdateEnabledState(bool isEnabled)
        {
            Log.Info(_logCat, $"{ConsoleConstants.Info_SetTrayIconMenuItemsEnabledState}{isEnabled}");
            // Marshalled to the dispatcher; the open, troubleshooting and exit entries stay
            // enabled whatever the state.
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                _virusVaultMenuItem.IsEnabled = isEnabled;
                _settingsMenuItem.IsEnabled = isEnabled;
                _checkForUpdatesMenuItem.IsEnabled = isEnabled;
                _checkForDefinitionUpdatesMenuItem.IsEnabled = isEnabled;
            });
        }

        private void OpenMainWindowAndBringIntoFocus(bool force = false)
        {
            // Every caller in this class passes true, so the default of false is not used here.
            _mainWindowViewModel.OpenWindowAndBringIntoFocus(null, force: force);
        }
        
        private void OpenSettings()
        {
            OpenMainWindowAndBringIntoFocus(true);
            // Opens the window first, then switches to the settings view with its general flyout.
            _mainWindowViewModel.UpdateView(true,
                _mainWindowViewModel.SettingsViewModel,
                _mainWindowViewModel.SettingsViewModel.GeneralFlyoutMenuViewModel);
        }

        private void OpenVirusVault()
        {
            OpenMainWindowAndBringIntoFocus(true);
            _mainWindowViewModel.UpdateView(true,
                _mainWindowViewModel.HomeViewModel,
                _mainWindowViewModel.HomeViewModel.VirusVaultFlyoutMenuViewModel);
        }

        private void CheckForUpdates()
        {
            OpenMainWindowAndBringIntoFocus(true);
            _mainWindowViewModel.ShowAppUpdateUi(true);
        }

        private void CheckForDefinitionUpdate()
        {
            // Does not wait for initialisation, so the balloon is dropped with an error log if the
            // icon is not created yet.
            ShowCustomBalloon(new DefinitionCheck(true));
        }

        /// <summary>
        /// The order matters: IsClosing is set first so the ShowApp loop stops reopening the
        /// window, the icon is disposed before the window closes, and analytics are flushed before
        /// the delayed exit.
        /// </summary>
        public void ExitApp(bool isFromTrayContextMenu)
        {
            try
            {
                IsClosing = true;
                Dispose();

                Application.Current.MainWindow?.Close();

                // A false argument is recorded as a task manager kill.
                MetricGeezer.Send(p => p.OnLifeClose(isFromTrayContextMenu ? LifeReason.OnLifeCloseTrayContextMenu : LifeReason.OnLifeCloseTaskManagerKill));
                MetricGeezer.Shutdown(true);

                Task.Run(() =>
                {
                    // Give the app time to shut down gracefully 
                    Sleeper.Sleep(1000);
                    // Ends the process with code 0 one second later, whether or not the window
                    // finished closing.
                    Environment.Exit(0);
                });
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex);
            }
        }

        public void Dispose()
        {
            // Does nothing if the icon was never created or is already disposed; the wait handle
            // is left untouched.
            if (_taskbarIcon?.IsDisposed == false) _taskbarIcon.Dispose();
        }
    }
}
