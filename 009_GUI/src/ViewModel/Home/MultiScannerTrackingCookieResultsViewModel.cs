/*
 * Presents one scanner's tracking-cookie results inside a multi-scanner results flow and runs
 * their removal. The user's browser choices live in the TrackingCookies wrappers;
 * ResolveButtonCommand turns the ones marked for deletion into a streamed IPC removal request.
 * That request first goes through a browser-close confirmation when any chosen browser is running.
 * Once the stream ends, the returned summary switches the header, message and count texts to their
 * "removed" forms and marks the shared overview summary as actioned. An upsell window may then
 * open, and navigation moves on through GoToNextScannerResults.
 */
using Ipc.Protos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Grpc.Core;
using Ipc.Protos.Browser;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using GUI.Util;
using GUI.Model;
using GUI.Shapes;
using GUI.View.Home;
using GUI.Windows;
using HelperClient;
using SystemTools.WebData;
using SystemTools.WebData.Implementation;
using Utilizr.WPF.Util;
using Brand;
using static Ipc.Protos.Browser.BrowserCleaner;
using metric_geezer;

namespace GUI.ViewModel.Home
{
    /// <summary>
    /// Bound as DataContext by both the results view and the upsell window, so the same text and
    /// commands serve both.
    /// </summary>
    public class MultiScannerTrackingCookieResultsViewModel : ParentViewModel, IMultiScannerActionableResultsViewModel
    {
        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly string _scannerId;
        private readonly bool _fromOnboardingScan;
        private readonly TrackingCookieProgressSummary _overviewSummary;
        /// <summary>
        /// Created only in ShowUpsellWindow; NextCommand and UpsellUpgrade close it when it exists.
        /// </summary>
        private MultiScannerCompleteWindow _upsellWindow;
        /// <summary>
        /// Null until a removal attempt completes; its null or non-null state chooses between the
        /// "found" and "removed" wording of the text properties.
        /// </summary>
        private RemoveTrackingCookiesSummary _removalSummary;
        /// <summary>
        /// Guard so the actioned analytics event is sent at most once per instance.
        /// </summary>
        private bool _actionedAnalyticsTracked;
        /// <summary>
        /// Holds the result of ShowUpsellWindow after removal; while true, Next only closes the
        /// window because navigation already happened.
        /// </summary>
        private bool _isShowingUpsellWindow;

        public event IMultiScannerActionableResultsViewModel.MultiScannerStateChangeDelegate ReturnToOverviewList;
        public event IMultiScannerActionableResultsViewModel.MultiScannerStateChangeDelegate GoToNextScannerResults;

        /// <summary>
        /// Every account state may use this scanner's results.
        /// </summary>
        public bool AllowedOnFree => true;
        public bool AllowedOnTrial => true;
        public bool AllowedOnExpiredTrial => true;
        public bool AllowedOnExpiredPaid => true;

        // If the upsell window was shown and the actionable results info (when window closed) or overview window (if shown) was actioned.
        // Not if the user just closed the window via window controls.
        private bool _wasUpsellWindowActioned;
        public bool WasUpsellWindowActioned
        {
            get => _wasUpsellWindowActioned;
            private set
            {
                if (_wasUpsellWindowActioned == value) return;
                _wasUpsellWindowActioned = value;
                OnPropertyChanged();
            }
        }

        public IMultiScannerOverviewItem OverviewItem => _overviewSummary;
        public ITranslatable HeaderText
        {
            get
            {
                // After removal the header drops the count and uses the "removed" wording.
                if (_removalSummary != null)
                    return L._I(Tr.msgTrackingCookieResultsHeaderRemoved, () => L.Args(SwishTextShape.DefaultSwitchCharacter));
                // Plural form is picked by the number of cookies found, e.g. Total 1 gives the
                // singular text, Total 5 the plural.
                return L._IP(Tr.msgTrackingCookieResultsHeader, Tr.msgTrackingCookieResultsHeader_P, () => _overviewSummary.Total, () => L.Args(_overviewSummary.Total, SwishTextShape.DefaultSwitchCharacter));
            }
        }


        public ITranslatable MessageText
        {
            get
            {
                // DeleteCount is zero when removal failed, because a default summary is put in
                // place after errors.
                if (_removalSummary != null)
                    return L._IP(Tr.msgTrackingCookieResultsMessageRemoved, Tr.msgTrackingCookieResultsMessageRemoved_P, () => _removalSummary.DeleteCount, () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName, _removalSummary.DeleteCount));
                return L._I(Tr.msgTrackingCookieResultsMessage, null);
            }
        }

        public string AnalyticsUniqueName { get; } = Tr.trackingCookie.ANALYTICS_UNIQUE_NAME;

