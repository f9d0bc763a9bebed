/*
 * Inbox entry view model for an on-demand antivirus scan that has completed or been stopped. The
 * message's ViewId decides whether the scan counts as completed, stopped and scheduled. The
 * OnDemandScanData payload fills the title and the detail rows. A single banner kind is chosen at
 * construction from account state and scan type. The icon, text, button text and click action are
 * each keyed on it, and BannerClick dispatches on it. InvalidateLocale re-notifies the translated
 * properties and re-translates every detail row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using GUI.Model;
using GUI.Util;
using GUI.View.Inbox.Messages;
using GUI.ViewModel.Navigation;
using Ipc.Protos.Antivirus;
using Ipc.Protos.Inbox;
using Ipc.Protos.Inbox.Model;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Inbox.Messages;

public class OnDemandScanDoneViewModel : NavigationBarFlyoutMenuItemInboxEntryViewModel, IInboxMessageBanner
{
    /// <summary>
    /// Banner kinds for the message; None hides the banner, and its icon, text and button text come
    /// out as null.
    /// </summary>
    public enum OnDemandScanDoneBanner
    {
        None,
        Stopped,
        Upgrade,
        UpgradeTrialEnding,
        SetupSchedule,
    }

    /// <summary>
    /// Starts at None, the enum's default, until the constructor assigns the result of
    /// GetBannerType.
    /// </summary>
    private OnDemandScanDoneBanner _bannerType;

    private readonly MainWindowViewModel _mainWindowViewModel;

    public OnDemandScanData ViewData { get; }
    public ITranslatable MessageTitle => IsCompleted ? ViewData.ScanType.InboxTitleNameComplete(IsScheduled) : ViewData.ScanType.InboxTitleNameStopped(IsScheduled);
    /// <summary>
    /// Setting the same value returns early without raising notifications. A change notifies every
    /// banner property, because they are all computed from this value.
    /// </summary>
    public OnDemandScanDoneBanner BannerType
    {
        get => _bannerType;
        set
        {
            if(_bannerType == value)
                return;

            _bannerType = value;

            OnPropertyChanged(nameof(ShowBanner));
            OnPropertyChanged(nameof(BannerText));
            OnPropertyChanged(nameof(BannerIcon));
            OnPropertyChanged(nameof(BannerButtonText));
            OnPropertyChanged(nameof(BannerCommand));
        }
    }

    public bool ShowBanner => BannerType != OnDemandScanDoneBanner.None;
    public string BannerIcon => BannerType switch
    {
        OnDemandScanDoneBanner.Stopped => "SVG/Generated/Inbox/Alert.svg",
        OnDemandScanDoneBanner.Upgrade => "SVG/Generated/Inbox/Upgrade.svg",
        OnDemandScanDoneBanner.UpgradeTrialEnding => "SVG/Generated/Inbox/Abe.svg",
        OnDemandScanDoneBanner.SetupSchedule => "SVG/Generated/SideBar/SearchGear.svg",
        _ => default,
    };
    /// <summary>
    /// The guarded Upgrade arm must stay above the plain Upgrade arm, or the trial wording could
    /// never be chosen. IsEvaluationTrial is read each time the text is read, not when the banner
    /// was picked.
    /// </summary>
    public ITranslatable BannerText => BannerType switch
    {
        OnDemandScanDoneBanner.Stopped => L._I("Scheduled scans won't be able to run unless you grant Antivirus permission in System Settings. They will skip until you do so manually," + Environment.NewLine + "or if the computer restarts."),
        OnDemandScanDoneBanner.Upgrade when ServiceState.Account.IsEvaluationTrial => L._I("Upgrade to Pro to continue scheduled scans"),
        OnDemandScanDoneBanner.Upgrade => L._I("Upgrade to schedule scans"),
        OnDemandScanDoneBanner.UpgradeTrialEnding => L._I("You'll need to upgrade to protect this Mac once your trial ends."),
        OnDemandScanDoneBanner.SetupSchedule => L._I("Stay protected in the future with recurring scans"),
        _ => default
    };
    /// <summary>
    /// Both upgrade banners share the same button label.
    /// </summary>
    public ITranslatable BannerButtonText => BannerType switch
    {
        OnDemandScanDoneBanner.Stopped => L._I("Start Scan"),
        OnDemandScanDoneBanner.Upgrade or OnDemandScanDoneBanner.UpgradeTrialEnding => L._I("Upgrade"),
        OnDemandScanDoneBanner.SetupSchedule => L._I("Set up"),
        _ => default
    };
    public ICommand BannerCommand { get; }

    public List<InboxDataPoint> Data { get; }

    /// <summary>
    /// True only for the eight complete view ids. Any other id, stopped ones included, gives the
    /// stopped title in MessageTitle.
    /// </summary>
    private bool IsCompleted => _message.ViewId is InboxMessageType.OnDemandScanCompleteSystem
                                               or InboxMessageType.OnDemandScanCompleteQuick
                                               or InboxMessageType.OnDemandScanCompleteCustomFile
                                               or InboxMessageType.OnDemandScanCompleteCustomFolder
                                               or InboxMessageType.OnDemandScanCompleteScheduledSystem
                                               or InboxMessageType.OnDemandScanCompleteScheduledQuick
                                               or InboxMessageType.OnDemandScanCompleteScheduledCustomFile
                                               or InboxMessageType.OnDemandScanCompleteScheduledCustomFolder;
    /// <summary>
    /// Covers both completed and stopped scheduled scans. For example,
    /// OnDemandScanStoppedScheduledQuick gives IsScheduled true, IsStopped true and IsCompleted
    /// false.
    /// </summary>
    private bool IsScheduled => _message.ViewId is InboxMessageType.OnDemandScanCompleteScheduledSystem
                                                or InboxMessageType.OnDemandScanCompleteScheduledQuick
                                                or InboxMessageType.OnDemandScanCompleteScheduledCustomFile
                                                or InboxMessageType.OnDemandScanCompleteScheduledCustomFolder   
                                                or InboxMessageType.OnDemandScanStoppedScheduledSystem
                                                or InboxMessageType.OnDemandScanStoppedScheduledQuick
                                                or InboxMessageType.OnDemandScanStoppedScheduledCustomFile
                                                or InboxMessageType.OnDemandScanStoppedScheduledCustomFolder;

    /// <summary>
    /// True only for the eight stopped view ids, scheduled or not. It chooses the label of the
    /// end-time row and takes part in picking the banner.
    /// </summary>
    private bool IsStopped => _message.ViewId is InboxMessageType.OnDemandScanStoppedSystem
                                              or InboxMessageType.OnDemandScanStoppedQuick
                                              or InboxMessageType.OnDemandScanStoppedCustomFile
                                              or InboxMessageType.OnDemandScanStoppedCustomFolder
                                              or InboxMessageType.OnDemandScanStoppedScheduledSystem
                                              or InboxMessageType.OnDemandScanStoppedScheduledQuick
                                              or InboxMessageType.OnDemandScanStoppedScheduledCustomFile
                                              or InboxMessageType.OnDemandScanStoppedScheduledCustomFolder;
    public OnDemandScanDoneViewModel(InboxMessage message, Action<InboxMessage> markAsReadCallback, MainWindowViewModel mainWindowViewModel) 
        : base(message, markAsReadCallback, "Scans")
    {
        _mainWindowViewModel = mainWindowViewModel;

        View = new LazyUI(() => new OnDemandScanDone { DataContext = this });

        // Must be assigned before Data and GetBannerType, because both read the scan data.
        ViewData = message.GetViewData<OnDemandScanData>();

        // The row list is fixed at construction. The elapsed-time row takes a lambda, so its text
        // is built from ScanDurationSeconds when evaluated. The counts use the n0 format, which
        // gives 12345 as "12,345" under an English culture.
        Data = [
            new InboxDataPoint(L._I("Time of scan"), ViewData.ScanType.ScanTypeName(IsScheduled)),
            new InboxDataPoint(L._I("Date scan started"), ViewData.ScanStarted),
            new InboxDataPoint(IsStopped ? L._I("Time scan stopped") : L._I("Date scan ended"), ViewData.ScanCompleted),
            new InboxDataPoint(L._I("Time elapsed"), () => InboxTimestampHelper.DurationText(ViewData.ScanDurationSeconds)),
            new InboxDataPoint(L._I("Number of files scanned"), $"{ViewData.FilesScanned:n0}"),
            new InboxDataPoint(L._I("Number of threats found"), $"{ViewData.DetectionCount:n0}"),
        ];

        // BannerType is assigned through its setter. If GetBannerType returns None, the value is
        // unchanged and no notifications are raised.
        BannerType = GetBannerType();
        BannerCommand = new RelayCommand(BannerClick);
    }

    /// <summary>
    /// Picks one banner in priority order: an ending evaluation trial, then an unpaid account, then
    /// a stopped scan whose type is not a custom scan, then an unscheduled CustomUi scan, and
    /// otherwise None. For example, a paid account whose stopped scheduled scan type is not custom
    /// gets Stopped. A paid account with a completed manual CustomUi scan gets SetupSchedule.
    /// </summary>
    private OnDemandScanDoneBanner GetBannerType()
    {
        if(ServiceState.Account.IsEvaluationTrial && ServiceState.Account.IsEvaluationTrialEnding)
            return OnDemandScanDoneBanner.UpgradeTrialEnding;

        if(!ServiceState.Account.IsPaid)
            return OnDemandScanDoneBanner.Upgrade;

        if(IsStopped && !ViewData.ScanType.IsCustomScan())
            return OnDemandScanDoneBanner.Stopped;

        if(!IsScheduled && ViewData.ScanType == OnDemandScanType.CustomUi)
            return OnDemandScanDoneBanner.SetupSchedule;

        return OnDemandScanDoneBanner.None;
    }

    /// <summary>
    /// Dispatches on the banner chosen at construction. None matches no case and does nothing.
    /// </summary>
    private void BannerClick(object parameter)
    {
        switch (BannerType)
        {
            // Restarts the same scan type with confirmation. The metric is skipped and the
            // analytics view name is passed on.
            case OnDemandScanDoneBanner.Stopped when !ViewData.ScanType.IsCustomScan():
                _mainWindowViewModel.StartAntivirusScan(ViewData.ScanType, hasConfirmation: true, AnalyticsViewName, skipMetric: true, skipSafeZoneSelection: false);
                break;
            case OnDemandScanDoneBanner.Upgrade or OnDemandScanDoneBanner.UpgradeTrialEnding:
                WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.UPGRADE, AnalyticsViewName, "Upgraded From", null), SS_URL_ORIGIN.NOT_SPECIFIED, SS_URL_ACTION.NONE);
                break;
            case OnDemandScanDoneBanner.SetupSchedule:
                // Navigates to the scan schedule flyout in settings so the user can set up
                // recurring scans.
                _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.SettingsViewModel,_mainWindowViewModel.SettingsViewModel.ScanScheduleFlyoutMenuViewModel);
                break;
        }
    }

    /// <summary>
    /// Besides the base behaviour, it re-notifies the banner texts and the analytics view name and
    /// has each detail row re-translate its label and value.
    /// </summary>
    public override void InvalidateLocale()
    {
        base.InvalidateLocale();

        OnPropertyChanged(new[]
        {
            nameof(AnalyticsViewName),
            nameof(BannerText),
            nameof(BannerButtonText)
        });

        Data.ForEach(p => p.InvalidateLocale());
    }
}
