/*
 * Runs the first-run setup screen. It shows a rotating carousel of feature pages while it streams
 * antivirus engine download-and-install progress from a background service over gRPC, then moves
 * to the home view, a finish page or an error page. The constructor calls ResetForInstallAttempt
 * to build the pages and start auto-scrolling, then starts InstallAvEngine on a pool task. Each
 * progress message updates CurrentState, Progress and sticky login flags; an error code leads to
 * HandleAvEngineInstallError, whose error page can reboot the machine or rerun reset and install.
 * Every completion path goes through OnComplete, which sends a once-per-process pixel and raises
 * the static Complete event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Grpc.Core;
using Ipc.Protos.Antivirus;
using GUI.Model;
using GUI.Shapes;
using GUI.Util;
using GUI.View;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using Utilizr.Win.Extensions;
using metric_geezer;
using AppMetricSdk.Model;
using HelperClient;


namespace GUI.ViewModel
{
    /// <summary>
    /// Bound by the setup view. Most property setters return early when the value is unchanged, so
    /// a notification is raised only on a real change. Several setters also raise notifications for
    /// the computed properties that read them.
    /// </summary>
    public class InitialSetupViewModel : Utilizr.WPF.ParentViewModel, IInitialSetupViewModel, IDisposable, ISdkErrorViewModelProvider
    {

        /// <summary>
        /// reason is null when no scan is requested; the Login error path passes null.
        /// browserShouldHaveLoginCookie carries whether a token login succeeded.
        /// </summary>
        public delegate void InitialSetupCompleteDelegate(bool canStartOnboardingScan, OnboardingScanStartReason? reason, bool isDifferentUser, bool browserShouldHaveLoginCookie);
        /// <summary>
        /// Static, so a handler attached to the type hears completion from every instance,
        /// including completions raised on a pool thread by the auto-scan timer.
        /// </summary>
        public static event InitialSetupCompleteDelegate? Complete;

        #region fields

        // When the progress is complete and the user is logged in, launch the welcome pixel.
        private static readonly object PIXEL_LOCK = new();

        /// <summary>
        /// The duration of an individual animation.
        /// </summary>
        const int SECONDS_AUTO_SCROLL = 20;


        /// <summary>
        /// Created by ShowErrorPage and kept while the same error code repeats, so a repeat updates
        /// the existing view model instead of building a new one.
        /// </summary>
        private IAvEngineErrorViewModel? _errorViewModelField;

        private List<InitialSetupPageInfo> _pagesField = [];
        private int _selectedPageIndexField = 0;
        private double _progressField = 0.0;

        private bool _isSetupCompleteField = false;
        private bool _isSetupCompleteErrorField = false;

        private bool _isRunningSdkInstallerField = false;

        /// <summary>
        /// Assigned from the constructor argument and used to switch views, open the login window
        /// and enter repair mode.
        /// </summary>
        private readonly MainWindowViewModel? _mainWindowViewModel;

        /// <summary>
        /// Static, so the pixel is sent at most once per process across every instance of this view
        /// model.
        /// </summary>
        private static bool _launchPixelDone = false;
        /// <summary>
        /// Owns the carousel loop. StartAutoScrolling cancels and replaces it; NextBullet,
        /// FinishSetup, HandleAvEngineInstallError and Dispose cancel it.
        /// </summary>
        private CancellationTokenSource? _cTokenSourceBulletsIteration;
        /// <summary>
        /// Created inside the timer task in StartAutoScanTimeoutTimer; cancelling it skips the
        /// delayed onboarding scan.
        /// </summary>
        CancellationTokenSource? _cTokenSourceStartScanTimeout;
        /// <summary>
        /// True when the account was logged in at the last reset, or once the install stream
        /// reports account creation or token login. It is one input to ShowOnboardingScanButton.
        /// </summary>
        bool _createdAccountOrAlreadyLoggedIn = false;
        bool _loginTokenUsed = false;
        /// <summary>
        /// Latched with |=, so one progress message reporting a different account keeps it true for
        /// the rest of this instance's life.
        /// </summary>
        bool _isDiffUser = false;
        /// <summary>
        /// Filled on the first InstallAvEngine run only. Retries after an error reuse that first
        /// value, so logging in between attempts does not change it.
        /// </summary>
        bool? _wasLoggedInOriginally = null;

        /// <summary>
        /// Set once the stream reports TokenLoginSuccessfull. Later passed as
        /// browserShouldHaveLoginCookie on every completion path.
        /// </summary>
        bool _isSuccessfulTokenLogin = false;

        DownloadInstallProgressState _currentStateField = DownloadInstallProgressState.NotStarted;
        /// <summary>
        /// Read once in the constructor; an unknown rendering mode (null) counts as false, which
        /// turns animations off.
        /// </summary>
        private readonly bool _cachedHardwareRendering;
        #endregion

        #region properties
        public IAvEngineErrorViewModel? ErrorViewModel
        {
            get => _errorViewModelField;
            private set
            {
                // Equals on two lists compares references, so assigning a newly built list always
                // raises the notification.
                if (Equals(_errorViewModelField, value)) return;

                _errorViewModelField = value;
                OnPropertyChanged(nameof(ErrorViewModel));
            }
        }


        public List<InitialSetupPageInfo> Pages
        {
            get => _pagesField;
            private set
            {
                // Pages is always replaced with a new list, never edited in place, so this
                // reference check lets each new page set through.
                if (Equals(_pagesField, value)) return;

                _pagesField = value;
                OnPropertyChanged(nameof(Pages));
            }
        }

        public int SelectedPageIndex
        {
            get => _selectedPageIndexField;
            set
            {
                if (_selectedPageIndexField == value) return;

                _selectedPageIndexField = value;
                OnPropertyChanged(nameof(SelectedPageIndex));
            }
        }

        public double Progress
        {
            get => _progressField;
            set
            {
                if (_progressField == value) return;

                _progressField = value;
                OnPropertyChanged(nameof(Progress));
            }
        }


        

        /// <summary>
        /// DisplayAnimation and ShowOnboardingScanButton are computed from this flag, so their
        /// notifications are raised here too.
        /// </summary>
        public bool IsSetupComplete
        {
            get => _isSetupCompleteField;
            set
            {
                if (_isSetupCompleteField == value) return;

                _isSetupCompleteField = value;

                OnPropertyChanged(nameof(IsSetupComplete));
                OnPropertyChanged(nameof(DisplayAnimation));
                OnPropertyChanged(nameof(ShowOnboardingScanButton));
            }
        }

        public bool IsSetupCompleteError
        {
            get => _isSetupCompleteErrorField;
            set
            {
                if (_isSetupCompleteErrorField == value) return;

                _isSetupCompleteErrorField = value;

                // Also re-raises IsSetupComplete, DisplayAnimation and LoginButtonText. In the
                // error state the login button turns into the "Protection options..." entry that
                // Login handles.
                OnPropertyChanged(nameof(IsSetupComplete));
                OnPropertyChanged(nameof(IsSetupCompleteError));
                OnPropertyChanged(nameof(DisplayAnimation));
                OnPropertyChanged(nameof(LoginButtonText));
            }
        }

        public bool IsRunningSdkInstaller
        {
            get => _isRunningSdkInstallerField;
            set
            {
                if (_isRunningSdkInstallerField == value) return;

                _isRunningSdkInstallerField = value;
                OnPropertyChanged(nameof(IsRunningSdkInstaller));
            }
        }

        public bool ShowOnboardingScanButton
        {
            // Has no setter or notification of its own. Bindings recompute it when IsSetupComplete
            // changes. It is true only after setup finished without error and with an account.
            get => _createdAccountOrAlreadyLoggedIn && IsSetupComplete && !IsSetupCompleteError;
        }

        public Utilizr.Globalisation.ITranslatable StatusText
        {
            get
            {
                // DownloadingEngine and AccountCreatedSuccessfully share one text. NotStarted and
                // any other unmapped state fall through to "Waiting...".
                return CurrentState switch
                {
                    DownloadInstallProgressState.INSTALLSTATE_WAITING_FOR_DOWNLOADER => L._I("Waiting..."),
                    DownloadInstallProgressState.INSTALLSTATE_DOWNLOAD_UPGRADE_SERVICE => L._I("Downloading and installing Updater Service"),
                    DownloadInstallProgressState.CreatingAccount => L._I("Logging in to account..."),
                    DownloadInstallProgressState.INSTALLSTATE_CREATING_PRIVATE_WIFI => L._I("Creating account and setting up private WiFi..."),
                    DownloadInstallProgressState.DownloadingEngine or DownloadInstallProgressState.AccountCreatedSuccessfully => L._I("Downloading and installing Protection Service"),
                    DownloadInstallProgressState.INSTALLSTATE_DOWNLOAD_INSTALLER => L._I("Downloading installer"),
                    DownloadInstallProgressState.INSTALLSTATE_SDK_INSTALLER_MULTIPLE_ATTEMPTS => L._I("SDK installer is experiencing issues... retrying with different settings."),
                    _ => L._I("Waiting...")
                };
            }
        }

        public string StatusIcon
        {
            // Only three states get their own icon; every other state, including errors, shows the
            // waiting icon.
            get => CurrentState switch
            {
                DownloadInstallProgressState.INSTALLSTATE_WAITING_FOR_DOWNLOADER => ImgNames.status_info_rounded_dark,
                DownloadInstallProgressState.INSTALLSTATE_DOWNLOAD_UPGRADE_SERVICE => ImgNames.status_success_rounded_dark,
                DownloadInstallProgressState.CreatingAccount => ImgNames.status_success_rounded_dark,
                _ => ImgNames.status_waiting_rounded_dark
            };
        }

        public Utilizr.Globalisation.ITranslatable AlreadyHaveAccountText
        {
            get
            {
                // Offers the opposite of the initial login view: when login is the initial view,
                // the link reads "Sign up".
                return Loadable<SecurityService.Configuration.LocalDisk.InstallOptions>.Instance.LoginIsInitialView ? L._I("Sign up") : L._I("Login");
            }
        }

        public Utilizr.Globalisation.ITranslatable LoginButtonText
        {
            get
            {
                if (IsSetupCompleteError)
                {
                    return L._I("Protection options...");
                }

                return Loadable<SecurityService.Configuration.LocalDisk.InstallOptions>.Instance.LoginIsInitialView ? L._I("Already have an account? Sign up here.") : L._I("Already have an account? Login here.");
            }
        }

        public DownloadInstallProgressState CurrentState
        {
            get => _currentStateField;
            // StatusText and StatusIcon are both switches on this value, so they are notified
            // together with it.
            private set
            {
                if (_currentStateField == value)
                {
                    return;
                }

                _currentStateField = value;

                OnPropertyChanged(nameof(StatusText));
                OnPropertyChanged(nameof(StatusIcon));
                OnPropertyChanged(nameof(CurrentState));
            }
        }


        public ICommand NextCommand { get; }

        public ICommand LoginCommand { get; }
        public ICommand OnboardingScanCommand { get; }

        /// <summary>
        /// Format text with one placeholder, {0}; it is not filled here.
        /// </summary>
        public Utilizr.Globalisation.ITranslatable StartScanButtonText { get; } = L._I("{0} (SCAN NOW)");

        /// <summary>
        /// This is to make sure we only send the pixels once, even if the initial setup window is shown multiple
        /// times (because it is closed when users login, and signup is not actually necessary)
        /// </summary>
        public static bool LaunchPixelDoneWhileLoggedIn { get; private set; } = false;

        /// <summary>
        /// True only with hardware rendering and while setup is neither complete nor in error.
        /// NextBulletAuto uses it to choose between waiting for an animation's Stopped event and
        /// the fixed 20 second delay.
        /// </summary>
        public bool DisplayAnimation
        {
            get => _cachedHardwareRendering && (!IsSetupComplete && !IsSetupCompleteError);
        }
        #endregion

        /// <summary>
        /// Passing installNow as false builds the pages and carousel without starting the engine
        /// install.
        /// </summary>
        public InitialSetupViewModel(
            MainWindowViewModel vm,
            bool installNow = true)
        {
            _mainWindowViewModel = vm;

            // Application.Current.MainWindow must already exist when this view model is built.
            _cachedHardwareRendering = Application.Current.MainWindow.IsUsingHardwareRendering().GetValueOrDefault();

            // Must run before the install starts: it builds Pages, seeds the login flag and starts
            // the carousel loop.
            ResetForInstallAttempt();


            NextCommand = new RelayCommand(NextBulletUserDriven);
            LoginCommand = new RelayCommand(Login);
            OnboardingScanCommand = new RelayCommand(OnboardingScan);

            // Not awaited. InstallAvEngine catches its own exceptions and turns them into the
            // error page.
            if (installNow)
                Task.Run(InstallAvEngine);

            // Both events are static, so they keep this instance reachable until Dispose
            // unsubscribes.
            L.LocaleChanged += InvalidateLocale;
            MainWindowViewModel.ThemeUpdated += InvalidateTheme;
        }

        /// <summary>
        /// Re-raises every text property and asks the error view model and each page to rebuild its
        /// translated text in the new locale.
        /// </summary>
        private void InvalidateLocale(object? sender, EventArgs e)
        {
            OnPropertyChanged(nameof(AlreadyHaveAccountText));
            OnPropertyChanged(nameof(LoginButtonText));
            OnPropertyChanged(nameof(StartScanButtonText));
            OnPropertyChanged(nameof(StatusText));
            ErrorViewModel?.InitText();

            Pages.ForEach(p =>
            {
                p.InvalidateLocale();
            });
        }

        /// <summary>
        /// Pages rebuild their own theme-dependent images; no property on this view model depends
        /// on the theme.
        /// </summary>
        private void InvalidateTheme()
        {
            Pages.ForEach(p =>
            {
                p.InvalidateTheme();
            });
        }

        [MemberNotNull(nameof(Pages))]
        private void ResetForInstallAttempt()
        {
            // Taken again on every retry, so an account that logged in after a failed attempt can
            // show the scan button.
            _createdAccountOrAlreadyLoggedIn = ServiceState.IsLoggedIn;

            // Clearing both completion flags turns DisplayAnimation back on for the new carousel.
            IsSetupComplete = false;
            IsSetupCompleteError = false;
            IsRunningSdkInstaller = false;

            // The L.Args lambdas fill {0}, and on the second page also {1}, with
            // SwishTextShape.DefaultSwitchCharacter or the brand display name.
            List<InitialSetupPageInfo> pages =
            [
                new InitialSetupPageInfo(new InitialAnimation<Controls.MalwareAnimation>(),
                                                           GUI.Resources.Images.scanLogoDarkIconCutout,
                                                           L._I("Malware scanning and removal"),
                                                           L._I("{0}Stealthy cyber criminals want to get into your computer to hack your accounts, steal your passwords, track where you live, and worse: they may scan and read your emails and access your online banking.{0}Plus, every year, over 200 million PC users waste hours upon hours removing stubborn viruses. Antivirus by Brightvale blocks threats in real time with award-winning engines and AI technology. If a threat does get in, we remove it immediately and repair any damage it might have caused.", () => L.Args(SwishTextShape.DefaultSwitchCharacter)),
                                                           L._I("{0}Antivirus is at the center of BrightvaleÂ´s new digital protection suite. It is small, fast and lightweight.{0}When first installed, Antivirus also downloads three other protection features in the background: Network protection (Web and app filtering), Private WiFi, Anti Ransomware + Anti Phishing Advanced. When you use our durable and malware-proof VPN, watch movies and stream through our security hub, all of us might be included in your data package. Buy once, use everywhere.", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)),
                                                           L._I("Real-time threat blocking"),
                                                           L._I("Automatic damage repair")
                                                           ),
                new InitialSetupPageInfo(new InitialAnimation<Controls.PhishingAnimation>(),
                                                           GUI.Resources.Images.wifiLogoDarkIconCutout,
                                                           L._I("Protection for every online activity"),
                                                           L._I("{0}Network protection â€” The battle against phishing and scam sites has been won by our global network protection, with its fast, up-to-date filtering lists. Useless for the bad guys to try to sneak through time-lagging and slow filter lists.{0}Network filtering is proven to be effective against the internet&apos;s most lethal criminal websites.", () => L.Args(SwishTextShape.DefaultSwitchCharacter)),
                                                           L._I("{0}Anti-phishing Advanced â€” Anti-phishing Advanced is our next-generation network filter, uniquely designed to cuts off the attack line when cybercriminals make use of sudden, never-before-seen, unique links to attack users. Extremely effective even against security services with slow loading filter lists."),
                                                           L._I("Network protection"),
                                                           L._I("Anti-phishing Advanced")
                                                           ),
                new InitialSetupPageInfo(new InitialAnimation<Controls.RansomwareAnimation>(),
                                                           GUI.Resources.Images.ransomwareLogoDarkIconCutout,
                                                           L._I("Ransomware and identity theft protection"),
                                                           L._I("{0}Network protection â€” Annually in the millions, cybercriminals send fake version of your bank or online service, to steal your login info and money. {0}The Web Protection blocks you from websites flagged as phishing, malware and scam, and blocks tracking attempts.{0}without any performance penalty.", () => L.Args(SwishTextShape.DefaultSwitchCharacter)),
                                                           L._I("{0}Anti-Ransomware Advanced â€” Anti-Ransomware Advanced detects ransomware and apps that try to lock your files and hold them for ransom: It does this by taking full use of behavioral detection to discover brand new never-before-seen unique variants.{0}{0}Effective against the internet&apos;s most lethal criminal apps and websites."),
                                                           L._I("Network protection"),
                                                           L._I("Anti-Ransomware Advanced")
                                                           ),
            ];

            // With the suite menu option the carousel has four pages; otherwise it has three.
            if (Loadable<Brand.Config>.Instance.IncludeSuiteMenu)
                pages.Add(new InitialSetupPageInfo(new InitialAnimation<Controls.AdblockAnimation>(),
                                                               GUI.Resources.Images.porWallwifeLogoDarkIconCutout,
                                                               L._I("Ad blocker and tracker blocker"),
                                                               L._I("{0}Network protection â€” Antivirus protection scans sites you visit to protect you from malware, hackers, fraud scams and any kind of criminal activity you could accidentally stumble upon in the wild west web.{0}Only legal and trustworthy sites are permited and available, keping you safe on the web.{0}Stops unwanted tracking and annoying ad popups. The cross-platform product does not work in anonymous browser mode, so use it at your own risk.", () => L.Args(SwishTextShape.DefaultSwitchCharacter)),
                                                               L._I("(Mini VPN + Parental Control){0}Set up your own secure and data-safe home network with the Private WiFi VPN. The cross-platform product does not work with anonymous browser mode, so use it at your own risk.{0}The VPN router will feed the computer back up to two screens simultaneously with no need to pay for extra screens via a channel on the untouched and unsniffable fat WIFI pipe. All the securest network security technology is your for free and no further work needed to add mobile phones and tablets to the home network with full protection and encryption.{0}The free VPN will be enough for all casual users. I.e the plain and simple old-timers web browsing and mail sending."),
                                                               L._I("Ad and tracker blocking"),
                                                               L._I("Private WiFi")
                                                               ));
            // Pages must be set before StartAutoScrolling, which reads Pages.First().
            Pages = pages;
            SelectedPageIndex = 0;
            StartAutoScrolling();
        }

        /// <summary>
        /// Automatically loops the animations. 
        /// </summary>
        private async void NextBulletAuto()
        {

            // Tick count tags the start and end log lines so the lines of one run can be paired.
            var helpId = Environment.TickCount;
            Log.Info(LogCat, $"â« NextBulletAuto started helpId: {helpId}");

            try
            {
                while (_cTokenSourceBulletsIteration?.IsCancellationRequested != true)
                {
                    IInitialSetupAnimation? currentAnimation = null;
                    var index = SelectedPageIndex;

                    // Bounds check keeps an out-of-range index from throwing; the page then has no
                    // animation and the timed branch runs.
                    if (SelectedPageIndex >= 0 && index < Pages.Count)
                    {
                        currentAnimation = Pages[index].Animation;
                    }

                    if (DisplayAnimation && currentAnimation is not null)
                    {
                        // A ManualResetEvent stays set, so a Stopped event raised before the wait
                        // begins is still seen.
                        var stoppedSignal = new ManualResetEvent(false);
                        EventHandler onStopped = (_, _) => stoppedSignal.Set();

                        currentAnimation.Stopped += onStopped;
                        // Waits on a pool thread so the thread running this loop is not blocked
                        // while the animation plays.
                        await Task.Run(() => stoppedSignal.SafeWaitOne());
                        // Detached every pass so handlers do not pile up on an animation that is
                        // shown again.
                        currentAnimation.Stopped -= onStopped;

                        // Without cancelAutoScrolling, so the automatic loop does not cancel
                        // itself.
                        NextBullet();
                    }
                    else
                    {
                        // Cancelling the source throws TaskCanceledException here, which the catch
                        // below swallows to end the loop quietly.
                        await Task.Delay(SECONDS_AUTO_SCROLL * 1000, _cTokenSourceBulletsIteration.Token);
                        _cTokenSourceBulletsIteration.Token.ThrowIfCancellationRequested();
                        NextBullet();
                    }
                }
            }
            catch (TaskCanceledException) { }
            catch (Exception e)
            {
                Log.Exception(LogCat, e);
            }

            Log.Info(LogCat, $"ðŸ”š NextBulletAuto ended helpId: {helpId}");
        }

        /// <summary>
        /// User paging cancels the automatic loop; auto-scrolling only resumes when
        /// StartAutoScrolling runs again during a retry reset.
        /// </summary>
        void NextBulletUserDriven(object? parameter = null) => NextBullet(cancelAutoScrolling: true);

        /// <param name="cancelAutoScrolling">iteration cancellation</param>
        void NextBullet(bool cancelAutoScrolling = false)
        {
            if (cancelAutoScrolling)
            {
                _cTokenSourceBulletsIteration?.Cancel();
            }

            // Wraps around: with three pages, index 2 + 1 = 3 is out of range, so it goes back to
            // 0.
            var index = SelectedPageIndex + 1;
            if (index >= Pages.Count)
            {
                index = 0;
            }

            SelectedPageIndex = index;
            //Turn off all animations

            IInitialSetupAnimation? currentAnimation;

            // Stops every animation first, so at most one page is animating after the switch.
            foreach (var page in Pages)
            {
                if (page.Animation is not null)
                {
                    page.Animation.IsAnimating = false;
                }
            }

            currentAnimation = Pages[index].Animation;

            if (currentAnimation is not null)
            {
                // Starting an animation can throw; the error is logged and setup carries on
                // without that animation.
                try
                {
                    currentAnimation.IsAnimating = true;
                }
                catch (Exception e)
                {
                    Log.Exception(LogCat, e, $"âš ï¸ Animation Error from {currentAnimation.SetupAnimation?.GetType()}! Continuing Installation...");
                }
            }
        }

        /// <summary>
        /// Tells the compiler the token source is non-null after this method returns.
        /// </summary>
        [MemberNotNull(nameof(_cTokenSourceBulletsIteration))]
        private void StartAutoScrolling()
        {
            try
            {
                // First() throws on an empty list; the catch logs it. Pages always holds at least
                // three entries after a reset.
                var transferable = Pages.First().Animation;
                if (transferable is not null)
                {
                    // The first page starts animating only when DisplayAnimation allows it;
                    // otherwise NextBulletAuto falls back to timed paging.
                    transferable.IsAnimating = DisplayAnimation;
                }
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e, "Failed to start auto scrolling animations");
            }

            // The old loop is cancelled before its source is replaced, so two loops never page at
            // the same time.
            _cTokenSourceBulletsIteration?.Cancel();

            _cTokenSourceBulletsIteration = new CancellationTokenSource();
            var ctoken = _cTokenSourceBulletsIteration.Token;
            // NextBulletAuto is async void, so StartNew only launches it. The token prevents the
            // start if it is already cancelled; after that the loop checks the same source itself.
            Task.Factory.StartNew(NextBulletAuto, ctoken);
        }

        private async Task InstallAvEngine()
        {
            // Stays null unless a progress message carries an error code; the catch uses it to
            // report the specific code.
            QualeRaInstallError? error = null;

            // Assigns _wasLoggedInOriginally only when it is still null, then reads it. Every
            // retry sees the value from the first attempt.
            var wasLoggedIn = _wasLoggedInOriginally ?? (_wasLoggedInOriginally = ServiceState.IsLoggedIn).Value;
            Log.Info(LogCat, $"Antivirus SDK setup is starting, wasLoggedIn: {_wasLoggedInOriginally.Value}");

            var startedUtc = DateTime.UtcNow;

            try
            {
                // The login token from the installer is used first, then we will do anonymous signup if no account is signed in
                var tokenLoginUrl = string.Empty;
                // A failure to read the installer's login token is logged and treated as no token,
                // leaving the URL empty.
                try
                {
                    tokenLoginUrl = UrlLoginTokenHelper.GetLoginTokenFromInstaller(Switches.Instance.InstallerPath);
                }
                catch (Exception e)
                {
                    Log.Exception(LogCat, e);
                }

                // When already logged in, no anonymous signup and no token login are requested.
                // When logged out, the installer token, if any, is tried first, and anonymous
                // signup is used only if the install options allow it.
                DownloadAndInstallAvEngineRequest request = new()
                {
                    // fallback is anonymous login only if not logged into an account and the switch is allowed
                    DoAnonymousSignup = !ServiceState.IsLoggedIn && Loadable<SecurityService.Configuration.LocalDisk.InstallOptions>.Instance.AnonymousLogin,
                    UseTokenLoginFirst = ServiceState.IsLoggedIn ? string.Empty : tokenLoginUrl
                };

                Log.Info(LogCat, $"AV Feature Setup background starting - anon: {request.DoAnonymousSignup} tokenLoginAttempt: {!string.IsNullOrEmpty(request.UseTokenLoginFirst)}");

                // The same dictionary is sent with the start metric and again with the success
                // metric, which adds duration.
                var props = new Dictionary<string, object>()
                {
                    { "anonymousSignup", request.DoAnonymousSignup},
                    { "usedTokenFirst", !string.IsNullOrEmpty(request.UseTokenLoginFirst) },
                };
                // false marks the start of the feature setup; the success path below sends true.
                MetricGeezer.Send(p => p.OnFeatureSetup("av", "InstallUiSdkRun", false, props));

                await IpcClients.InvokeAsync<Ipc.Protos.Antivirus.Antivirus.AntivirusClient>(async (client) =>
                {
                    AsyncServerStreamingCall<DownloadAndInstallAvEngineProgressResponse>
                        response = client.DownloadAndInstallAvEngine(request);

                    // Each streamed message reports the current stage, its progress and account
                    // flags; the loop ends when the service closes the stream.
                    await foreach (var progress in response.ResponseStream.ReadAllAsync())
                    {
                        CurrentState = progress.Status;
                        Progress = progress.StatusProgress;

                        // |= keeps the flag true after an account creation or token login, even if
                        // later messages report other stages.
                        _createdAccountOrAlreadyLoggedIn |= (progress.Status == DownloadInstallProgressState.AccountCreatedSuccessfully || progress.Status == DownloadInstallProgressState.TokenLoginSuccessfull);
                        // Latches true once either stage has been seen; it is never cleared during
                        // this attempt.
                        IsRunningSdkInstaller |= (progress.Status == DownloadInstallProgressState.CreatingAccount || progress.Status == DownloadInstallProgressState.INSTALLSTATE_DOWNLOAD_UPGRADE_SERVICE);

                        _isDiffUser |= progress.DifferentAccount;
                        if (progress.Status == DownloadInstallProgressState.TokenLoginSuccessfull)
                        {
                            _isSuccessfulTokenLogin = true;
                        }

                        // Records the code before throwing, so the catch below can report it
                        // instead of falling back to Other.
                        if (progress.Error != QualeRaInstallError.NoError)
                        {
                            error = progress.Error;
                            throw new AntivirusLibrary.QualeRaInstallException(progress.Error);
                        }
                    }

                    // Lastly, set the AV Feature install to OK / success on the backend.
                    props["duration"] = $"{Math.Ceiling((DateTime.UtcNow - startedUtc).TotalMinutes)}";
                    MetricGeezer.Send(p => p.OnFeatureSetup("av", "InstallUiSdkRun", true, props));

                    Log.Info(LogCat, "SDK setup has run successfully. Completing...");
                    // The login state captured at the first attempt decides which completion path
                    // FinishSetup takes.
                    await FinishSetup(_wasLoggedInOriginally.Value, _isSuccessfulTokenLogin);
                });
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e);
                {
                    // "Unknown" covers failures that came with no error code, such as a broken
                    // gRPC call.
                    string? sdkError = error?.ToString() ?? "Unknown";
                    var props = new Dictionary<string, object>()
                        {
                            { "sdkError", sdkError }
                        };
                    MetricGeezer.Send(p => p.OnInternalFeatureError("sdkError", "av", "InstallUiSdkRun", props));
                }

                // Any failure without an error code is shown as QualeRaInstallError.Other.
                HandleAvEngineInstallError(_mainWindowViewModel, LogCat, error ?? QualeRaInstallError.Other);
            }
        }

        /// <summary>
        /// Sends the welcome pixel at most once per process. Post-update runs, paid accounts and
        /// OEM installs return before the done flag is set, so a later call can still send it if
        /// those conditions change.
        /// </summary>
        public static void LaunchPixel(bool wasSuccessfulSdkInstall)
        {
            lock (PIXEL_LOCK)
            {
                if (_launchPixelDone)
                {
                    return;
                }

                if (Switches.IsPostUpdate)
                {
                    return;
                }

                if (ServiceState.Account?.IsPaid == true || Loadable<SecurityService.Configuration.LocalDisk.InstallOptions>.Instance.OEM)
                {
                    return;
                }

                // Chooses the success or failure origin; its lowercase name is also passed in the
                // analytics info.
                var rdr = wasSuccessfulSdkInstall ? SS_URL_ORIGIN.PRE_SIGN_IN_SUCCESS : SS_URL_ORIGIN.PRE_SIGN_IN_FAILURE;
                // Not awaited; the done flag is set whether or not the web call succeeds.
                WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(false, SS_URL.POST_SIGNUP, "InstallUiSdkRun", rdr.ToString().ToLowerInvariant(), null), rdr, SS_URL_ACTION.NONE);
                _launchPixelDone = true;
                // Records whether the pixel went out while an account was logged in, which stops
                // it from being sent again when the setup window is shown later.
                LaunchPixelDoneWhileLoggedIn = _launchPixelDone && ServiceState.IsLoggedIn;
                Log.Info(nameof(InitialSetupViewModel), $"***** launchPixel, done: {_launchPixelDone}, loggedIn: {LaunchPixelDoneWhileLoggedIn}");
            }
        }


        private async Task FinishSetup(bool wasLoggedInPreviously, bool isSuccessfulTokenLogin, bool forceShowCompleteViewForDevOnly = false)
        {
            // Stops the carousel loop before the pages are replaced or the view changes.
            _cTokenSourceBulletsIteration?.Cancel();

            // The window is brought forward unless the app runs with the hidden switch.
            if (!Switches.IsHidden)
            {
                _mainWindowViewModel.OpenWindowAndBringIntoFocus();
            }

            _loginTokenUsed |= isSuccessfulTokenLogin;
            // Only a login that existed before setup started has protection enabled here.
            if ((ServiceState.IsLoggedIn && wasLoggedInPreviously))
            {
                await _mainWindowViewModel.HomeViewModel.StatusFlyoutMenuViewModel.StatusViewModel.EnableProtectionForAccount();
            }

            // && binds tighter than ||, so this reads (logged in now and before) or token login or
            // paid account. Example: a fresh install with a successful token login on a free
            // account goes home with startScanImmediately = !false && true = true.
            if ((ServiceState.IsLoggedIn && wasLoggedInPreviously || isSuccessfulTokenLogin || ServiceState.Account?.IsPaid == true) && forceShowCompleteViewForDevOnly == false)
            {
                var startScanImmediately = !wasLoggedInPreviously && ServiceState.Account.IsPaid == false;
                Log.Info(LogCat, $"Account is logged in, setup complete, startScanImmediately: {startScanImmediately}, paid: {ServiceState.Account.IsPaid}, wasLoggedInPreviously: {wasLoggedInPreviously}");

                // Leaves the setup flow for the home view with the navigation bar enabled.
                _mainWindowViewModel.IsNavigationBarEnabled = true;
                _mainWindowViewModel.UpdateView(false,
                    _mainWindowViewModel.HomeViewModel,
                    _mainWindowViewModel.HomeViewModel.StatusFlyoutMenuViewModel);

                var tokenWasUsed = isSuccessfulTokenLogin;
                // Cancels any pending auto-scan timer, since the scan decision is made here.
                OnComplete(startOnboardingScan: startScanImmediately, cancelAutoScanStartTimeout: true, reason: OnboardingScanStartReason.AccountType, isDifferentUser: _isDiffUser, browserShouldHaveLoginCookie: tokenWasUsed);
            }
            else
            {

                // Replaces the carousel with one finish page that asks the user to sign in.
                Log.Info(LogCat, "Version is pro or premium and no account is logged in. Showing finish complete page");
                // show the almost done page in pro and premium, who need to create an account first

                Pages =
                [
                    new InitialSetupPageInfo(GUI.Resources.Images.completeLogoDarkIconCutout,
                                                            null,
                                                            L._I("{0} is installed and up to date.{1}You are almost done.", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName, SwishTextShape.DefaultSwitchCharacter)),
                                                            L._I("{0}Antivirus Advanced is running and protecting you right now. However to use Antivirus Advanced to it&apos;s full potential you need to finish the setup process.{0}{0}Sign in to your account to activate additional features including Network Protection with Anti-Ransomware Advanced and Anti-Phishing Advanced. Whenever you want to, you can scan your computer for malware to make sure your computer is completely free from malware."))
                ];
                // With one page this selects index 0.
                SelectedPageIndex = Pages.Count - 1;
                // Marks setup complete, which turns animation off and can show the scan button.
                IsSetupComplete = true;

                if (forceShowCompleteViewForDevOnly == false)
                {
                    // Starts the two-minute fallback that begins the onboarding scan if nobody
                    // acts first.
                    StartAutoScanTimeoutTimer(_isDiffUser);
                }
            }
        }

        /// <summary>
        /// Does nothing unless an account is logged in. Otherwise a pool task waits two minutes and
        /// then completes with TimedOutPostSetup without cancelling the timer again; Complete is
        /// raised on that pool thread.
        /// </summary>
        private void StartAutoScanTimeoutTimer(bool accountIsDiffUser)
        {
            try
            {
                Log.Info(LogCat, "Starting auto scan timeout timer");

                // Start a 2 minute timer, when it completes start the scan
                if (ServiceState.IsLoggedIn)
                {
                    Task.Run(() =>
                    {
                        try
                        {
                            _cTokenSourceStartScanTimeout = new CancellationTokenSource();

                            // Blocks the pool thread for the delay; cancellation throws
                            // TaskCanceledException, which only logs.
                            Task.Delay(TimeSpan.FromMinutes(2), _cTokenSourceStartScanTimeout.Token).GetAwaiter().GetResult();

                            Log.Info(LogCat, "Auto scan timeout timer completed, starting onboarding scan");
                            OnComplete(startOnboardingScan: true, cancelAutoScanStartTimeout: false, reason: OnboardingScanStartReason.TimedOutPostSetup, isDifferentUser: accountIsDiffUser, browserShouldHaveLoginCookie: _isSuccessfulTokenLogin);
                        }
                        catch (TaskCanceledException)
                        {
                            Log.Info(LogCat, "Auto scan timeout cancelled");
                        }
                    });
                }
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e);
            }
        }
        /// <summary>
        /// When the same error is already shown, the existing view model is told it happened again,
        /// and a notification is raised by hand because the reference is unchanged. Otherwise a new
        /// error view model is built whose action either reboots the machine or runs a full reset
        /// and a new install.
        /// </summary>
        internal void ShowErrorPage(QualeRaInstallError error)
        {
            if (ErrorViewModel?.CurrentError == error)
            {
                //Already showing this error page so we just call ErrorStillOccuring on it
                ErrorViewModel.ErrorStillOccurring();
                OnPropertyChanged(nameof(ErrorViewModel));
            }
            else
            {
                ErrorViewModel = AvEngineErrorFactory.FromError(error, isViaRepairMode: false, isCachedInitialSetupError: false, _mainWindowViewModel, (errorVM) =>
                  {
                      Log.Info(LogCat, $"Error fix action clicked in AvengineInstallErrorViewModel, isRestartError: {errorVM.IsRestartError}, error: {errorVM.CurrentError}");

                      if (errorVM.IsRestartError)
                      {
                          HandleReboot(errorVM.CurrentError);
                      }
                      else
                      {
                          // Reset rebuilds the carousel and clears the completion flags before the
                          // new install streams progress.
                          ResetForInstallAttempt();
                          Task.Run(InstallAvEngine);
                      }
                  });
            }

            // The error page takes its title and message from the error view model, so
            // InvalidateLocale must refresh that view model to retranslate it.
            Pages =
            [
                new InitialSetupPageInfo(ImgNames.statusMinorError,
                                         null,
                                         ErrorViewModel.TitleText,
                                         ErrorViewModel.MessageText)
            ];
            IsSetupComplete = true;
            // With both flags set, animation stops, the scan button hides and the login button
            // becomes "Protection options...".
            IsSetupCompleteError = true;
        }

        internal void HandleAvEngineInstallError(MainWindowViewModel mainWindowViewModel, string logCat, QualeRaInstallError error, Dictionary<string, string>? extraAnalyticsProperties = null)
        {
            // Logs the error, stops the carousel, then shows or updates the error page.
            Log.Info(logCat, $"Avengine Install error occured: {error}");

            _cTokenSourceBulletsIteration?.Cancel();

            ShowErrorPage(error);
        }

        /// <summary>
        /// Exits the process right after asking for a restart, because a denied elevation returns
        /// at once. If the restart request throws, the failure is sent as a metric and a
        /// restart-failed lightbox is shown.
        /// </summary>
        private void HandleReboot(QualeRaInstallError error)
        {
            try
            {
                Log.Info(LogCat, "Starting machine reboot...");
                UserEnvironment.AttemptMachineRestart();

                //Stop the application, UI will normally start to close already by now but that happens dynamically
                //If UAC elevation is denied we will get 0 back immediately so we need to stop the app here
                Environment.Exit(0);
            }
            catch (Exception e)
            {
                Log.Exception(e);

                {
                    var props = new Dictionary<string, object>()
                        {
                            { "error", error }
                        };
                    MetricGeezer.Send(p => p.OnInternalFeatureError("sdkError", "av", "MachineRestartFailed", props));
                }

                _mainWindowViewModel?.ShowRestartFailedLightbox();
            }
        }

        /// <summary>
        /// Has two uses. In the error state with an account logged in, it enters engine repair mode
        /// and completes without a scan. Otherwise it pauses the auto-scan timer and opens the
        /// login window.
        /// </summary>
        private void Login(object? parameter = null)
        {
            // Users press log in to resolve the error state if we are currently in the error state
            if (IsSetupCompleteError && ServiceState.IsLoggedIn)
            {
                // The first argument is true when no error view model exists; the current error
                // code, if any, goes along with it.
                _mainWindowViewModel.EnterAvEngineRepairMode(ErrorViewModel == null, ErrorViewModel?.CurrentError, "InitialSetupLogin");

                // closes window and moves on
                OnComplete(false, true, null, _isDiffUser, _isSuccessfulTokenLogin);
                return;
            }

            // Stops the pending auto-scan while the login window is open.
            CancelAutoScanTimeout();

            _mainWindowViewModel.ShowLoginWindow(Loadable<SecurityService.Configuration.LocalDisk.InstallOptions>.Instance.LoginIsInitialView, ShowOnboardingScanButton, (didLoginOrSignup, isDifferentAccount) =>
            {
                Log.Info(LogCat, $"Login window closed, did user fail to login: {!didLoginOrSignup}");
                // A successful login or signup leaves the timer off. Closing without one restarts
                // the two-minute timer.
                if (didLoginOrSignup)
                {
                    return;
                }

                StartAutoScanTimeoutTimer(isDifferentAccount);
            });
        }

        /// <summary>
        /// Completes onboarding and starts the drive antivirus scan
        /// Onboarding window is closed
        /// </summary>
        private void OnboardingScan(object? parameter = null)
        {
            // Cancels the timer so the timed scan cannot fire a second completion.
            OnComplete(startOnboardingScan: true, cancelAutoScanStartTimeout: true, reason: OnboardingScanStartReason.UserInitiated, isDifferentUser: _isDiffUser, browserShouldHaveLoginCookie: _isSuccessfulTokenLogin);
        }

        /// <summary>
        /// Cancels the pending auto-scan if one exists; any exception from Cancel is logged rather
        /// than thrown.
        /// </summary>
        private void CancelAutoScanTimeout()
        {
            try
            {
                _cTokenSourceStartScanTimeout?.Cancel();
            }
            catch (Exception exception)
            {
                Log.Exception(LogCat, exception);
            }
        }

        /// <summary>
        /// Reports the pixel as successful only when setup did not end in the error state, then
        /// notifies Complete subscribers.
        /// </summary>
        private void OnComplete(bool startOnboardingScan, bool cancelAutoScanStartTimeout, OnboardingScanStartReason? reason, bool isDifferentUser, bool browserShouldHaveLoginCookie)
        {
            if (cancelAutoScanStartTimeout)
            {
                CancelAutoScanTimeout();
            }

            LaunchPixel(!IsSetupCompleteError);
            Complete?.Invoke(startOnboardingScan, reason, isDifferentUser, browserShouldHaveLoginCookie);
        }

        /// <summary>
        /// Stops both background waits and detaches the static event handlers that keep this
        /// instance reachable.
        /// </summary>
        public void Dispose()
        {
            _cTokenSourceBulletsIteration?.Cancel();
            _cTokenSourceStartScanTimeout?.Cancel();

            L.LocaleChanged -= InvalidateLocale;
            MainWindowViewModel.ThemeUpdated -= InvalidateTheme;
        }
    }
}