        private bool _showingReturnButton;
        public bool ShowingReturnButton
        {
            get => _showingReturnButton;
            set
            {
                if (_showingReturnButton == value) return;
                _showingReturnButton = value;
                OnPropertyChanged();
            }
        }

        public ITranslatable ResolveButtonText { get; } = L._I(Tr.btnTrackingCookieResults);
        public ICommand ResolveButtonCommand { get; }

        public ITranslatable ViewAllButtonText { get; } = L._I(Tr.btnTrackingCookieResultsViewAll);
        public ICommand ViewCommand { get; }

        public ITranslatable NextTextSource { get; } = L._I(Tr.lblNext);

        private ITranslatable _nextText;
        public ITranslatable NextText
        {
            get => _nextText;
            set
            {
                if (Equals(_nextText, value)) return;
                _nextText = value;
                OnPropertyChanged();
            }
        }
        public ICommand NextCommand { get; }
        /// <summary>
        /// Null when reached from the onboarding scan, so no back label is offered there.
        /// </summary>
        public ITranslatable BackText => _fromOnboardingScan == false ? L._I(Tr.lblBack) : null;
        public ICommand ReturnButtonCommand { get; }

        private double _cleanProgress;

        public double CleanProgress
        {
            get => _cleanProgress;
            set
            {
                if (_cleanProgress == value) return;
                _cleanProgress = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Null before any removal attempt, because _removalSummary is still null.
        /// </summary>
        public ITranslatable CompletedProgressText =>
            _removalSummary?.DeleteCount.ToString(Tr.lblx0_decimalformat)
                .WrapAsTranslatable();
        
        public LazyUI ResultsUi { get; }

        private bool _isRemoving;

        public bool IsRemoving
        {
            get => _isRemoving;
            set
            {
                if (_isRemoving == value) return;
                _isRemoving = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsRemovingOrRemovedFinished));
            }
        }

        private bool _hasFinishedRemoving;

