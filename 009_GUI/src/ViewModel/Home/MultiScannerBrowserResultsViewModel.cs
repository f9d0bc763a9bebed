/*
 * Drives the browser-cleaning results page of a multi-scanner flow. It lists the scanned browsers
 * with the most findings first, and lets the user expand a browser to show its history and cookie
 * categories, open a list of their entries, and remove the categories marked for deletion. Removal
 * starts in RemoveSelected and can detour through a close-browser confirmation lightbox, which
 * calls RemoveSelectedCategories again with the user's answers. A streaming gRPC clean call then
 * feeds CleanProgress and _removalSummary. A non-null _removalSummary switches the header and
 * message from "found" to "cleaned" wording. Finishing marks the shared overview summary as
 * actioned, may open an upsell window, and raises the events that move the flow on.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Grpc.Core;
using GUI.Model;
using GUI.Shapes;
using GUI.Util;
using GUI.View.Home;
using GUI.ViewModel.Windows;
using GUI.Windows;
using Ipc.Protos;
using Ipc.Protos.Browser;
using static Ipc.Protos.Browser.BrowserCleaner;
using metric_geezer;
using SystemTools.WebData;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Home;

public class MultiScannerBrowserResultsViewModel : ParentViewModel, IMultiScannerActionableResultsViewModel
{
    /// <summary>
    /// Shared with the overview list through OverviewItem; after a removal this class writes its
    /// Actioned and RemovedAllCount values.
    /// </summary>
    private readonly BrowserScanProgressSummary _overviewSummary;

    /// <summary>
    /// The same BrowserItem objects as the top-level rows of Items; removal selection and locale
    /// refresh read from this list rather than from Items, which also holds expanded category rows.
    /// </summary>
    private readonly List<BrowserItem> _browsers;
    /// <summary>
    /// Guards AnalyticsTrack so the actioned metric is sent at most once for this instance.
    /// </summary>
    private bool _actionedAnalyticsTracked;
    private readonly string _scannerId;
    private bool _showingReturnButton;
    private readonly bool _fromOnboardingScan;
    /// <summary>
    /// Null until a removal attempt ends; it is then the streamed summary, or an empty summary if
    /// none arrived, and its presence changes HeaderText, MessageText and CompletedProgressText.
    /// </summary>
    private BrowserCleanSummary? _removalSummary;
    private double _cleanProgress;
    private bool _isRemoving;
    private bool _hasFinishedRemoving;
    private readonly MainWindowViewModel _mainWindowViewModel;
    public event IMultiScannerActionableResultsViewModel.MultiScannerStateChangeDelegate ReturnToOverviewList;
    public event IMultiScannerActionableResultsViewModel.MultiScannerStateChangeDelegate GoToNextScannerResults;
    public bool AllowedOnFree => true;
    public bool AllowedOnTrial => true;
    public bool AllowedOnExpiredTrial => true;
    public bool AllowedOnExpiredPaid => true;
    public string AnalyticsUniqueName { get; } = "BrowserResults";
    /// <summary>
    /// Holds the result of ShowUpsellWindow after removal; when true, navigation has already
    /// happened, so NextCommand only closes the window instead of navigating twice.
    /// </summary>
    private bool _isShowingUpsellWindow;
    private MultiScannerCompleteWindow _upsellWindow;
    private bool _wasUpsellWindowActioned;

    public bool WasUpsellWindowActioned
    {
        get { return _wasUpsellWindowActioned; }
        private set
        {
            if (_wasUpsellWindowActioned == value) return;
            _wasUpsellWindowActioned = value;
            OnPropertyChanged(nameof(WasUpsellWindowActioned));
        }
    }

    #region Overview Stuff
    public IMultiScannerOverviewItem OverviewItem => _overviewSummary;
    /// <summary>
    /// Before removal the found text is pluralised on TotalAll and receives that count plus the
    /// switch character; after removal only the cleaned text with the switch character is returned.
    /// </summary>
    public ITranslatable HeaderText
    {
        get
        {
            if (_removalSummary != null)
            {
                return L._I("<<redundant>> Cleaned successfully {0}", () => L.Args(SwishTextShape.DefaultSwitchCharacter));
            }
            return L._IP("<<plural>><<redundant>> Found", "<<redundant>> Found {0}", () => _overviewSummary.TotalAll,
                () => L.Args(_overviewSummary.TotalAll, SwishTextShape.DefaultSwitchCharacter));
        }
    }

    public ITranslatable MessageText
    {
        get
        {
            // After removal the history and cookie sentences are each pluralised on their own
            // count, e.g. 1 history item and 4 cookies give a singular history sentence and a
            // plural cookie sentence, both embedded in the restart advice.
            if (_removalSummary == null) return L._I("Select the tracking data you would like to remove");
            var history = L._IP("<<plural>><<redundant>> History item has been removed",
                "<<redundant>> history items have been removed",
                () => _removalSummary.HistoryDeleteSuccessCount,
                () => L.Args(_removalSummary.HistoryDeleteSuccessCount));

            var cookies = L._IP("<<plural>><<redundant>> Cookie has been removed",
                "<<redundant>> cookies have been removed",
                () => _removalSummary.CookieDeleteSuccessCount,
                () => L.Args(_removalSummary.CookieDeleteSuccessCount));

            return L._I("If you are logged in on any pages you may have to login again. It is recommended you restart any browsers you have open for {0} to finish cleaning up everything. {1} & {2}",
                () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName, history.Translation, cookies.Translation));
        }
    }

    public bool ShowingReturnButton
    {
        get { return _showingReturnButton; }
        set
        {
            if (_showingReturnButton == value) return;
            _showingReturnButton = value;
            OnPropertyChanged(nameof(ShowingReturnButton));
        }
    }

    #endregion Topbar Bindings

    #region Footer bindings

    public ICommand ResolveButtonCommand { get; }
    public ICommand ViewCommand { get; }
    public ITranslatable ResolveButtonText { get; } = L._I("Remove");
    public ITranslatable ViewAllButtonText { get; } = L._I("View");
    public ITranslatable NextTextSource { get; } = L._I("Next");
    private ITranslatable _nextText;

    public ITranslatable NextText
    {
        get => _nextText;
        set
        {
            // Equals keeps the comparison valid when either value is null and avoids raising
            // change notifications for an identical value.
            if (Equals(_nextText, value)) return;
            _nextText = value;
            OnPropertyChanged(nameof(NextText));
        }
    }

    public ICommand NextCommand { get; }

    public ITranslatable? BackText
    {
        get
        {
            // Returns null for the onboarding scan, so bindings get no back text in that flow.
            if (_fromOnboardingScan) return null;
            return L._I("Back");
        }
    }

    public ICommand ReturnButtonCommand { get; }

    public double CleanProgress
    {
        get { return _cleanProgress; }
        set
        {
            if (_cleanProgress == value) return;
            _cleanProgress = value;
            OnPropertyChanged(nameof(CleanProgress));
        }
    }

    /// <summary>
    /// Sum of successful history and cookie deletions; before any removal both counts fall back to
    /// 0, e.g. 12 history plus 5 cookies shows "17".
    /// </summary>
    public ITranslatable CompletedProgressText => $"{(_removalSummary?.HistoryDeleteSuccessCount ?? 0) + (_removalSummary?.CookieDeleteSuccessCount ?? 0)}"
        .WrapAsTranslatable();

    #endregion

    #region Results view

    public LazyUI ResultsUi { get; }
    public ObservableCollection<object?> Items { get; } = new();

    public bool IsRemoving
    {
        get { return _isRemoving; }
        set
        {
            if (_isRemoving == value) return;
            _isRemoving = value;
            OnPropertyChanged(nameof(IsRemoving));
            // IsRemovingOrRemovedFinished depends on this flag, so its change must be raised here
            // too.
            OnPropertyChanged(nameof(IsRemovingOrRemovedFinished));
        }
    }

    public bool HasFinishedRemoving
    {
        get { return _hasFinishedRemoving; }
        set
        {
            if (_hasFinishedRemoving == value) return;
            _hasFinishedRemoving = value;
            // HasFinishedRemovingOrNoResults is derived from this flag, so it is notified
            // alongside it.
            OnPropertyChanged(nameof(IsRemoving));
            OnPropertyChanged(nameof(HasFinishedRemoving));
            OnPropertyChanged(nameof(HasFinishedRemovingOrNoResults));
        }
    }

    public bool IsRemovingOrRemovedFinished => IsRemoving || HasFinishedRemoving;
    /// <summary>
    /// Also true when the scan found nothing, so the finished state is reachable without a removal.
    /// </summary>
    public bool HasFinishedRemovingOrNoResults => HasFinishedRemoving || !OverviewItem.HasResults;
    public ICommand ExpandToggleCommand { get; }

    #endregion

    #region Upsell Window Stuff

    public ITranslatable CompletedProgressUpsellText => CompletedProgressText;

    public ITranslatable UpsellBannerPromptTitle { get; } = L._I("Get more protection");

    /// <summary>
    /// Evaluated on every read, so the wording follows the current CanEnableRealtime value whenever
    /// the binding refreshes, e.g. through InvalidateLocale.
    /// </summary>
    public ITranslatable UpsellBannerPromptMessage =>
        ServiceState.Account.CanEnableRealtime
            ? L._I("{0} has more features to protect you online, simply upgrade to get these features", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName))
            : L._I("<<redundant>> {0}", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));

    public ITranslatable UpsellBannerButtonText { get; } = L._I("Upgrade now");

    public ITranslatable UpsellBannerNextText { get; } = L._I("Next");

    public ICommand UpsellBannerCommand { get; }

    public string UpsellBannerIcon { get; } = @"\Images\Close.svg";

    #endregion

    public MultiScannerBrowserResultsViewModel(MainWindowViewModel mainWindowViewModel, string scannerId, bool fromOnboardingScan, BrowserScanProgressSummary summary, List<BrowserItem> browsers)
    {
        _mainWindowViewModel = mainWindowViewModel;
        _scannerId = scannerId;
        _overviewSummary = summary;
        _browsers = browsers;
        _fromOnboardingScan = fromOnboardingScan;

        // Sorting by TotalFound descending puts the browsers with the most findings first; each
        // browser's handlers are set up once here, and category rows are only added later on
        // expand.
        browsers
            .OrderByDescending(p => p.TotalFound)
            .ForEach(p =>
            {
                Items.Add(p);
                p.SetupHandlers();
            });

        // The results view is built on first use and bound to this view model.
        ResultsUi = new LazyUI(() =>
        {
            return new MultiScannerBrowserResults()
            {
                DataContext = this,
            };
        });

        // When the upsell window is showing, GoToNextScanner has already run at the end of
        // removal, so this only closes that window.
        NextCommand = new RelayCommand(obj =>
        {
            if (!_isShowingUpsellWindow)
            {
                GoToNextScanner();
            }
            _upsellWindow?.Close();
        });
        ReturnButtonCommand = new RelayCommand(_ => ReturnToOverviewList?.Invoke(this));
        ViewCommand = new RelayCommand(ViewDetections);
        ExpandToggleCommand = new RelayCommand(ToggleExpander);
        UpsellBannerCommand = new RelayCommand(UpsellUpgrade);
        ResolveButtonCommand = new RelayCommand(RemoveSelected);
    }

    public void InvalidateLocale()
    {
        // Raises change for every translatable property the views bind to, then lets each browser
        // refresh its own texts.
        OnPropertyChanged(nameof(HeaderText), nameof(MessageText), nameof(UpsellBannerPromptMessage), nameof(NextText), nameof(ResolveButtonText), nameof(ViewAllButtonText),
            nameof(BackText), nameof(UpsellBannerButtonText), nameof(UpsellBannerNextText), nameof(UpsellBannerPromptTitle));

        _browsers.ForEach(p => p.InvalidateLocale());
    }

    private void AnalyticsTrack(bool actioned)
    {
        // Only a finished removal counts; GoToNextScanner passes HasFinishedRemoving, so moving on
        // without removing sends nothing.
        if (_actionedAnalyticsTracked || actioned == false) return;
        _actionedAnalyticsTracked = true;

        // The two location flags are always opposite, marking the onboarding scan or the
        // premium-services entry point.
        var props = new Dictionary<string, object?>
        {
            { AnalyticsTags.LOCATION_ONBOARDING, _fromOnboardingScan },
            { AnalyticsTags.LOCATION_PREMIUM_SERVICES, !_fromOnboardingScan },
        };

        MetricGeezer.Send(p => p.OnBehaviourInteract(
            AnalyticsTags.METRIC_SERVICE_BROWSER_CLEAN,
            AnalyticsTags.METRIC_CATEGORY_MULTI_SCANNER,
            AnalyticsTags.METRIC_ELEMENT_BROWSERS_SCANNER,
            AnalyticsTags.EXCEPTION_ERROR,
            props));
    }

    public bool ShowUpsellWindow()
    {
        // Returns false, with no window created, when upsell is globally disabled or the account
        // is paid and not expired.
        if (MultiScannerCompleteWindow.DISABLE_UPSELL_WINDOW) return false;
        //We do not need to show the browser window if the user has ACTUALLY paid for the product
        if (ServiceState.Account.IsPaidAndNotExpired) return false;

        // The window is created and shown through the UI dispatcher, sharing this view model as
        // its DataContext, so its bindings see the same progress and texts.
        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            _upsellWindow = new MultiScannerCompleteWindow()
            {
                DataContext = this
            };

            _mainWindowViewModel.ShowMultiScannerCompleteUpsellWindow(_upsellWindow, this);
        }, DispatcherPriority.Normal);
        return true;
    }

    private void ToggleExpander(object parameter = null)
    {
        // Only BrowserItem rows toggle; any other parameter is ignored.
        if (parameter is not BrowserItem browser) return;

        browser.IsExpanded = !browser.IsExpanded;

        if (browser.IsExpanded)
        {
            var index = Items.IndexOf(browser) + 1;

            // Iterating backwards while inserting at one index keeps the original order; with
            // [History, Cookies] under a browser at index 2, Cookies goes to 3, then History to 3,
            // pushing Cookies to 4.
            for (var i = browser.AllCategories.Count - 1; i >= 0; i--)
            {
                var category = browser.AllCategories[i];
                // Only History and Cookies categories get rows; other categories of the browser
                // are not shown.
                if (category.Category is BrowserCategory.History or BrowserCategory.Cookies) Items.Insert(index, category);
            }
        }
        else
        {
            // Removes every category, including ones never inserted; Remove on an absent item just
            // returns false.
            foreach (var category in browser.AllCategories) Items.Remove(category);
        }
    }

    private void ViewDetections(object parameter = null)
    {
        if (parameter is not BrowserItemCategory category) return;

        // Cookies get the host-grouped list; any other category, in practice History, gets the URL
        // list.
        var listWindow = category.Category == BrowserCategory.Cookies
            ? GetCookieContents(category)
            : GetHistoryContent(category);

        // The window is kept within screen bounds before being shown non-modally.
        WindowClamper.Clamp(listWindow);
        listWindow.Show();
    }

    private ListWindow GetHistoryContent(BrowserItemCategory historyCategory)
    {
        // Entries are ordered by visit count, highest first, each row showing the count and the
        // URL.
        var items = historyCategory.HistoryWrapper.Entries.OrderByDescending(p => p.VisitCount)
                                   .Select(p => new ListWindowItem
                                   (
                                       $"{p.VisitCount}",
                                       p.Url
                                   )).ToList();

        var listWindow = new ListWindow()
        {
            TitleText = L._I("{0} History", () => L.Args(historyCategory.Browser.ToFriendlyName().Translation)),
            MessageText = L._I("Browsing history tracks the websites you have visited. You can use {0} to clean {1}'s browsing history", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName, historyCategory.Browser.ToFriendlyName().Translation)),
            ButtonText = L._I("Close"),
            Column2Header = L._I("Visits"),
            Column1Header = L._I("Url"),
            Items = items
        };

        return listWindow;
    }

    private ListWindow GetCookieContents(BrowserItemCategory cookieCategory)
    {
        // Cookies are grouped by exact host before the leading dot is trimmed, so ".site.com" and
        // "site.com" stay separate rows with the same label; ties on count sort by host name.
        var items = cookieCategory.CookiesWrapper.Cookies.GroupBy(p => p.Host)
            .OrderByDescending(p => p.Count())
            .ThenBy(p => p.Key)
            .Select(p => new ListWindowItem
            (
                $"{p.Count()}",
                p.Key.TrimStart('.')
            )).ToList();

        var listWindow = new ListWindow()
        {
            TitleText = L._I("{0} Cookies", () => L.Args(cookieCategory.Browser.ToFriendlyName().Translation)),
            MessageText = L._I("{0} detected these cookies {1} uses to track what you do online.", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName, cookieCategory.Browser.ToFriendlyName().Translation)),
            ButtonText = L._I("Close"),
            Column2Header = L._I("Cookies"),
            Column1Header = L._I("Host"),
            Items = items,
        };
        return listWindow;
    }

    private void UpsellUpgrade(object? parameter = null)
    {
        WasUpsellWindowActioned = true;
        // The origin is the onboarding tag, or the flyout menu's analytics view name joined with
        // the link suffix.
        var origin = _fromOnboardingScan
            ? AnalyticsTags.SS_URL_ORIGIN_ONBOARDING
            : _mainWindowViewModel.HomeViewModel.CleanUpScanFlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName + AnalyticsTags.SS_URL_ORIGIN_CR_LINK;

        WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.UPGRADE, origin, AnalyticsTags.BUTTON_UPGRADE, null),
            SS_URL_ORIGIN.CLEAN_UP_SCAN_BROWSERS_FINISHED, SS_URL_ACTION.NONE);

        _upsellWindow?.Close();
    }

    #region Remove results

    private void RemoveSelected(object parameter = null)
    {
        RemoveSelectedCategories();
    }

    /// <summary>
    /// Also passed as the callback of the close-browser lightbox; on that second call
    /// confirmedBrowsers is non-null, so the running-browser check is skipped.
    /// </summary>
    private async void RemoveSelectedCategories(List<CloseBrowserConfirm>? confirmedBrowsers = null)
    {
        // A failed restriction check logs and returns without touching any state.
        if (!UserEnvironment.CanPreformRestrictionCheck(this))
        {
            Log.Info(LogCat, "Error BrowserResultVm too restrited");
            return;
        }

        // Maps each browser to its categories flagged IsPendingDelete; browsers with no flagged
        // category are left out.
        var toRemove = new Dictionary<Browser, List<BrowserCategory>>();
        foreach (var browserItem in _browsers)
        {
            var categories = browserItem.AllCategories.Where(p => p.IsPendingDelete).Select(p => p.Category).ToList();
            if (categories.Any()) toRemove[browserItem.WebBrowser] = categories.ToList();
        }

        // With nothing selected an error lightbox is shown and no request is sent.
        if (!toRemove.Any())
        {
            _mainWindowViewModel.ShowAdhocErrorLightbox(
                L._I("No items selected"),
                L._I("Please select at least one item to remove."));

            return;
        }

        if (confirmedBrowsers == null)
        {
            // Only browsers that are running and also have selected categories need confirmation;
            // if any exist, the lightbox takes over and re-enters this method.
            var closeBrowserConfirms = WebDataManagement.Create(UserEnvironment.UserSID).Browsers
                .Where(p => p.IsCurrentlyRunning).ToList()
                .Where(p => toRemove.ContainsKey(p.WebBrowser));

            if (closeBrowserConfirms.Any())
            {
                _mainWindowViewModel.ShowBrowserCloseConfirmLightbox(RemoveSelectedCategories, closeBrowserConfirms.Select(p => p.WebBrowser).ToArray());
                return;
            }
        }

        IsRemoving = true;
        try
        {
            var request = new StartBrowserCleanRequest
            {
                ScannerId = _scannerId,
                UserSid = UserEnvironment.UserSID,
            };

            foreach (var item in toRemove)
            {
                request.ToRemove.AddRange(item.Value.Select(category => new BrowserItemCategory { Browser = item.Key, Category = category }));
            }

            if (confirmedBrowsers != null)
            {
                // Only browsers the user agreed to have killed are listed as authorised to close.
                request.AuthorisedToClose.AddRange(confirmedBrowsers.Where(p => p.KillProcess).Select(p => p.WebBrowser));
            }

            await IpcClients.InvokeAsync<BrowserCleanerClient>(async browserCleanerClient =>
            {
                using var stream = browserCleanerClient.StartBrowserClean(request);

                await foreach (var update in stream.ResponseStream.ReadAllAsync())
                {
                    switch (update.UpdateCase)
                    {
                        // Progress updates drive the progress bar; the summary update forces it to
                        // 1 and records the result.
                        case BrowserCleanProgressUpdate.UpdateOneofCase.Progress:
                        {
                            CleanProgress = update.Progress;
                            break;
                        }
                        case BrowserCleanProgressUpdate.UpdateOneofCase.Summary:
                        {
                            CleanProgress = 1;
                            _removalSummary = update.Summary;
                            break;
                        }
                    }
                }
            });

            // The rate-us window appears only when at least one cookie or history item was
            // actually deleted.
            if (_removalSummary?.CookieDeleteSuccessCount > 0 || _removalSummary?.HistoryDeleteSuccessCount > 0)
            {
                _mainWindowViewModel.ShowRateUsWindow(false, false, ReviewAppSource.BrowserClean);
            }
        }
        catch (Exception e)
        {
            Log.Exception(LogCat, e, AnalyticsTags.EXCEPTION_ERROR);
        }
        // Without a streamed summary an empty one is used, so counts read as zero but the page
        // still switches to its cleaned wording.
        _removalSummary ??= new BrowserCleanSummary();

        _overviewSummary.Actioned = true;
        _overviewSummary.RemovedAllCount = _removalSummary.CookieDeleteSuccessCount + _removalSummary.HistoryDeleteSuccessCount;
        // When the upsell window opens, the flow moves to the next scanner straight away.
        _isShowingUpsellWindow = ShowUpsellWindow();
        HasFinishedRemoving = true;
        IsRemoving = false;
        OnPropertyChanged(nameof(HeaderText), nameof(MessageText), nameof(UpsellBannerNextText), nameof(CompletedProgressText));
        if (_isShowingUpsellWindow)
        {
            GoToNextScanner();
        }
    }

    private void GoToNextScanner()
    {
        // Analytics are tracked before the flag is forced true, so skipping without removing sends
        // nothing; afterwards this page counts as finished either way.
        AnalyticsTrack(HasFinishedRemoving);
        HasFinishedRemoving = true;
        GoToNextScannerResults?.Invoke(this);
    }

    #endregion
}
