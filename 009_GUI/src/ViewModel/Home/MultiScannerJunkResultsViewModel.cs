/*
 * Backs the junk-cleaner results screen of the multi-scanner flow, where found junk is shown per
 * category, a category's files can be listed, and the categories marked for deletion are removed
 * through a streaming IPC call that reports progress. The removal outcome is kept in
 * _removalSummary, which stays null until removal ends, and the header, message and
 * completed-progress texts all choose their wording by whether it is set. After removal the counts
 * are copied into the shared scan summary, an upsell window may be opened, and events tell the
 * host to move on to the next scanner or return to the overview list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Ipc.Protos;
using Ipc.Protos.JunkCleaner;
using GUI.Shapes;
using GUI.Windows;
using GUI.Model;
using Utilizr;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Globalisation.Extensions;
using Utilizr.WPF.Extension;
using metric_geezer;
using GUI.Util;
using GUI.View.Home;
using GUI.ViewModel.Windows;
using Brand;
using AppMetricSdk.Model;
using HelperClient;
using Grpc.Core;

namespace GUI.ViewModel.Home;

public class MultiScannerJunkResultsViewModel : ParentViewModel, IMultiScannerActionableResultsViewModel
{

    /// <summary>
    /// All four access flags return true, so this screen is allowed under each of these account
    /// states.
    /// </summary>
    public bool AllowedOnFree => true;
    public bool AllowedOnTrial => true;
    public bool AllowedOnExpiredTrial => true;
    public bool AllowedOnExpiredPaid => true;

    private bool _wasUpsellWindowActioned;

    /// <summary>
    /// Set to true only by UpsellUpgrade, and never reset here.
    /// </summary>
    public bool WasUpsellWindowActioned
    {
        get => _wasUpsellWindowActioned;
        private set
        {
            if (_wasUpsellWindowActioned == value)
                return;

            _wasUpsellWindowActioned = value;
            OnPropertyChanged(nameof(WasUpsellWindowActioned));
        }
    }

    /// <summary>
    /// Returns the same summary object that RemoveFiles updates, so whoever reads the overview item
    /// sees Actioned and the removed counts after a cleanup.
    /// </summary>
    public IMultiScannerOverviewItem OverviewItem => _overviewSummary;

    /// <summary>
    /// Null before removal has finished; RemoveFiles assigns an empty summary if the stream ended
    /// without one, so it is never left null after a removal attempt.
    /// </summary>
    private JunkCleanerRemovalSummary? _removalSummary;

    private MultiScannerCompleteWindow? _upsellWindow;

    public ITranslatable HeaderText
    {
        get
        {
            // Before removal the header totals every category in JunkFound: categories with 10 and
            // 5 files give a count of 15, and their sizes are summed the same way before
            // formatting.
            if (_removalSummary == null)
            {
                return L._IP("MultiScanner.ResultsHeader",
                    () => JunkFound.Values.Sum(p => p.TotalFiles),
                    () => L.Args(SwishTextShape.DefaultSwitchCharacter, ByteConverter.ToBytesString(JunkFound.Values.Sum(p => p.TotalSize))));
            }

            return L._("MultiScanner.Junk.ResultsHeaderCompleted",
                () => L.Args(SwishTextShape.DefaultSwitchCharacter));
        }
    }

    public ITranslatable MessageText
    {
        get
        {
            // After removal the message reports the removed count and the formatted removed bytes
            // taken from the summary.
            if (_removalSummary != null)
            {
                return L._IP("MultiScanner.Junk.ResultsMessageCompleted",
                    () => _removalSummary.RemovedCount,
                    () => L.Args(Brand.Config.Instance.BrandDisplayName, ByteConverter.ToBytesString(_removalSummary.RemovedBytes), _removalSummary.RemovedCount));
            }
            return L._("MultiScanner.Common.ItemsReadyForCleanUp");
        }
    }

    private bool _showingReturnButton;

    public bool ShowingReturnButton
    {
        get => _showingReturnButton;
        set
        {
            if (_showingReturnButton == value)
                return;
            _showingReturnButton = value;
            OnPropertyChanged(nameof(ShowingReturnButton));
        }
    }

    public ICommand ResolveButtonCommand { get; }
    public ICommand ViewCommand { get; }

    private ITranslatable? _nextText;

    public ITranslatable? NextText
    {
        get => _nextText;
        set
        {
            if (Equals(_nextText, value))
                return;
            _nextText = value;
            OnPropertyChanged(nameof(NextText));
        }
    }

    public string AnalyticsUniqueName { get; } = Feature.CleanUpJunkFiles.UniqueName;

    public ICommand NextCommand { get; }

    public ITranslatable? NextTextSource { get; } = L._("Common.NextArrow");

    /// <summary>
    /// Null when the screen is reached from the onboarding scan.
    /// </summary>
    public ITranslatable? BackText => _fromOnboardingScan ? null : L._("Common.Back");

    public ICommand ReturnButtonCommand { get; }

    public ITranslatable ResolveButtonText { get; } = L._("Common.CleanUp");

    #region Progress bar properties
    private double _cleanProgress = 0;
    public double CleanProgress
    {
        get => _cleanProgress;
        set
        {
            if (_cleanProgress == value)
                return;

            _cleanProgress = value;
            OnPropertyChanged(nameof(CleanProgress));
        }
    }

    /// <summary>
    /// Null until removal has finished; the upsell variant below uses the same text at a larger
    /// size.
    /// </summary>
    public ITranslatable? CompletedProgressText => GenerateCompletedText(35);

    public LazyUI ResultsUi { get; }

    public Dictionary<JunkCleanerType, JunkCategoryWrapper> JunkFound { get; }

    private bool _isRemoving;
    public bool IsRemoving
    {
        get => _isRemoving;
        set
        {
            if (_isRemoving == value)
                return;
            _isRemoving = value;
            // The derived IsRemovingOrRemovedFinished is notified as well, because it has no
            // setter of its own to raise the change.
            OnPropertyChanged(nameof(IsRemovingOrRemovedFinished));
            OnPropertyChanged(nameof(IsRemoving));
        }
    }

    private bool _hasFinishedRemoving;
    public bool HasFinishedRemoving
    {
        get => _hasFinishedRemoving;
        set
        {
            if (_hasFinishedRemoving == value)
                return;
            _hasFinishedRemoving = value;
            OnPropertyChanged(nameof(IsRemovingOrRemovedFinished));
            OnPropertyChanged(nameof(HasFinishedRemoving));
            OnPropertyChanged(nameof(HasFinishedRemovingOrNoResults));
        }
    }

    public bool IsRemovingOrRemovedFinished => IsRemoving || HasFinishedRemoving;

    /// <summary>
    /// True before any removal when the overview item reports no results.
    /// </summary>
    public bool HasFinishedRemovingOrNoResults => HasFinishedRemoving || OverviewItem.HasResults == false;

    #endregion

    public ITranslatable? CompletedProgressUpsellText => GenerateCompletedText(55);

    public ITranslatable? UpsellBannerPromptTitle { get; } = L._("RealTimeProtection.MultiScanUpgradePrompt.UpsellBannerHeader");

    public ITranslatable? UpsellBannerPromptMessage
    {
        get
        {
            // Accounts that cannot enable real-time protection get the paid-upsell wording; all
            // others get the trial wording.
            if (!ServiceState.Account.CanEnableRealtime)
            {
                return L._("RealTimeProtection.RtpPromptMessages.CleanUpFinishedPaidUpsell", ()
                    => L.Args(Brand.Config.Instance.BrandDisplayName));
            }

            return L._("RealTimeProtection.RtpPromptMessages.CleanUpFinishedTrialUpsell", ()
                => L.Args(Brand.Config.Instance.BrandDisplayName));
        }
    }

    public ITranslatable UpsellBannerButtonText { get; } = L._("RealTimeProtection.MultiScanUpgradePrompt.UpsellBannerButtonText");
    public ICommand UpsellBannerCommand { get; }

    public ITranslatable UpsellBannerNextText { get; } = L._("MultiScanner.UpsellBannerNextWindow");
    public string UpsellBannerIcon { get; } = Icons.Warning;


    public event IMultiScannerActionableResultsViewModel.MultiScannerStateChangeDelegate? ReturnToOverviewList;
    public event IMultiScannerActionableResultsViewModel.MultiScannerStateChangeDelegate? GoToNextScannerResults;

    private readonly MainWindowViewModel _mainWindowViewModel;
    private readonly string _scannerId;
    private readonly bool _fromOnboardingScan;
    private readonly JunkCleanerScanSummary _overviewSummary;
    private bool _actionedAnalyticsTracked;
    /// <summary>
    /// Set by RemoveFiles when the upsell window opened; RemoveFiles has then already advanced to
    /// the next scanner, so NextCommand must not advance again.
    /// </summary>
    private bool _isShowingUpsellWindow;

    public MultiScannerJunkResultsViewModel(MainWindowViewModel mainViewModel, string scannerId, bool fromOnboardingScan, JunkCleanerScanSummary summary, Dictionary<JunkCleanerType, JunkCategoryWrapper> junkFound) : base()
    {
        _mainWindowViewModel = mainViewModel;
        _scannerId = scannerId;
        _fromOnboardingScan = fromOnboardingScan;
        JunkFound = junkFound;
        _overviewSummary = summary;

        // The results view is only built on first use, with this instance as its data context.
        ResultsUi = new LazyUI(()
            => new MultiScannerJunkResults { DataContext = this });

        // The upsell window binds to this instance too, so this command serves both screens: it
        // advances only when no upsell window was shown, then closes that window if one exists.
        NextCommand = new RelayCommand(obj =>
        {
            if (!_isShowingUpsellWindow)
                GoToNextScanner();

            _upsellWindow?.Close();
        });

        ReturnButtonCommand = new RelayCommand(obj =>
        {
            ReturnToOverviewList?.Invoke(this);
        });

        ResolveButtonCommand = new RelayCommand(RemoveFiles);

        ViewCommand = new RelayCommand(ViewFiles);

        UpsellBannerCommand = new RelayCommand(UpsellUpgrade);
    }

    public void InvalidateLocale()
    {
        OnPropertyChanged(
            nameof(HeaderText),
            nameof(MessageText),
            nameof(CompletedProgressText),
            nameof(NextText),
            nameof(ResolveButtonText),
            nameof(UpsellBannerButtonText),
            nameof(CompletedProgressUpsellText),
            nameof(NextTextSource),
            nameof(UpsellBannerPromptTitle),
            nameof(UpsellBannerPromptMessage),
            nameof(UpsellBannerNextText),
            nameof(BackText)
        );

        // Each category wrapper holds its own translated text, so the refresh is passed on to
        // every one of them.
        JunkFound.Values.ForEach(p => p.InvalidateLocale());
    }

    /// <summary>
    /// Sends at most one event per instance, and only when actioned is true; GoToNextScanner passes
    /// HasFinishedRemoving, so skipping the screen without removing sends nothing.
    /// </summary>
    private void AnalyticsTrack(bool actioned)
    {
        if (_actionedAnalyticsTracked || !actioned)
            return;
        _actionedAnalyticsTracked = true;

        var props = new Dictionary<string, object>
        {
            [MpCollectPostRequestEventsInnerProps.OClean.CleanScreen.Onboarding] = _fromOnboardingScan,
            [MpCollectPostRequestEventsInnerProps.OClean.CleanScreen.JunkScen] = !_fromOnboardingScan
        };

        MetricGeezer.Send(p =>
            p.OnBehaviourInteract(
                ElnetiaAnalyticsModules.Clean,
                ElnetiaAnalyticsBehaviours.JunkFilesCleanUp_Finish,
                ElnetiaAnalyticsSerivces.Clean,
                string.Empty,
                props));
    }

    /// <summary>
    /// Returns null before removal; otherwise the ByteConverter overload fills the number and the
    /// unit through its ref arguments, and both are wrapped in HTML that sets the font size given
    /// by the caller.
    /// </summary>
    private ITranslatable? GenerateCompletedText(int fontSize)
    {
        if (_removalSummary == null)
            return null;

        var files = 0d;
        var byteSize = string.Empty;
        ByteConverter.ToBytesString(_removalSummary.RemovedBytes, ref files, ref byteSize);

        var startHtml = $"<html><body style='font-family:Arca Ultra Regular;font-size:{fontSize}px'>";
        var endHtml = "</body></html>";

        return (startHtml + files + " ( +" + byteSize + " )" + endHtml).WrapAsTranslatable();
    }

    private void ViewFiles(object? parameter = null)
    {
        // The command parameter must be the category wrapper bound in the view; anything else is
        // ignored.
        if (parameter is not JunkCategoryWrapper wrapper)
            return;

        var win = new ListWindow
        {
            TitleText = wrapper.CategoryText,
            MessageText = L._("MultiScanner.JunkFiles.ViewCommonFileMessage", () => L.Args(Brand.Config.Instance.BrandDisplayName)),
            ButtonText = L._("MultiScanner.JunkFiles.ViewCommonFileHideCommon"),
            Column1Header = L._("MultiScanner.Common.FileNameHeader"),
            Column2Header = L._("MultiScanner.Common.FileLocationHeader"),
            Items = wrapper.Files.Select(p => new ListWindowItem(Path.GetFileName(p.File.FilePath), Path.GetDirectoryName(p.File.FilePath))).ToList(),
        };
        WindowClamper.Clamp(win);
        // The list window is modeless, so the results screen stays usable while it is open.
        win.Show(); // Non blocking
    }

    private void UpsellUpgrade(object? parameter = null)
    {
        WasUpsellWindowActioned = true;

        // Onboarding uses a fixed section name; otherwise the name comes from the cleanup flyout
        // menu's analytics view name plus a suffix.
        var sectionName = _fromOnboardingScan
            ? "Clean_Up_Junk_Files_Onboarding"
            : _mainWindowViewModel.HomeViewModel.CleanUpScanFlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName + "_Complete_Banner";

        WebLinks.LoginToWebsiteAsync(new(true, SS_URL.UPGRADE, sectionName, UpgradeReferrer.CleanUpJunkCompleteMultiScan),
            SS_URL_ORIGIN.CLEAN_UP_SCAN_JUNK_FINISHED, SS_URL_ACTION.NONE);

        _upsellWindow?.Close();
    }

    /// <summary>
    /// Returns false without showing anything when the upsell window is disabled or the account is
    /// paid and not expired; otherwise the window is created through the dispatcher and true is
    /// returned.
    /// </summary>
    public bool ShowUpsellWindow()
    {
        if (MultiScannerCompleteWindow.DISABLE_UPSELL_WINDOW)
            return false;

        if (ServiceState.Account.IsPaidAndNotExpired)
            return false;

        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            _upsellWindow = new MultiScannerCompleteWindow()
            {
                DataContext = this,
            };
            _mainWindowViewModel.ShowMultiScannerCompleteUpsellWindow(_upsellWindow, this);
        });

        return true;
    }

    /// <summary>
    /// The command handler starts the removal without awaiting it; failures inside the IPC call are
    /// caught and logged in RemoveFiles.
    /// </summary>
    private void RemoveFiles(object? parameter = null) => _ = RemoveFiles(false);

    public async Task RemoveFiles(bool forceAllowForSdkInstall = false)
    {
        // The restriction check is skipped only when forceAllowForSdkInstall is true.
        if (!forceAllowForSdkInstall && !UserEnvironment.CanPreformRestrictionCheck(this))
        {
            Log.Info(LogCat, "");
            return;
        }

        // Only categories marked as pending deletion are sent; if there are none, an error
        // lightbox is shown and no state changes.
        var removeCategories = JunkFound.Values.Where(p => p.IsDeletePending).Select(p => p.Category).ToList();

        if (!removeCategories.Any())
        {
            _mainWindowViewModel.ShowAdhocErrorLightbox(L._("Scanner.Errors.PlatformDependent.SelectCategoriesHeader"),
                L._("Scanner.Errors.PlatformDependent.SelectCategoriesMessage"),
                null);
            return;
        }

        IsRemoving = true;
        try
        {
            var request = new RemoveScanDetectionsRequest { ScannerId = _scannerId };
            request.DeleteCategories.AddRange(removeCategories);

            // File updates move CleanProgress to the fraction sent by the service; the Summary
            // update sets it to 1.0 and stores the result; any other update case is ignored.
            await IpcClients.InvokeAsync<JunkCleaner.JunkCleanerClient>(async junkCleanerClient =>
            {
                var resp = junkCleanerClient.RemoveScanDetections(request);
                await foreach (var update in resp.ResponseStream.ReadAllAsync())
                {
                    switch (update.UpdateCase)
                    {
                        case JunkCleanerRemoveProgressUpdate.UpdateOneofCase.File:
                            CleanProgress = update.File.ProgressComplete;
                            break;
                        case JunkCleanerRemoveProgressUpdate.UpdateOneofCase.Summary:
                            CleanProgress = 1.0;
                            _removalSummary = update.Summary;
                            break;
                    }
                }
            });

            // The rate-us prompt is shown only on the normal path and only when at least one item
            // was removed.
            if (!forceAllowForSdkInstall)
            {
                if (_removalSummary?.RemovedCount > 0)
                    _mainWindowViewModel.ShowRateUsWindow(reviewAppSource: ReviewAppSource.JunkClean);
            }
        }
        catch (Exception ex)
        {
            // The exception is logged and the method goes on to the completion steps, so the
            // screen does not stay in the removing state.
            Log.Exception(LogCat, ex);
        }

        // A new summary holds zero counts, so a failed or summary-less removal still switches the
        // texts to their completed form.
        _removalSummary ??= new();
        _overviewSummary.Actioned = true;
        _overviewSummary.RemovedCount = _removalSummary.RemovedCount;
        _overviewSummary.RemovedCountBytes = _removalSummary.RemovedBytes;

        // On the forced path the upsell window is never offered.
        _isShowingUpsellWindow = !forceAllowForSdkInstall && ShowUpsellWindow();

        // HasFinishedRemoving is set before IsRemoving is cleared, so IsRemovingOrRemovedFinished
        // does not drop to false between the two assignments.
        HasFinishedRemoving = true;
        IsRemoving = false;

        // These properties depend on _removalSummary, which changed without a setter that could
        // raise their notifications.
        OnPropertyChanged(nameof(HeaderText), nameof(MessageText), nameof(UpsellBannerButtonText), nameof(ShowingReturnButton),
            nameof(CompletedProgressText), nameof(CompletedProgressUpsellText));

        // With the upsell window open the flow moves on at once, and NextCommand later only closes
        // the window.
        if (_isShowingUpsellWindow)
            GoToNextScanner();
    }

    private void GoToNextScanner()
    {
        // HasFinishedRemoving is set to true even when the user skips without removing, after the
        // analytics check has read its previous value.
        AnalyticsTrack(HasFinishedRemoving);
        HasFinishedRemoving = true;
        GoToNextScannerResults?.Invoke(this);
    }
}