        public bool HasFinishedRemoving
        {
            get => _hasFinishedRemoving;
            set
            {
                if (_hasFinishedRemoving == value) return;
                _hasFinishedRemoving = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(HasFinishedRemovingOrNoResults));
                OnPropertyChanged(nameof(IsRemovingOrRemovedFinished));
            }
        }

        public bool IsRemovingOrRemovedFinished => IsRemoving || HasFinishedRemoving;
        /// <summary>
        /// Also true when the scan found nothing, so the finished layout shows without a removal.
        /// </summary>
        public bool HasFinishedRemovingOrNoResults => HasFinishedRemoving || OverviewItem.HasResults == false;

        public Dictionary<Browser, TrackingCookieWrapper> TrackingCookies { get; }

        public ITranslatable CompletedProgressUpsellText => CompletedProgressText;
        
        public ITranslatable UpsellBannerPromptTitle { get; } = L._I(Tr.lblDataPrivacyUpsell);
        public ITranslatable UpsellBannerPromptMessage
        {
            get
            {
                // Upsell wording depends on whether the account can enable realtime protection.
                if (ServiceState.Account.CanEnableRealtime == false)
                {
                    return L._I(Tr.msgDataPrivacyUpsellNoRealtime,
                        () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));
                }
                return L._I(Tr.msgDataPrivacyUpsell,
                    () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));
            }
        }
        public ITranslatable UpsellBannerButtonText { get; } = L._I(Tr.btnDataPrivacyUpsell);
        public ITranslatable UpsellBannerNextText { get; } = L._I(Tr.lblNow);
        public string UpsellBannerIcon { get; } = Tr.trackingCookieSwish;
        public ICommand UpsellBannerCommand { get; }
        
        public MultiScannerTrackingCookieResultsViewModel(MainWindowViewModel mainWindowViewModel, string scannerId,
            bool fromOnboardingScan, TrackingCookieProgressSummary summary, Dictionary<Browser, TrackingCookieWrapper> trackingCookies)
        {
            _mainWindowViewModel = mainWindowViewModel;
            _scannerId = scannerId;
            _fromOnboardingScan = fromOnboardingScan;
            _overviewSummary = summary;
            TrackingCookies = trackingCookies;

            // The results view is built only when first needed, bound to this instance.
            ResultsUi = new LazyUI(() => new MultiScannerTrackingCookieResults {DataContext = this});

            // When the upsell window is showing, GoToNextScanner already ran at the end of
            // removal, so Next only closes the window instead of navigating twice.
            NextCommand = new RelayCommand(_ =>
            {
                if (_isShowingUpsellWindow == false)
                    GoToNextScanner();
                _upsellWindow?.Close();
            });
            ResolveButtonCommand = new RelayCommand(RemoveTrackingCookies);
            ReturnButtonCommand = new RelayCommand(_ => { ReturnToOverviewList?.Invoke(this); });
            ViewCommand = new RelayCommand(ViewCookies);
            UpsellBannerCommand = new RelayCommand(UpsellUpgrade);
        }

        public void InvalidateLocale()
        {
            // Refreshes every locale-dependent text, then lets each browser wrapper refresh its
            // own.
            OnPropertyChanged(nameof(HeaderText), nameof(MessageText), nameof(ViewAllButtonText), nameof(NextText), nameof(BackText), nameof(CompletedProgressText), nameof(TrackingCookies), nameof(ResolveButtonText), nameof(UpsellBannerPromptMessage), nameof(UpsellBannerButtonText));
            TrackingCookies.ForEach(p => p.Value.InvalidateLocale());
        }

        private void AnalyticsTrack(bool actioned)
        {
            // Only an actioned call sends, and only the first one.
            if (_actionedAnalyticsTracked || actioned == false)
                return;

            _actionedAnalyticsTracked = true;

            var props = new Dictionary<string, dynamic>
            {
                {MetricConstants.PROP_ONBOARDING, _fromOnboardingScan},
                {MetricConstants.PROP_NON_ONBOARDING, !_fromOnboardingScan}
            };
            MetricGeezer.Send(p=>p.OnBehaviourInteract(ViewAnalytics.Flow.CleanUpScanResults, AnalyticsUniqueName, ViewAnalytics.Behaviour.Continue, ViewAnalytics.Event.View, props));
        }

        /// <summary>
        /// Returns whether the window was shown; false when upsell windows are disabled or the
        /// account is paid and not expired.
        /// </summary>
        public bool ShowUpsellWindow()
        {
            if (MultiScannerCompleteWindow.DISABLE_UPSELL_WINDOW)
                return false;
            if (ServiceState.Account.IsPaidAndNotExpired)
                return false;

            // The window is created and shown through the application dispatcher.
            System.Windows.Application.Current.Dispatcher.SafeInvoke(() =>
            {
                _upsellWindow = new MultiScannerCompleteWindow
                {
                    DataContext = this,
                };
                _mainWindowViewModel.ShowMultiScannerCompleteUpsellWindow(_upsellWindow, this);
            });
            return true;
        }
    
        /// <summary>
        /// Command entry point; null matches the more specific List overload, meaning "no
        /// browser-close confirmation yet".
        /// </summary>
        private void RemoveTrackingCookies(object parameter = null) => RemoveTrackingCookies(null);
        
        /// <summary>
        /// Runs in two passes when browsers are open: the first shows a confirmation lightbox and
        /// returns, and the lightbox calls back with the user's confirmed list.
        /// </summary>
        private async void RemoveTrackingCookies(List<CloseBrowserConfirm> confirmedBrowsers)
        {
            // Stops before anything else when the user's restriction check fails.
            if (UserEnvironment.CanPreformRestrictionCheck(this) == false)
            {
                Log.Info(LogCat, "Re-scan blocked by user restriction.");
                return;
            }
            
            // Only browsers whose wrapper is marked for deletion are sent to the cleaner.
            var browsers = TrackingCookies.Values.Where(p => p.IsDeletePending).Select(p => p.WebBrowser).ToList();

            // Nothing selected: shows an error lightbox and leaves the state unchanged.
            if (browsers.Any() == false)
            {
                _mainWindowViewModel.ShowAdhocErrorLightbox(Tr.trackingCookieRemovalNoBrowsers.L(), Tr.trackingCookieRemovalNoBrowsersMessage.L(), null);
                return;
            }

            // Skipped on the second pass so the user is not asked again.
            if (confirmedBrowsers == null)
            {
                // Check to ensure target browser processes are closed before attempting to kill process
                var browsersToClose =
                    WebDataManagement.Create(UserEnvironment.UserSID).Browsers
                        .Where(p => p.IsCurrentlyRunning)
                        .ToList()
                        .Where(p => browsers.Contains(p.WebBrowser)).ToList();

                // Example: Chrome and Firefox are selected but only Chrome is running, so the
                // lightbox lists Chrome alone and removal waits for its callback.
                if (browsersToClose.Any())
                {
                    _mainWindowViewModel.ShowBrowserCloseConfirmLightbox(RemoveTrackingCookies, browsersToClose.Select(p => p.WebBrowser).ToArray());
                    return;
                }
            }

            // Set before the IPC call so the view shows progress while the stream is read.
            IsRemoving = true;

            try
            {
                var request = new RemoveTrackingCookiesRequest{ ScannerId = _scannerId};
                // Only browsers the user agreed to close are listed in AuthorisedToClose.
                if (confirmedBrowsers != null) // May be null, but if not then kill the process of that browser
                    request.AuthorisedToClose.AddRange(confirmedBrowsers.Where(p => p.KillProcess).Select(p => p.WebBrowser));
                // The server streams one update per cookie attempt, success or failure, carrying
                // overall progress, and a final Summary that sets progress to 1.0.
                await IpcClients.InvokeAsync<BrowserCleanerClient>(async browserCleanerClient =>
                {
                    using var response = browserCleanerClient.RemoveTrackingCookies(request);
                    await foreach (var update in response.ResponseStream.ReadAllAsync())
                    {
                        switch (update.UpdateCase)
                        {
                            case RemoveTrackingCookiesProgressUpdate.UpdateOneofCase.CookieDeleteSuccess:
                            case RemoveTrackingCookiesProgressUpdate.UpdateOneofCase.CookieDeleteFailure:
                                CleanProgress = update.Progress;
                                break;
                            case RemoveTrackingCookiesProgressUpdate.UpdateOneofCase.Summary:
                                CleanProgress = 1.0;
                                _removalSummary = update.Summary;
                                break;
                        }
                    }
                });
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, so the code below still moves the view into
                // its finished state.
                Log.Exception(LogCat, e, Tr.msgMessageService);
            }

            // Ensures a summary exists even when the stream failed or sent none, so the texts show
            // zero deletions.
            _removalSummary ??= new RemoveTrackingCookiesSummary();
            // Updates the shared overview item so the overview list reflects the removal.
            _overviewSummary.Actioned = true;
            _overviewSummary.RemovedCookieCount = _removalSummary.DeleteCount;
            // Decided before HasFinishedRemoving is set; a shown window makes the Next command
            // close it instead of navigating.
            _isShowingUpsellWindow = ShowUpsellWindow();
            HasFinishedRemoving = true;
            IsRemoving = false;
            // These texts depend on _removalSummary, which the setters above do not announce.
            OnPropertyChanged(nameof(HeaderText), nameof(MessageText), nameof(CompletedProgressText), nameof(CompletedProgressUpsellText));
            
            // With the upsell window open, the flow advances to the next scanner behind it right
            // away.
            if (_isShowingUpsellWindow)
                GoToNextScanner();
        }

        private void ViewCookies(object parameter = null)
        {
            // The command parameter must be a browser's wrapper; anything else is ignored.
            if (parameter is not TrackingCookieWrapper wrapper)
                return;

            // Groups cookies by host, most cookies first, ties in host name order: hosts with 3, 3
            // and 1 cookies give "a.com", "b.com", then "c.com".
            var trackersByWebHost = wrapper.TrackingCookies
                    .GroupBy(p => p.Host)
                    .OrderByDescending(p => p.Count())
                    .ThenBy(p => p.Key);

            // Leading dots are trimmed from domain-style hosts for display, so ".a.com" shows as
            // "a.com".
            var items = trackersByWebHost.Select(p => new ListWindowItem($"{p.Count().ToString(Tr.lblx0_decimalformat)}", p.Key.TrimStart('.'))).ToList();
            var trackerList = new ListWindow
            {
                TitleText = Tr.trackingCookieResultsListTitle.L(() => L.Args(wrapper.WebBrowserText.Translation)),
                MessageText = Tr.trackingCookieResultsListDescription.L(() => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName, wrapper.WebBrowserText.Translation)),
                ButtonText = Tr.btnOk.L(),
                Column2Header = Tr.trackerlistHeaderNumberOfTrackers.L(),
                Column1Header = Tr.trackerlistHeaderTrackers.L(),
                Items = items
            };
            // Keeps the list window within the screen before showing it.
            WindowClamper.Clamp(trackerList);
            trackerList.Show();
        }

        private void UpsellUpgrade(object parameter = null)
        {
            // Recorded before opening the upgrade page, so the flow can tell the upsell was acted
            // on rather than dismissed.
            WasUpsellWindowActioned = true;
            // Onboarding scans use a fixed analytics section; otherwise it is built from the
            // clean-up menu's view name.
            var section = _fromOnboardingScan
                ? ViewAnalytics.PostScanFlowViews.CleanUpScanTrackingCookie
                : $"{_mainWindowViewModel.HomeViewModel.CleanUpScanFlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName}-{ViewAnalytics.CommonSections.CleanUp}";
            WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.UPGRADE, section, ViewAnalytics.Content.UpgradeButton), SS_URL_ORIGIN.CLEAN_UP_SCAN_TRACKING_COOKIES_FINISHED);
            _upsellWindow?.Close();
        }

        private void GoToNextScanner()
        {
            // Analytics count as actioned only if removal had finished before leaving; then the
            // flag is forced true so this view reads as finished when revisited.
            AnalyticsTrack(HasFinishedRemoving);
            HasFinishedRemoving = true;
            GoToNextScannerResults?.Invoke(this);
        }
    }
}
