/*
 * Runs the launch window while the GUI subscribes its IPC clients. Construction starts Connect on
 * a pool thread, plus a task that hides the logo animation after MAX_STARTUP_ANIM_SECS. Connect
 * blocks on the subscription, then pushes the success or failure state to the UI dispatcher. After
 * a failure it sends an error metric, waits a delay that grows with the attempt count and calls
 * itself again unless that wait is cancelled. The commands let the user retry at once, open a help
 * link or run the GUI executable to produce logs, and Dispose detaches the locale handler added in
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Brand;
using GUI.Util;
using HelperClient;
using metric_geezer;
using Utilizr;
using Utilizr.Async;
using Utilizr.Globalisation;
using Utilizr.Info;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.Logging;
using Utilizr.WPF.Extension;
using static Brand.Config;

namespace GUI.ViewModel.Windows
{
    public partial class LaunchingViewModel : ParentViewModel, IDisposable
    {
        /// <summary>
        /// cst, csu, csv, csw and csx back IsAttemptingIpc, ShowLogoAnimation, MultipleFailures,
        /// IsConnected and IsGeneratingLogs in that order. Each setter returns early on an
        /// unchanged value, so change events fire only on a real change.
        /// </summary>
        private bool cst;
        /// <summary>
        /// csu starts true so the logo animates from construction until an attempt succeeds or
        /// fails, or the time cap runs out.
        /// </summary>
        private bool csu = true;
        private bool csv;
        private bool csw;
        private bool csx;
        /// <summary>
        /// The cap is in seconds and the floor below is in milliseconds. The floor only applies
        /// when the first attempt of a series succeeds.
        /// </summary>
        private const int MAX_STARTUP_ANIM_SECS = 30;
        private const int MIN_STARTUP_ANIM_MS = 1600;
        private readonly Action _connectedCallback;
        /// <summary>
        /// A new source is stored for each failed attempt, and RetryNow cancels the latest one.
        /// </summary>
        private CancellationTokenSource _retryBackoffCt;
        /// <summary>
        /// This is created only when the constructor connects at once. CancelMaxStartupAnimation
        /// sets it to null, so later calls do nothing.
        /// </summary>
        private CancellationTokenSource _maxLoadingAnimationCt;
        /// <summary>
        /// Counts attempts since the last success. It drives the first-display metric, the minimum
        /// animation, MultipleFailures and the backoff length, and success resets it to 0.
        /// </summary>
        private int _connectionAttempts;
        public bool IsAttemptingIpc
        {
            get => cst;
            set
            {
                if (cst == value)
                    return;

                cst = value;
                OnPropertyChanged(nameof(IsAttemptingIpc));
                // RetryButtonText and IconCentre are computed from this flag, so bindings are told
                // to read them again.
                OnPropertyChanged(nameof(RetryButtonText));
                OnPropertyChanged(nameof(IconCentre));
            }
        }

        public bool ShowLogoAnimation
        {
            get => csu;
            set
            {
                if (csu == value)
                    return;

                csu = value;
                OnPropertyChanged(nameof(ShowLogoAnimation));
            }
        }

        public bool MultipleFailures
        {
            get => csv;
            set
            {
                if (csv == value)
                    return;

                csv = value;
                OnPropertyChanged(nameof(MultipleFailures));
                // MessageText and HeaderText switch to their retrying variants from this flag, so
                // they are raised along with it.
                OnPropertyChanged(nameof(MessageText));
                OnPropertyChanged(nameof(HeaderText));
            }
        }

        public bool IsConnected
        {
            get => csw;
            // Only Connect sets this, from its dispatcher callback, just before invoking the
            // connected callback.
            private set
            {
                if (csw == value)
                    return;

                csw = value;
                OnPropertyChanged(nameof(IsConnected));
            }
        }

        public bool IsGeneratingLogs
        {
            get => csx;
            private set
            {
                if (csx == value)
                    return;

                csx = value;
                OnPropertyChanged(nameof(IsGeneratingLogs));
            }
        }

        public ITranslatable HeaderText
        {
            get
            {
                // MultipleFailures becomes true at the second failed attempt in a row, so the
                // first failure still shows the normal header.
                if (!MultipleFailures)
                    return Localisable.LaunchWindow.HeaderLoadingText;

                return Localisable.LaunchWindow.HeaderLoadingTextRetrying;
            }
        }

        public ITranslatable MessageText
        {
            get
            {
                // Both variants get the brand display name from the loaded Config.
                if (!MultipleFailures)
                    return Localisable.LaunchWindow.MessageLoadingText.Format(Loadable<Config>.Instance.BrandDisplayName);

                return Localisable.LaunchWindow.MessageLoadingTextRetrying.Format(Loadable<Config>.Instance.BrandDisplayName);
            }
        }

        public ITranslatable RetryButtonText
        {
            get
            {
                if (!IsAttemptingIpc)
                    return Localisable.Common.Retry;

                return Localisable.Common.TryingToRetry;
            }
        }

        public string IconCentre
        {
            get
            {
                // One of two icon strings is chosen by whether an attempt is running.
                if (!IsAttemptingIpc)
                    return Util._I(0x7f3, 0x155f, 0x1059, 0xad3, 0x23b, 0xb2c, 0x172);

                return Util._I(0x32, 0x9, 0x34, 0x1355, 0x4057, 0xe2, 0x3);
            }
        }

        public ITranslatable LogsButtonText { get; } = Localisable.Common.GenerateLogs;

        public ITranslatable HelpButtonText { get; } = Localisable.Common.GenerateLogs_HelpTextMore;

        public ICommand RetryCommand { get; }

        public ICommand HelpCommand { get; }

        public ICommand GenerateLogsCommand { get; }

        /// <summary>
        /// Serialises the IsAttemptingIpc check at the start of Connect.
        /// </summary>
        private readonly object CONNECT_LOCK = new object();

        /// <summary>
        /// With connectNow false, only the commands and the locale handler are set up. No attempt
        /// or animation cap starts until a caller runs Connect.
        /// </summary>
        public LaunchingViewModel(Action connectedCallback = null, bool connectNow = true)
        {
            _connectedCallback = connectedCallback;
            RetryCommand = new RelayCommand(RetryNow);
            HelpCommand = new RelayCommand(HelpLink);
            // The lambda adapts the Task-returning GenerateLogs to the command's action, and
            // GenerateLogs catches its own exceptions.
            GenerateLogsCommand = new RelayCommand(obj => GenerateLogs(obj));

            // Dispose removes this handler again.
            L.LocaleChanged += InitText;

            if (!connectNow)
                return;

            try
            {
                // Connect runs on a pool thread because it blocks on the subscription and on the
                // backoff waits.
                Task.Run(() =>
                {
                    Connect();
                });

                _maxLoadingAnimationCt = new CancellationTokenSource();
                // After MAX_STARTUP_ANIM_SECS this hides the animation on the UI thread, even
                // while attempts are still failing and retrying.
                Task.Run(async () =>
                {
                    await Task.Delay(TimeSpan.FromSeconds(MAX_STARTUP_ANIM_SECS));
                    Application.Current.Dispatcher.SafeInvoke(() =>
                    {
                        ShowLogoAnimation = false;
                    });
                }, _maxLoadingAnimationCt.Token);
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e, Util._I(0x9b, 0x16b, 0xef, 0x36b, 0x929, 0x7c7, Node.PANEL_MANAGEMENT));
            }
        }

        private void InitText(object sender, EventArgs e)
        {
            // All five texts are raised so bindings fetch their strings again for the new locale.
            OnPropertyChanged(nameof(HeaderText), nameof(MessageText), nameof(RetryButtonText), nameof(LogsButtonText), nameof(HelpButtonText));
        }

        /// <summary>
        /// Blocks until the subscription ends, so it must run off the UI thread. A failure ends in
        /// a recursive call, so a single call can span many attempts.
        /// </summary>
        public void Connect()
        {
            _connectionAttempts++;

            DateTime attemptStartTime;
            lock (CONNECT_LOCK)
            {
                // An attempt that is already running turns away this call, including manual
                // retries.
                if (IsAttemptingIpc)
                    return;

                // Marks when this attempt started, for the minimum animation check after success.
                attemptStartTime = DateTime.UtcNow;

                Application.Current.Dispatcher.SafeBeginInvoke(() =>
                {
                    IsAttemptingIpc = true;
                });
            }

            Log.Info(LogCat, Util._I(0x6a1, 0x656, 0x54b, 0x456, 0x968, 0x95f, Node.PANEL_MANAGEMENT) + _connectionAttempts);

            //Do not track mp_phnx_launch_window_displayed on retries only the initial display
            if (_connectionAttempts <= 1)
                MetricGeezer.Send(p => p.OnFeatureEvent(Util._I(0x4c0, 0x42, 0x440, 0x2b36, 0x866, 0xa7b, Node.PANEL_MANAGEMENT), Util._I(0x5f5, 0x239, 0x5a8, 0x2f6, 0x30b, 0x78e, Node.PANEL_MANAGEMENT), Util._I(0xe6d, 0x20c, 0xe8c, 0x25c, 0x279, 0x8c0, Node.PANEL_MANAGEMENT), Util._I(0x156f, 0x488, 0x1540, 0x422, 0x42f, 0xafa, Node.PANEL_MANAGEMENT)));

            // Task.Wait wraps a failed subscription in an AggregateException, which is why the
            // catch below inspects InnerExceptions.
            try
            {
                IpcClients.Subscribe(false).Wait();
                // A result is known now, so the animation cap is cancelled.
                CancelMaxStartupAnimation();

                if (_connectionAttempts <= 1)
                {
                    //Ensure we respect the minimum animation length
                    TimeSpan elapsed = DateTime.UtcNow - attemptStartTime;
                    // For example, a subscription that completes in 400 ms sleeps a further 1200
                    // ms, so the animation runs at least 1600 ms.
                    if (elapsed.TotalMilliseconds < MIN_STARTUP_ANIM_MS)
                        Sleeper.Sleep(MIN_STARTUP_ANIM_MS - (int)elapsed.TotalMilliseconds);
                }

                Application.Current.Dispatcher.SafeInvoke(() =>
                {
                    // IsConnected is set before the callback runs, so the callback sees the
                    // connected state.
                    IsConnected = true;
                    _connectedCallback?.Invoke();
                    // The success metric carries how many attempts this connection took.
                    var props = new Dictionary<string, object>
                    {
                        {Util._I(0xfc, 0x87a, 0x561, 0x899, 0x2a7, 0x12c, Node.PANEL_MANAGEMENT), _connectionAttempts}
                    };

                    MetricGeezer.Send(p => p.OnFeatureEvent(Util._I(0x4c0, 0x42, 0x440, 0x2b36, 0x866, 0xa7b, Node.PANEL_MANAGEMENT), Util._I(0x5f5, 0x239, 0x5a8, 0x2f6, 0x30b, 0x78e, Node.PANEL_MANAGEMENT), Util._I(0xe6d, 0x20c, 0xe8c, 0x25c, 0x279, 0x8c0, Node.PANEL_MANAGEMENT), Util._I(0x757, 0x34, 0x700, 0x2d7, 0x269, 0x74b, Node.PANEL_MANAGEMENT), props));

                    IsAttemptingIpc = false;
                    ShowLogoAnimation = false;
                    // The reset makes the next Connect count as a first attempt again.
                    _connectionAttempts = 0;
                });
            }
            catch (Exception e)
            {
                // The error metric carries the attempt count and whether the app is installed.
                Dictionary<string, object> props = new Dictionary<string, object>
                {
                    {Util._I(0x5e8, 0xf3, 0x53a, 0x19b, 0xc86, 0xa7f, Node.PANEL_MANAGEMENT), _connectionAttempts},
                    {Util._I(0xed6, 0xcb0, 0xab4, 0xc31, 0xaf7, 0x8bc, Node.PANEL_MANAGEMENT), Switches.IsInstalled}
                };

                Log.Exception(LogCat, e, Util._I(0xf3, 0xfc0, 0x83a, 0xe96, 0xa42, 0x5ff, Node.PANEL_MANAGEMENT));
                CancelMaxStartupAnimation();

                Application.Current.Dispatcher.SafeBeginInvoke(() =>
                {
                    IsAttemptingIpc = false;
                    ShowLogoAnimation = false;
                    // On the second consecutive failure the count is 2, so this turns on the
                    // retrying header and message.
                    MultipleFailures = _connectionAttempts > 1;
                });

                //The reason that a GRPC channel couldn't be opened is basically because the task was cancelled
                //(probably due to crash) however we don't specifically catch cancellation exceptions
                if (e is AggregateException)
                {
                    foreach (Exception innerException in ((AggregateException)e).InnerExceptions)
                    {
                        OperationCanceledException operationCanceled = innerException as OperationCanceledException;
                        if (operationCanceled != null)
                        {
                            Log.Error(Util._I(0x7a1, 0x4fc, 0x77a, 0x402, 0x8ff, 0x559, 0x94e));
                            Log.Info(Util._I(0x94b, 0x489, 0x901, 0x3f2, 0x40f, 0x854, Node.PANEL_MANAGEMENT) + operationCanceled.CancellationToken);
                            // The indexer adds or overwrites the key, so several cancelled inner
                            // exceptions still leave a single true entry.
                            props[Util._I(0xe0, 0x4c4, 0x133, 0x4b6, 0x239, 0x42a, Node.PANEL_MANAGEMENT)] = true;
                        }
                    }
                }

                MetricGeezer.Send(p => p.OnInternalFeatureError(Util._I(0x8da, 0x3e5, 0x84b, 0x3f6, 0xf30, 0xa51, Node.PANEL_MANAGEMENT), Util._I(0x4c0, 0x42, 0x440, 0x2b36, 0x866, 0xa7b, Node.PANEL_MANAGEMENT), Util._I(0xbbd, 0x8ef, 0x974, 0x861, 0x889, 0x8d5, Node.PANEL_MANAGEMENT), props));

                //Wait for a little bit, then retry
                var backoffCt = new CancellationTokenSource();
                // The source is stored in the field so RetryNow can end this wait.
                _retryBackoffCt = backoffCt;
                // retry after 1 second. Increases with each retry, it's unlikely this won't work on the first
                // retry, so can be a quick re-connect.
                if (backoffCt.Token.WaitHandle.WaitOne(_connectionAttempts * 1000))
                    return;
                // WaitOne returns true only when the token is cancelled, and then the method
                // returns before this line. A timeout leads here instead, for example after 2000
                // ms on the second failure.
                Connect();
            }
        }

        /// <summary>
        /// Cancels the cap and sets it to null. Any exception from Cancel is swallowed, so
        /// Connect's success and failure paths carry on.
        /// </summary>
        private void CancelMaxStartupAnimation()
        {
            try
            {
                _maxLoadingAnimationCt?.Cancel();
                _maxLoadingAnimationCt = null;
            }
            catch
            {
            }
        }

        private void RetryNow(object parameter = null)
        {
            try
            {
                // Cancelling the backoff token ends the wait inside Connect without a further
                // attempt. A manual retry starts a separate attempt, and the lock check may turn
                // it away if an attempt is already running.
                _retryBackoffCt?.Cancel();
                // A manual retry also runs Connect on a pool thread, since Connect blocks.
                Task.Run(() =>
                {
                    Connect();
                });
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e, Util._I(0x9b, 0x16b, 0xef, 0x36b, 0x929, 0x7c7, Node.PANEL_MANAGEMENT));
            }
        }

        private async Task GenerateLogs(object parameter = null)
        {
            try
            {
                // The metric has its own try, so a failure to send it does not stop log
                // generation.
                MetricGeezer.Send(p => p.OnBehaviourSupport(Util._I(0x51f, 0x6bf, 0x5d3, 0x4b4, 0x6c1, 0x225, Node.PANEL_MANAGEMENT), Util._I(0x4a7, 0x22e, 0x4e8, 0x283, 0x2ce, 0x618, Node.PANEL_MANAGEMENT)));
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e, Util._I(0x9b, 0x16b, 0xef, 0x36b, 0x929, 0x7c7, Node.PANEL_MANAGEMENT));
            }

            try
            {
                // The finally block resets this flag whether the shell call succeeds or throws.
                IsGeneratingLogs = true;

                string guiTimeSinceStart = string.Empty;

                try
                {
                    // GUI uptime stays an empty string if reading the process start time throws.
                    guiTimeSinceStart = (DateTime.Now - Process.GetCurrentProcess().StartTime).ToString(Util._I(0x4aa, 0xf76, 0xc14, 0xfae, 0x89a, 0x44c, 0x238));
                }
                catch
                {
                    // ignored
                }

                string path = AppInfo.AppDirectory;
                // Runs the GUI executable from the app directory with the uptime appended to its
                // last argument. ConfigureAwait(true) resumes on the captured context, so the flag
                // reset runs there.
                ShellResult result = await Shell.ExecAsync(GuiExecutableName, path, true, Util._I(0x7a8, 0xf87, 0xe1b, 0xa67, 0x748, 0x6be, 0x738), Util._I(0x800, 0xd7, 0xaa1, 0x94c, 0xdd8, 0x4ab, 0x59e), Util._I(0x173, 0x530, 0xd1d, 0x830, 0xa7d, 0x179, 0x60f) + guiTimeSinceStart).ConfigureAwait(true);

                // Output is logged only on a non-zero exit code, and a zero exit writes nothing.
                if (result.ExitCode != 0)
                    Log.Info(LogCat, $"{Util._I(0x738, 0xb38, 0x187, 0x3a7, 0x48e, 0x781, Node.PANEL_MANAGEMENT)}{Environment.NewLine}{Util._I(0xc53, 0x821, 0x965, 0x56f, 0x186, 0x99e, 0x257)}{result.Output}{Environment.NewLine}{Util._I(0xbd3, 0x17f, 0xb44, 0x955, 0xe0c, 0x275, 0x309)}{result.ErrorOutput}");
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e, Util._I(0x9b, 0x16b, 0xef, 0x36b, 0x929, 0x7c7, Node.PANEL_MANAGEMENT));
            }
            finally
            {
                IsGeneratingLogs = false;
            }
        }

        private void HelpLink(object parameter = null)
        {
            // Opens the launch-window help link with analytics info attached, without awaiting the
            // returned task.
            WebLinks.GoToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.KB_LAUNCH_WINDOW, Util._I(0xe44, 0xa05, 0x837, 0x47, 0xdee, 0x1fa, Node.PANEL_MANAGEMENT), Util._I(0x74a, 0xeef, 0xf5b, 0xa6c, 0x8cb, 0x933, 0x95c)));
        }

        public void Dispose()
        {
            // Unhooking InitText stops locale changes from raising property changes on this view
            // model.
            L.LocaleChanged -= InitText;
        }
    }
}
