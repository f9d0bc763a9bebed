/*
 * Decides whether and how to raise tray balloons for protection, scan, VPN, troubleshooting and
 * account events, and routes a clicked balloon to a main window view or a web page. Each public
 * method builds an AdhocTrayNotification, a once-only variant or a merge-accounts notification,
 * and hands it to the main window view model's TrayIcon; when TrayIcon is null nothing appears.
 * Most entry points first pass CanShow. CanShow rejects a notification while the app is not ready
 * or is updating, when a paid account has no device licence, or in silent mode with a full-screen
 * app. It then checks the preference for the category. HandleServiceNotifications takes batches of
 * ToastNotification, dispatches them by Id, and click handlers switch views and focus the window
 * through the application dispatcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using Ipc.Protos.Antivirus;
using Ipc.Protos.SSApp;
using static Ipc.Protos.SSApp.SSApp;
using Google.Protobuf.WellKnownTypes;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF.Extension;
using GUI.Shapes;
using GUI.View.Notifications;
using GUI.ViewModel;
using GUI.ViewModel.Navigation;
using GUI.Model;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Win.FileSystem;

namespace GUI.Util;

/// <summary>
/// Keeps no queue of notifications: each call builds and shows its balloon at once. The only
/// mutable state is the two one-shot flags for realtime and URL scanning changes, plus whatever the
/// view model and ServiceState hold.
/// </summary>
public class NotificationHelper
{
    /// <summary>
    /// Duration in milliseconds for brief status balloons: 5000, so five seconds. Balloons that
    /// carry an action button mostly pass null in this position instead of a number.
    /// </summary>
    private const int         SHORT_DISPLAY_TIME_MS = 5000;
    /// <summary>
    /// Duration in milliseconds for finished-scan results, VPN connect failures and the failed
    /// evaluation balloon: 30000, thirty seconds, six times the short value.
    /// </summary>
    private const int          LONG_DISPLAY_TIME_MS = 30000;
    /// <summary>
    /// Category tag passed to the Log calls in this class. The rejection messages inside CanShow
    /// call Log.Info without it.
    /// </summary>
    private const string                       _logCat = "notification-helper";
    /// <summary>
    /// Set once by the constructor and never replaced. Click handlers mostly test it for null
    /// before use, but CanShow and several lambdas dereference it directly, so the helper expects a
    /// live view model.
    /// </summary>
    private readonly MainWindowViewModel _mainWindowViewModel;

    /// <summary>
    /// Returns true when the user's silent-mode preference is on, or when game mode is enabled in
    /// preferences and the service reports the machine is in game mode. Example: silent off,
    /// EnableGameMode true and IsInGameMode true gives true; EnableGameMode false gives false
    /// whatever IsInGameMode says.
    /// </summary>
    private static bool IsSilentModeEnabled()
    {
        // Starts false so that a failure while reading the game-mode state counts as not gaming
        // rather than as silent.
        var isInGameMode = false;

        // Only the game-mode read is guarded. The silent-mode preference on the return line is
        // read outside the try, so an exception there reaches the caller.
        try
        {
            isInGameMode = ServiceState.UserPreferences.GameMode.EnableGameMode && ServiceState.IsInGameMode;
        }
        catch (Exception e)
        {
            Log.Error(_logCat, "Failed to determine game mode state: {0}", e);
        }

        return ServiceState.UserPreferences.Notifications.SilentModeEnabled || isInGameMode;
    }

    /// <summary>
    /// One-shot flag for RealtimeStateChange. A balloon appears only while this is true or when
    /// forceShow is passed, and the flag is cleared afterwards, so a caller sets it just before a
    /// change it wants announced.
    /// </summary>
    public bool ShowRealtimeNotificationOnce { get; set; }
    /// <summary>
    /// One-shot flag for UrlScanningStateChange, with the same set-then-consume rule as
    /// ShowRealtimeNotificationOnce.
    /// </summary>
    public bool ShowUrlScanningNotificationOnce { get; set; }
    /// <summary>
    /// Read from the view model on every access, so a tray icon assigned after construction is
    /// picked up. While it is null, every ?.ShowCustomBalloon call in this class does nothing.
    /// </summary>
    private TrayIcon? TrayIcon => _mainWindowViewModel.TrayIcon;

    /// <summary>
    /// Stores the view model that supplies TrayIcon, readiness and update state, full-screen
    /// detection and the views and flyouts that click handlers navigate to.
    /// </summary>
    public NotificationHelper(MainWindowViewModel mainWindowViewModel)
    {
        _mainWindowViewModel = mainWindowViewModel;
    }

    /// <summary>
    /// Shows the realtime enabled or disabled balloon at most once per arming of
    /// ShowRealtimeNotificationOnce. Example: flag true and isEnabled false shows the disabled
    /// balloon and clears the flag; a second call with forceShow false then returns at once, while
    /// forceShow true shows again.
    /// </summary>
    public void RealtimeStateChange(bool isEnabled, bool forceShow = false)
    {
        if (!this.ShowRealtimeNotificationOnce && !forceShow)
        {
            return;
        }

        // Cleared before showing, on forced calls too, so a forced balloon also uses up a pending
        // one-shot.
        this.ShowRealtimeNotificationOnce = false;

        if (isEnabled)
        {
            RealtimeEnabled();
        }
        else
        {
            RealtimeDisabled();
        }
    }

    /// <summary>
    /// Not gated by CanShow, silent mode or any preference; it appears whenever a tray icon exists.
    /// Red text, slide-in, five seconds, no click action. The parameter is not read.
    /// </summary>
    public void RealtimeDisabled(object? parameter = null)
    {
        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.REALTIME_SCANNING_DISABLED,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: UserAnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("VPN_DISCONNECTED_TITLE", () => L.Args(SwishTextShape.DefaultSwitchCharacter)),
                translation2: L._I("FP_STATUS_TOOLTIP_DISABLED", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)),
                swishTextColour: SwishTextColour.Red
            ),
            PopupAnimation.Slide,
            SHORT_DISPLAY_TIME_MS,
            false
        );
    }

    /// <summary>
    /// Green counterpart of RealtimeDisabled, with the same lack of gating, the same five-second
    /// duration and no click action.
    /// </summary>
    public void RealtimeEnabled(object? parameter = null)
    {
        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.REALTIME_SCANNING_ENABLED,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: UserAnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("VPN_CONNECTED_TITLE", () => L.Args(SwishTextShape.DefaultSwitchCharacter)),
                translation2: L._I("FP_STATUS_TOOLTIP_ACTIVE", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)),
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            SHORT_DISPLAY_TIME_MS,
            false
        );
    }

    /// <summary>
    /// Same one-shot logic as RealtimeStateChange, driven by ShowUrlScanningNotificationOnce and
    /// showing the web shield balloons instead.
    /// </summary>
    public void UrlScanningStateChange(bool isEnabled, bool forceShow = false)
    {
        if (!this.ShowUrlScanningNotificationOnce && !forceShow)
        {
            return;
        }

        // Cleared even when forceShow bypassed the check, matching the realtime variant.
        this.ShowUrlScanningNotificationOnce = false;

        if (isEnabled)
        {
            WebShieldEnabled();
        }
        else
        {
            WebShieldDisabled();
        }
    }

    /// <summary>
    /// Red web shield balloon shown for five seconds regardless of CanShow, silent mode or
    /// preferences.
    /// </summary>
    public void WebShieldDisabled(object? parameter = null)
    {
        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.WEB_SHIELD_DISABLED,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: UserAnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("WEBSHIELD_DISABLED_TITLE", () => L.Args(SwishTextShape.DefaultSwitchCharacter)),
                translation2: L._I("WEBSHIELD_TOOLTIP_DISABLED", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)),
                swishTextColour: SwishTextColour.Red
            ),
            PopupAnimation.Slide,
            SHORT_DISPLAY_TIME_MS,
            false
        );
    }

    /// <summary>
    /// Green web shield balloon with the same ungated five-second display as WebShieldDisabled.
    /// </summary>
    public void WebShieldEnabled(object? parameter = null)
    {
        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.WEB_SHIELD_ENABLED,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: UserAnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("WEBSHIELD_ENABLED_TITLE", () => L.Args(SwishTextShape.DefaultSwitchCharacter)),
                translation2: L._I("WEBSHIELD_TOOLTIP_ENABLED", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)),
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            SHORT_DISPLAY_TIME_MS,
            false
        );
    }

    /// <summary>
    /// Checks only IsSilentModeEnabled, not CanShow, so readiness, update, licence and preference
    /// gates do not apply, and silent mode stops it even with no full-screen app.
    /// otherFileBlockCount picks the body: 0 or less uses "VP_TOOLTIP_BLOCK_DETAIL_SINGLE_NOTIFY"
    /// with brand and fileName; 3 uses the L._IP pair with count 3 and brand, fileName and 3 as
    /// arguments.
    /// </summary>
    public void FileBlocked(string fileName, int otherFileBlockCount = 0)
    {
        if (IsSilentModeEnabled())
        {
            return;
        }

        if (otherFileBlockCount <= 0)
        {
            L._("VP_TOOLTIP_BLOCK_DETAIL_SINGLE_NOTIFY", Loadable<Brand.Config>.Instance.BrandDisplayName, fileName);
        }
        else
        {
            L._P("VP_TOOLTIP_BLOCK_DETAIL_MULTIPLE_NOTIFY", "VP_TOOLTIP_BLOCK_DETAIL_MULTIPLE_NOTIFY_S", otherFileBlockCount, Loadable<Brand.Config>.Instance.BrandDisplayName, fileName, otherFileBlockCount);
        }
        // Clicking runs HandleFileBlocked, which opens the home view at the virus vault flyout.
        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.FILE_DOWNLOAD_BLOCKED_DESKTOP_ALERT,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: UserAnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("VP_TOOLTIP_BLOCK_SUMMARY"),
                translation2: otherFileBlockCount <= 0
                    ? L._I("VP_TOOLTIP_BLOCK_DETAIL_SINGLE_NOTIFY", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName, fileName))
                    : L._IP("VP_TOOLTIP_BLOCK_DETAIL_MULTIPLE_NOTIFY", "VP_TOOLTIP_BLOCK_DETAIL_MULTIPLE_NOTIFY_S", () => otherFileBlockCount, () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName, fileName, otherFileBlockCount)),
                onClick: HandleFileBlocked,
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            SHORT_DISPLAY_TIME_MS,
            false
        );
    }

    /// <summary>
    /// Runs on a blocked-file balloon click. It switches to the home view with the virus vault
    /// flyout, then opens and focuses the main window; both steps are queued through
    /// Application.Current.Dispatcher.SafeInvoke.
    /// </summary>
    private void HandleFileBlocked()
    {
        // Returns without effect when no view model is present, so the click then does nothing.
        if (_mainWindowViewModel == null)
        {
            return;
        }

        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.HomeViewModel, _mainWindowViewModel.HomeViewModel.VirusVaultFlyoutMenuViewModel);
            _mainWindowViewModel.OpenWindowAndBringIntoFocus();
        });
    }

    /// <summary>
    /// Switches to the settings view at the allow-list flyout, then opens and focuses the main
    /// window, both through the dispatcher.
    /// </summary>
    private void HandleUrlBlocked()
    {
        if (_mainWindowViewModel == null)
        {
            return;
        }

        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.SettingsViewModel, _mainWindowViewModel.SettingsViewModel.AllowListFlyoutMenuViewModel);
            _mainWindowViewModel.OpenWindowAndBringIntoFocus();
        });
    }

    /// <summary>
    /// Target of the view button on scan-finished balloons that resolved at least one file: home
    /// view with the antivirus scan flyout, then focus.
    /// </summary>
    private void ShowOnDemandScanResults()
    {
        if (_mainWindowViewModel == null)
        {
            return;
        }

        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.HomeViewModel, _mainWindowViewModel.HomeViewModel.AntivirusScanFlyoutMenuViewModel);
            _mainWindowViewModel.OpenWindowAndBringIntoFocus();
        });
    }
    
    /// <summary>
    /// Target of the view button on the clean-up finished balloon: home view with the clean-up scan
    /// flyout, then focus.
    /// </summary>
    private void ShowCleanUpScanResults()
    {
        if (_mainWindowViewModel == null)
        {
            return;
        }

        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            _mainWindowViewModel.UpdateView(true, 
                                            _mainWindowViewModel.HomeViewModel, 
                                            _mainWindowViewModel.HomeViewModel.CleanUpScanFlyoutMenuViewModel);
            _mainWindowViewModel.OpenWindowAndBringIntoFocus();
        });
    }

    /// <summary>
    /// Gated by silent mode only, like FileBlocked. isTrialVersion switches every varying field.
    /// True gives the upgrade title, the trial message, an upgrade button and a null duration.
    /// False gives the block title, the domain wrapped with WrapAsTranslatable, no button and five
    /// seconds.
    /// </summary>
    public void WebsiteBlocked(string domain, bool isTrialVersion)
    {
        if (IsSilentModeEnabled())
        {
            return;
        }

        // onClick is attached in both branches, so a non-trial balloon also opens the upgrade
        // login link when clicked.
        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.WEBSITE_BLOCKED,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: UserAnalyticsHelper.USER_BALLOON_NATIVE,
                title: isTrialVersion ? L._I("BALLOON_TITLE_UPGRADE_TO_BLOCK") : L._I("WEBBLOCK_BLOCKED_TITLE", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName, SwishTextShape.DefaultSwitchCharacter)),
                translation2: isTrialVersion ? L._I("BALLOON_TEXT_TRIAL_BLOCKED_MESSAGE", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)) : domain.WrapAsTranslatable(),
                buttonText: isTrialVersion ? L._I("BUTTON_UPGRADE_REQUIRED_TEXT") : null,
                onClick: () => WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.UPGRADE, UserAnalyticsHelper.REAL_PROTECTION_BALLOON, AnalyticsHelper.BALLOON_TEXT_UPGRADE_TO_BLOCK)),
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            isTrialVersion ? null : SHORT_DISPLAY_TIME_MS,
            false
        );
    }

    /// <summary>
    /// Gated on the OnDemandScans category, which CanShow ties to the AvStartFinishScanEnabled
    /// preference. isScheduled chooses the scheduled-scan strings over the clean-up strings for
    /// both title and body.
    /// </summary>
    public void CleanUpScanStarted(bool isScheduled = false)
    {
        if (!CanShow(NotificationCategory.OnDemandScans))
        {
            return;
        }

        // Both choices take the brand display name as their only argument, so only the string name
        // differs.
        var translation2 = isScheduled ? L._I("SCAN_NOTIFICATION_START", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)) : 
                                         L._I("SCAN_NOTIFICATION_CLEANUP_START", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));
        
        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.CLEANUP_SCAN_STARTED_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: UserAnalyticsHelper.USER_BALLOON_NATIVE,
                title: isScheduled ? L._I("SCHEDULED_SCAN_NOTIFICATION_TITLE") : L._I("SCAN_NOTIFICATION_CLEANUP_TITLE"),
                translation2: translation2,
                buttonText: null,
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            SHORT_DISPLAY_TIME_MS,
            false
        );
    }

    /// <summary>
    /// Same gate and string choice as CleanUpScanStarted, but it adds a view button that opens the
    /// clean-up results and passes a null duration instead of five seconds.
    /// </summary>
    public void CleanUpScanFinished(bool isScheduled = false)
    {
        if (!CanShow(NotificationCategory.OnDemandScans))
        {
            return;
        }

        var translation2 = isScheduled ? L._I("SCAN_NOTIFICATION_FINISH", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)) :
                               L._I("SCAN_NOTIFICATION_CLEANUP_FINISH", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.CLEANUP_SCAN_FINISHED_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: UserAnalyticsHelper.USER_BALLOON_NATIVE,
                title: isScheduled ? L._I("SCHEDULED_SCAN_NOTIFICATION_TITLE") : L._I("SCAN_NOTIFICATION_CLEANUP_TITLE"),
                translation2: translation2,
                buttonText: L._I("BUTTON_VIEW_TEXT"),
                onClick: ShowCleanUpScanResults,
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// Gated on OnDemandScans. isScheduled also changes the user analytics source: scheduled scans
    /// report USER_BALLOON_NATIVE, user-started ones USER_INITIATED_BALLOON_NATIIVE. The body names
    /// the scan through OnDemandScanTypeEx.ToFriendlyString(scanType, isScheduled).
    /// </summary>
    public void OnDemandScanStarted(OnDemandScanType scanType, bool isScheduled = false)
    {
        if (!CanShow(NotificationCategory.OnDemandScans))
        {
            return;
        }
        
        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.MALWARE_SCAN_STARTED_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: isScheduled ? UserAnalyticsHelper.USER_BALLOON_NATIVE : UserAnalyticsHelper.USER_INITIATED_BALLOON_NATIIVE,
                title: isScheduled ? L._I("SCHEDULED_SCAN_NOTIFICATION_TITLE") : L._I("SCAN_NOTIFICATION_SCANNER_TITLE"),
                translation2: L._I("SCAN_NOTIFICATION_SCANNER_START", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName, OnDemandScanTypeEx.ToFriendlyString(scanType, isScheduled).Translation)),
                buttonText: null,
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            SHORT_DISPLAY_TIME_MS,
            false
        );
    }

    /// <summary>
    /// Picks one of three balloons from filesResolved and resolvedAction and shows it for thirty
    /// seconds. Example: filesResolved 2 with Quarantine gives the removed title and the removed
    /// L._IP text for 2, plus a view button. 2 with any other action gives the identified variants.
    /// 0 gives the nothing-found balloon with no button.
    /// </summary>
    public void OnDemandScanFinished(OnDemandScanType scanType, VirusDetectedAction resolvedAction, int filesResolved = 0, bool isScheduled = false)
    {
        if (!CanShow(NotificationCategory.OnDemandScans))
        {
            return;
        }
        
        var analyticsName = AnalyticsHelper.MALWARE_SCAN_FINISHED_NOTIFICATION;
        // Attached to both branches. It records the scan type as its enum name in lower case, the
        // resolved count and whether the scan was scheduled.
        var analyticsData = new Dictionary<string, object?>
        {
            { AnalyticsHelper.SCAN_TYPE_KEY , scanType.ToString().ToLowerInvariant() },
            { AnalyticsHelper.ITEMS_RESOLVED_KEY , filesResolved },
            { AnalyticsHelper.IS_SCHEDULED_KEY , isScheduled }
        };

        // Only strictly positive counts take this branch; 0, the default, and any negative value
        // fall to the nothing-found balloon.
        if (filesResolved > 0)
        {
            TrayIcon?.ShowCustomBalloon(
                new AdhocTrayNotification(
                    analyticsName: analyticsName,
                    machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                    userName: UserAnalyticsHelper.USER_BALLOON_NATIVE,
                    title: resolvedAction == VirusDetectedAction.Quarantine ? L._I("SCAN_COMPLETE_REMOVED", () => L.Args(SwishTextShape.DefaultSwitchCharacter)) : L._I("SCAN_COMPLETE_LEFT", () => L.Args(SwishTextShape.DefaultSwitchCharacter)),
                    translation2: resolvedAction == VirusDetectedAction.Quarantine ? L._IP("SCAN_COMPLETE_STATUS_TEXT_REMOVED", "SCAN_COMPLETE_STATUS_TEXT_REMOVED_S", () => filesResolved, () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName, OnDemandScanTypeEx.ToFriendlyString(scanType, isScheduled).Translation, filesResolved)) : L._IP("SCAN_COMPLETE_STATUS_TEXT_IDENTIFIED", "SCAN_COMPLETE_STATUS_TEXT_IDENTIFIED_S", () => filesResolved, () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName, OnDemandScanTypeEx.ToFriendlyString(scanType, isScheduled).Translation, filesResolved)),
                    buttonText: L._I("BUTTON_VIEW_TEXT"),
                    onClick: ShowOnDemandScanResults,
                    swishTextColour: SwishTextColour.Green,
                    analyticsData: analyticsData
                ),
                PopupAnimation.Slide,
                LONG_DISPLAY_TIME_MS,
                false
            );
        }
        else
        {
            // No button or click action when nothing was resolved; the body still names the scan
            // type through ToFriendlyString.
            TrayIcon?.ShowCustomBalloon(
                new AdhocTrayNotification(
                    analyticsName: analyticsName,
                    machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                    userName: UserAnalyticsHelper.USER_BALLOON_NATIVE,
                    title: L._I("SCAN_COMPLETE_FOUND_NOTHING", () => L.Args(SwishTextShape.DefaultSwitchCharacter)),
                    translation2: L._I("SCAN_COMPLETE_NOTHING_STATUS_TEXT", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName, OnDemandScanTypeEx.ToFriendlyString(scanType, isScheduled).Translation)),
                    swishTextColour: SwishTextColour.Green,
                    analyticsData: analyticsData
                ),
                PopupAnimation.Slide,
                LONG_DISPLAY_TIME_MS,
                false
            );
        }
    }

    /// <summary>
    /// Not gated by CanShow or silent mode. The balloon is built inside
    /// Application.Current.Dispatcher.SafeInvoke rather than directly on the calling thread, and it
    /// shows for five seconds.
    /// </summary>
    public void GenerateTroubleshootingDataStarting(object? parameter = null)
    {
        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            TrayIcon?.ShowCustomBalloon(
                new AdhocTrayNotification(
                    analyticsName: AnalyticsHelper.GENERATE_TROUBLESHOOTING_DATA_STARTING_NOTIFICATION,
                    machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                    userName: UserAnalyticsHelper.USER_INITIATED_BALLOON_NATIIVE,
                    title: L._I("SUPPORT_DATA_TROUBLESHOOTING"),
                    translation2: L._I("SUPPORT_GENERATING_DATA", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)),
                    swishTextColour: SwishTextColour.Green
                ),
                PopupAnimation.Slide,
                SHORT_DISPLAY_TIME_MS,
                false
            );
        });
    }

    /// <summary>
    /// Shows only the file name part of file in the body; for example C:\Temp\data.zip shows
    /// data.zip. The button opens Explorer on the file's folder with that file selected, and the
    /// balloon has a null duration.
    /// </summary>
    public void GenerateTroubleshootingDataComplete(string file)
    {
        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            TrayIcon?.ShowCustomBalloon(
                new AdhocTrayNotification(
                    analyticsName: AnalyticsHelper.GENERATE_TROUBLESHOOTING_DATA_COMPLETED_NOTIFICATION,
                    machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                    userName: UserAnalyticsHelper.USER_BALLOON_NATIVE,
                    title: L._I("SUPPORT_DATA_TROUBLESHOOTING"),
                    translation2: L._I("SUPPORT_FILE_GENERATED", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName, Path.GetFileName(file))),
                    buttonText: L._I("SUPPORT_SHOW_GENERATED_FILE"),
                    onClick: () =>
                    {
                        // Errors from the folder lookup or the Explorer call are logged, and the
                        // click then does nothing more, so a moved or deleted file does not throw
                        // out of the balloon callback.
                        try
                        {
                            PathHelper.ShowItemsInExplorer(PathHelper.GetDirectoryName(file), new[] { file });
                        }
                        catch (Exception ex)
                        {
                            Log.Exception(_logCat, ex);
                        }
                    },
                    swishTextColour: SwishTextColour.Green
                ),
                PopupAnimation.Slide,
                null,
                false
            );
        });
    }

    /// <summary>
    /// Same dispatcher routing and title as the other troubleshooting balloons, with no button and
    /// a null duration.
    /// </summary>
    public void GenerateTroubleshootingDataFailure(object? parameter = null)
    {
        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            TrayIcon?.ShowCustomBalloon(
                new AdhocTrayNotification(
                    analyticsName: AnalyticsHelper.GENERATE_TROUBLESHOOTING_DATA_FAILED_NOTIFICATION,
                    machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                    userName: UserAnalyticsHelper.USER_BALLOON_NATIVE,
                    title: L._I("SUPPORT_DATA_TROUBLESHOOTING"),
                    translation2: L._I("SUPPORT_GENERATING_DATA_FAILED", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)),
                    swishTextColour: SwishTextColour.Green
                ),
                PopupAnimation.Slide,
                null,
                false
            );
        });
    }

    /// <summary>
    /// Gated on VpnConnections, which follows the VpnEnabled preference. userInitiated chooses the
    /// analytics source, and serverName is the only argument of the message.
    /// </summary>
    public void ShowVpnConnected(string serverName, bool userInitiated)
    {
        if (!CanShow(NotificationCategory.VpnConnections))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.VPN_CONNECTION_SUCCESS_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: userInitiated ? UserAnalyticsHelper.USER_INITIATED_BALLOON_NATIIVE : UserAnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("VPN_CONNECTED_TITLE", () => L.Args(SwishTextShape.DefaultSwitchCharacter)),
                translation2: L._I("VPN_CONNECTED_MESSAGE", () => L.Args(serverName)),
                buttonText: null,
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            SHORT_DISPLAY_TIME_MS,
            false
        );
    }

    /// <summary>
    /// Gated on the Account category, which has no case in CanShow's switch and so reaches the
    /// default true; only the readiness, update, licence and silent-mode gates apply. A null or
    /// empty failureMessage uses "VPN_FAILURE_DESCRIPTION_DEFAULT"; otherwise the message is shown
    /// as given for thirty seconds.
    /// </summary>
    public void ShowVpnConnectFailure(string failureMessage, bool userInitiated)
    {
        if (!CanShow(NotificationCategory.Account))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.VPN_CONNECTION_FAILURE_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: userInitiated ? UserAnalyticsHelper.USER_INITIATED_BALLOON_NATIIVE : UserAnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("VPN_FAILURE_TITLE"),
                translation2: string.IsNullOrEmpty(failureMessage) ? L._I("VPN_FAILURE_DESCRIPTION_DEFAULT") : failureMessage.WrapAsTranslatable(),
                buttonText: null,
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            LONG_DISPLAY_TIME_MS,
            false
        );
    }

    /// <summary>
    /// Chooses between a once-only kill switch warning and the plain disconnected balloon. Example:
    /// showKillswitchWarning true with VpnDisconnectedKillswitchEnabled missing from the shown-once
    /// list gives the warning. The same with the entry present gives the plain balloon.
    /// forceShowKillSwitchVersion true gives the warning whatever else holds.
    /// </summary>
    public void ShowVpnDisconnected(string serverName, bool showKillswitchWarning, bool isUsedInitiated, bool forceShowKillSwitchVersion = false)
    {
        if (!CanShow(NotificationCategory.VpnConnections))
        {
            return;
        }

        // Built once and used as the title of both variants.
        var disconnectedTranslation = L._I("VPN_DISCONNECTED_TITLE", null);

        // Holds whether this warning is already recorded as shown. It stays false if the read
        // below fails, which then leads to the warning variant whenever one is requested.
        var shouldShownKillSwitchNotification = false;
        var onceNotificationType = ShowOnceNotification.VpnDisconnectedKillswitchEnabled;
        
        try
        {
            // Any tests the service's shown-once list for this single enum value.
            shouldShownKillSwitchNotification = ServiceState.UIState.ShownOnceNotifications.Any(p => p == onceNotificationType);
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex, "Failed to read the shown once notifications");
        }
        
        // On the warning path, OnceAdhocTrayNotification receives onceNotificationType, the same
        // value the check above looks for, and the balloon has a null duration.
        if ((showKillswitchWarning && !shouldShownKillSwitchNotification) || forceShowKillSwitchVersion)
        {
            TrayIcon?.ShowCustomBalloon(
                new OnceAdhocTrayNotification(
                    analyticsName: AnalyticsHelper.VPN_DISCONNECTED_NOTIFICATION,
                    analyticsType: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                    analyticsSource: isUsedInitiated ? UserAnalyticsHelper.USER_INITIATED_BALLOON_NATIIVE : UserAnalyticsHelper.USER_BALLOON_NATIVE,
                    onceNotificationType: onceNotificationType,
                    title: disconnectedTranslation,
                    message: L._I("different_detailed_killswitch_message"),
                    primaryButtonText: L._I("dontshow"),
                    secondaryButtonText: L._I("BALLOON_TEXT_SETTINGS"),
                    primaryButtonClick: () =>
                    {
                        // Primary button: the home view at the VPN flyout, then the window is
                        // brought into focus.
                        if (_mainWindowViewModel == null)
                        {
                            return;
                        }

                        Application.Current.Dispatcher.SafeInvoke(() =>
                        {
                            _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.HomeViewModel, _mainWindowViewModel.HomeViewModel.VpnFlyoutMenuViewModel);
                            _mainWindowViewModel.OpenWindowAndBringIntoFocus();
                        });
                    },
                    secondaryButtonClick: () =>
                    {
                        // Secondary button: the settings view at the VPN flyout, then focus.
                        if (_mainWindowViewModel == null)
                        {
                            return;
                        }

                        Application.Current.Dispatcher.SafeInvoke(() =>
                        {
                            _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.SettingsViewModel, _mainWindowViewModel.SettingsViewModel.VpnFlyoutMenuViewModel);
                            _mainWindowViewModel.OpenWindowAndBringIntoFocus();
                        });
                    }
                ),
                PopupAnimation.Slide,
                null,
                false
            );
        }
        else
        {
            // Plain path: an empty or null serverName picks "message-disconnected", otherwise the
            // message that names the server. It shows for five seconds with no button.
            TrayIcon?.ShowCustomBalloon(
                new AdhocTrayNotification(
                    analyticsName: AnalyticsHelper.VPN_DISCONNECTION_SUCCESS_NOTIFICATION,
                    machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                    userName: isUsedInitiated ? UserAnalyticsHelper.USER_INITIATED_BALLOON_NATIIVE : UserAnalyticsHelper.USER_BALLOON_NATIVE,
                    title: disconnectedTranslation,
                    translation2: string.IsNullOrEmpty(serverName) ? L._I("message-disconnected") : L._I("VPN_DISCONNECTED_MESSAGE", () => L.Args(serverName)),
                    buttonText: null,
                    swishTextColour: SwishTextColour.Green
                ),
                PopupAnimation.Slide,
                SHORT_DISPLAY_TIME_MS,
                false
            );
        }
    }

    /// <summary>
    /// Not gated by CanShow. It shows the kill switch startup warning unless
    /// KillswitchEnabledStartup is already in the shown-once list, and forceShow overrides that. A
    /// failed read leaves the flag false, so the warning is shown.
    /// </summary>
    public void ShowVpnKillSwitchEnabledStartupWarning(bool forceShow = false)
    {
        const ShowOnceNotification onceNotificationType = ShowOnceNotification.KillswitchEnabledStartup;
        var shouldShownKillSwitchNotification = false;

        try
        {
            shouldShownKillSwitchNotification = ServiceState.UIState.ShownOnceNotifications.Any(p => p == onceNotificationType);
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex, "Failed to read the shown once notifications");
        }

        // Example: entry present and forceShow false returns here; entry present and forceShow
        // true continues and shows the warning again.
        if (shouldShownKillSwitchNotification && !forceShow)
        {
            return;
        }

        // Buttons match the disconnect warning: the primary opens the home VPN flyout, the
        // secondary the settings VPN flyout. The duration is null.
        TrayIcon?.ShowCustomBalloon(
            new OnceAdhocTrayNotification(
                analyticsName: AnalyticsHelper.VPN_KILL_SWITCH_ENABLED_STARTUP_WARNING,
                analyticsType: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                analyticsSource: UserAnalyticsHelper.USER_BALLOON_NATIVE,
                onceNotificationType: onceNotificationType,
                title: L._I("STARTUP_WARNING_PREVENTING_INTERNET"),
                message: L._I("STARTUP_KILLSWITCH_WARNING_MESSAGE"),
                primaryButtonText: L._I("dontshow"),
                secondaryButtonText: L._I("BALLOON_TEXT_SETTINGS"),
                primaryButtonClick: () =>
                {
                    if (_mainWindowViewModel == null)
                    {
                        return;
                    }

                    Application.Current.Dispatcher.SafeInvoke(() =>
                    {
                        _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.HomeViewModel, _mainWindowViewModel.HomeViewModel.VpnFlyoutMenuViewModel);
                        _mainWindowViewModel.OpenWindowAndBringIntoFocus();
                    });
                },
                secondaryButtonClick: () =>
                {
                    if (_mainWindowViewModel == null)
                    {
                        return;
                    }

                    Application.Current.Dispatcher.SafeInvoke(() =>
                    {
                        _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.SettingsViewModel, _mainWindowViewModel.SettingsViewModel.VpnFlyoutMenuViewModel);
                        _mainWindowViewModel.OpenWindowAndBringIntoFocus();
                    });
                }
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// Not gated by CanShow. discardedChanges picks "BALLOON_CHECK_PM_DISCARD" over
    /// "BALLOON_CHECK_PM". The balloon is built through the dispatcher like the troubleshooting
    /// balloons.
    /// </summary>
    public void ShowPasswordVaultLockWarning(bool discardedChanges)
    {
        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            TrayIcon?.ShowCustomBalloon(
                new AdhocTrayNotification(
                    analyticsName: AnalyticsHelper.PASSWORD_VAULT_AUTO_LOCK_WARNING_NOTIFICATION,
                    machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                    userName: UserAnalyticsHelper.USER_BALLOON_NATIVE,
                    title: L._I("BALLOON_WARNING"),
                    translation2: discardedChanges ? L._I("BALLOON_CHECK_PM_DISCARD") : L._I("BALLOON_CHECK_PM"),
                    buttonText: null,
                    swishTextColour: SwishTextColour.Green
                ),
                PopupAnimation.Slide,
                null,
                false
            );
        });
    }

    /// <summary>
    /// Gated on the notification's own category rather than a fixed one. Orange text, an upgrade
    /// button handled by HandleRealtimeNag, analyticsName2 set to the upgrade button label, and a
    /// null duration.
    /// </summary>
    public void ShowRealtimeNag(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.UPSELL_ANTIVIRUS_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("ANTIVIRUS_PROTECTION_DISABLED_TITLE", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName, SwishTextShape.DefaultSwitchCharacter)),
                translation2: L._I("ANTIVIRUS_PROTECTION_DISABLED_MESSAGE", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)),
                buttonText: L._I("BUTTON_UPGRADE_TEXT"),
                onClick: HandleRealtimeNag,
                analyticsName2: AnalyticsHelper.BALLOON_TEXT_UPGRADE,
                swishTextColour: SwishTextColour.Orange
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// Opens the upgrade page through the login link with the realtime-nag origin, synchronously
    /// rather than through LoginToWebsiteAsync.
    /// </summary>
    private void HandleRealtimeNag()
    {
        WebLinks.LoginToWebsite(new WebAnalyticsInfo(true, SS_URL.UPGRADE, AnalyticsHelper.REAL_PROTECTION_UPSELL_BALLOON, AnalyticsHelper.BALLOON_TEXT_UPGRADE), SS_URL_ORIGIN.NATIVE_NOTIFICATION_REALTIME_NAG);
    }

    /// <summary>
    /// Gated on the notification's category; the upgrade button runs HandleUpgradeNag and the
    /// balloon has a null duration.
    /// </summary>
    public void ShowUpgradeNag(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.PAYMENT_REQUIRED_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("INITIAL_ACTIVATION_MESSAGE", () => L.Args(SwishTextShape.DefaultSwitchCharacter)),
                translation2: L._I("BALLOON_TEXT_DISABLED_PROTECTION", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)),
                buttonText: L._I("BUTTON_UPGRADE_REQUIRED_TEXT"),
                onClick: HandleUpgradeNag,
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// Opens the upgrade page through the login link with the trial-upgrade-nag origin.
    /// </summary>
    private void HandleUpgradeNag()
    {
        WebLinks.LoginToWebsite(new WebAnalyticsInfo(true, SS_URL.UPGRADE, AnalyticsHelper.PAYMENT_REQUIRED_BALLOON, AnalyticsHelper.BALLOON_TEXT_DISABLED_PROTECTION), SS_URL_ORIGIN.NATIVE_NOTIFICATION_TRIAL_UPGRADE_NAG);
    }

    /// <summary>
    /// Serves both clean-up encouragement IDs. The analytics name comes from
    /// ServiceState.Account.IsPaid when the balloon is shown, not from the Id, so paid and free
    /// accounts are reported separately.
    /// </summary>
    public void ShowFeatureEncouragementCleanup(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: ServiceState.Account.IsPaid ? AnalyticsHelper.PAID_CLEANUP_NOTIFICATION : AnalyticsHelper.UPSELL_CLEANUP_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("CLEANING_SUGGESTION_TITLE"),
                translation2: L._I("different_detailed_antivirus_message"),
                buttonText: L._I("BUTTON_CLEAN_IT_UP_TEXT"),
                onClick: HandleCleanup,
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// Starts the clean-up scan, then switches to its flyout and focuses the window, all in one
    /// dispatcher call.
    /// </summary>
    private void HandleCleanup()
    {
        if (_mainWindowViewModel == null)
        {
            return;
        }

        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            _mainWindowViewModel.HomeViewModel.CleanUpScanFlyoutMenuViewModel.CleanUpScanViewModel.StartScan();
            _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.HomeViewModel, _mainWindowViewModel.HomeViewModel.CleanUpScanFlyoutMenuViewModel);
            _mainWindowViewModel.OpenWindowAndBringIntoFocus();
        });
    }

    /// <summary>
    /// Gated on Marketing, which follows OffersEnabled. Installed and installable add-on counts go
    /// into analytics as strings, maxToasts comes from SuiteState.InstallOutstanding, and the
    /// margin is 194 left and 66 top. The click opens complete-suite setup and focuses the window.
    /// </summary>
    public void ShowCompleteSetupNotification()
    {
        if (!CanShow(NotificationCategory.Marketing))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.COMPLETE_SUITE_SETUP_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("COMPLETE_SETUP_NOTIFICATION_TITLE"),
                translation2: L._I("COMPLETE_SETUP_NOTIFICATION_MESSAGE_3"),
                buttonText: L._I("COMPLETE_SETUP_NOTIFICATION_BUTTON_TEXT_REMIND_LATER"),
                onClick: () =>
                {
                    _mainWindowViewModel?.ShowCompleteSuiteSetup<NavigationBarFlyoutMenuItemViewEntryViewModel>(true, null, null);
                    _mainWindowViewModel?.OpenWindowAndBringIntoFocus();
                },
                analyticsName2: AnalyticsHelper.COMPLETE_SUITE_SETUP_NOTIFICATION_BUTTON_TEXT_REMIND_LATER,
                swishTextColour: SwishTextColour.Green,
                analyticsData: new()
                {
                    { AnalyticsHelper.INSTALLED_ADDONS, $"{SuiteState.InstalledCount}" },
                    { AnalyticsHelper.REQUESTED_ADDONS, $"{SuiteState.InstallableCount}" }
                },
                maxToasts: SuiteState.InstallOutstanding,
                margins: new Thickness(194, 66, 0, 0)
            ),
            PopupAnimation.Slide,
            null,
            false
        );

        
        try
        {
            // Reports to the service that the prompt was shown. The task from InvokeAsync is not
            // awaited here, so this method returns without waiting for the reply.
            IpcClients.InvokeAsync<SSAppClient>(async ssApp => await ssApp.CompleteSetupNotificationShownAsync(new Empty()) );
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e);
        }
    }

    /// <summary>
    /// Handles five statement and round-up IDs. The analytics name is the Id in lower snake case.
    /// Only AccountStatementAvailableAdmin gets the admin title and message and the
    /// UserAnalyticsHelper source; every other Id gets the statement-ready strings and the
    /// AnalyticsHelper source. The click opens the inbox view with no flyout.
    /// </summary>
    public void ShowMonthlyRoundUpReady(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: notification.Id.ToLowerSnakeCase(),
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: notification.Id == NotificationId.AccountStatementAvailableAdmin ? UserAnalyticsHelper.USER_BALLOON_NATIVE : AnalyticsHelper.USER_BALLOON_NATIVE,
                title: notification.Id == NotificationId.AccountStatementAvailableAdmin ? L._I("BILLING_ADMIN_STATEMENT_READY") : L._I("BALLOON_STATEMENT_READY"),
                translation2: notification.Id == NotificationId.AccountStatementAvailableAdmin ? L._I("BILLING_ADMIN_STATEMENT_READY_MSG", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)) : L._I("BALLOON_STATEMENT_READY_MESSAGE", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)),
                buttonText: L._I("COOKIE_CLEANUP_OPEN"),
                onClick: () =>
                {
                    Application.Current.Dispatcher.SafeInvoke(() =>
                    {
                        _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.InboxViewModel, null);
                        _mainWindowViewModel.OpenWindowAndBringIntoFocus();
                    });
                    
                },
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// Also skips when the adblock extension reports installed. A null AdblockExtension makes the
    /// comparison false, so the upsell still shows in that case.
    /// </summary>
    public void ShowUpsellAdblock(ToastNotification notification)
    {
        if (!CanShow(notification.Category) || SuiteState.AdblockExtension?.IsInstalled == true)
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.UPSEll_ADBLOCK_PROTECTION_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("BALLOON_TITLE"),
                translation2: L._I("SS_BALLOON_UPSELL_TEXT", () => L.Args(Loadable<Brand.Config>.Instance.AdblockBrandDisplayName)),
                buttonText: L._I("BUTTON_RUN_ONE_SCAN"),
                onClick: HandleUpsellAdblock,
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// Unlike the scan handlers, this opens and focuses the window before switching to the adblock
    /// flyout.
    /// </summary>
    private void HandleUpsellAdblock()
    {
        if (_mainWindowViewModel == null)
        {
            return;
        }
        
        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            _mainWindowViewModel.OpenWindowAndBringIntoFocus();
            _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.HomeViewModel, _mainWindowViewModel.HomeViewModel.AdblockFlyoutMenuViewModel);
        });
    }

    /// <summary>
    /// Same layout as the adblock upsell, with its own body string and without the
    /// installed-extension check.
    /// </summary>
    public void ShowUpsellIdProtect(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.UPSEll_IDPROTECT_PROTECTION_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("BALLOON_TITLE"),
                translation2: L._I("BALLOON_TEXT_YOUR_ONLINE_LIFE_AT_RISK"),
                buttonText: L._I("BUTTON_RUN_ONE_SCAN"),
                onClick: HandleUpsellIdProtect,
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// Opens and focuses the window, then switches to the identity protection flyout.
    /// </summary>
    private void HandleUpsellIdProtect()
    {
        if (_mainWindowViewModel == null)
        {
            return;
        }

        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            _mainWindowViewModel.OpenWindowAndBringIntoFocus();
            _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.HomeViewModel, _mainWindowViewModel.HomeViewModel.IdentityProtectionFlyoutMenuViewModel);
        });
    }

    /// <summary>
    /// Same shape as the adblock upsell, using the password brand name as the argument to
    /// "SS_BALLOON_UPSELL_TEXT".
    /// </summary>
    public void ShowUpsellPassword(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.UPSEll_PASSWORD_PROTECTION_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("BALLOON_TITLE"),
                translation2: L._I("SS_BALLOON_UPSELL_TEXT", () => L.Args(Loadable<Brand.Config>.Instance.PasswordBrandDisplayName)),
                buttonText: L._I("BUTTON_RUN_ONE_SCAN"),
                onClick: HandleUpsellPassword,
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// Opens and focuses the window, then switches to the password flyout.
    /// </summary>
    private void HandleUpsellPassword()
    {
        if (_mainWindowViewModel == null)
        {
            return;
        }

        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            _mainWindowViewModel.OpenWindowAndBringIntoFocus();
            _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.HomeViewModel, _mainWindowViewModel.HomeViewModel.PasswordFlyoutMenuViewModel);
        });
    }

    /// <summary>
    /// Same shape as the adblock upsell, using the VPN brand name as the argument to
    /// "SS_BALLOON_UPSELL_TEXT".
    /// </summary>
    public void ShowUpsellVpn(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.UPSEll_VPN_PROTECTION_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("BALLOON_TITLE"),
                translation2: L._I("SS_BALLOON_UPSELL_TEXT", () => L.Args(Loadable<Brand.Config>.Instance.VpnBrandDisplayName)),
                buttonText: L._I("BUTTON_RUN_ONE_SCAN"),
                onClick: HandleUpsellVpn,
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// Shared by the VPN upsell and the public Wi-Fi balloon: focus first, then the home VPN
    /// flyout.
    /// </summary>
    private void HandleUpsellVpn()
    {
        if (_mainWindowViewModel == null)
        {
            return;
        }

        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            _mainWindowViewModel.OpenWindowAndBringIntoFocus();
            _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.HomeViewModel, _mainWindowViewModel.HomeViewModel.VpnFlyoutMenuViewModel);
        });
    }

    /// <summary>
    /// Takes no ToastNotification. It is gated on VpnInsecure, which follows WifiInsecureEnabled,
    /// and clicking goes to the same VPN flyout as the upsell.
    /// </summary>
    public void ShowPublicWifiDetected()
    {
        if (!CanShow(NotificationCategory.VpnInsecure))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.PUBLIC_WIFI_DETECTED_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: UserAnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("BALLOON_TEXT_INSECURE_WIFI"),
                translation2: L._I("BALLOON_TEXT_PROTECT_WITH_VPN", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)),
                buttonText: L._I("BUTTON_RUN_ONE_SCAN"),
                onClick: HandleUpsellVpn,
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// One of four expired add-on balloons that differ only in brand name, body string, analytics
    /// name and origin. All four are built inside the dispatcher, use red text and renew through
    /// LoginToWebsite with the renewal URL.
    /// </summary>
    public void ShowAdblockExpired(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            // A const, so the click lambda builds its renew source name, the same name with _RENEW
            // appended, from exactly what the balloon reports.
            const string analyticsName = AnalyticsHelper.ADDON_ADBLOCK_EXPIRED_NOTIFICATION;
            TrayIcon?.ShowCustomBalloon(
                new AdhocTrayNotification(
                    analyticsName: analyticsName,
                    machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                    userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                    title: L._I("Account_Expired", () => L.Args(Loadable<Brand.Config>.Instance.AdblockBrandDisplayName, SwishTextShape.DefaultSwitchCharacter)),
                    translation2: L._I("ADBLOCK_EXPIRED_TITLE", () => L.Args(Loadable<Brand.Config>.Instance.AdblockBrandDisplayName)),
                    buttonText: L._I("TRIAL_EXPIRED_INFO", () => L.Args(Loadable<Brand.Config>.Instance.AdblockBrandDisplayName)),
                    onClick: () => WebLinks.LoginToWebsite(new WebAnalyticsInfo(true, SS_URL.RENEWAL, $"{analyticsName}_RENEW", AnalyticsHelper.BUY_NEW_LINK_ANALYTICS_NAME), SS_URL_ORIGIN.NATIVE_NOTIFICATION_EXPIRED_ADDON_ADBLOCK),
                    analyticsName2: AnalyticsHelper.RENEW_BUTTON_ANALYTICS_NAME,
                    swishTextColour: SwishTextColour.Red
                ),
                PopupAnimation.Slide,
                null,
                false
            );
        });
    }

    /// <summary>
    /// Identity protection variant of ShowAdblockExpired, with the identity brand name and
    /// IDPROTECT origin.
    /// </summary>
    public void ShowIdExpired(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            const string analyticsName = AnalyticsHelper.ADDON_IDPROTECT_EXPIRED_NOTIFICATION;
            TrayIcon?.ShowCustomBalloon(
                new AdhocTrayNotification(
                    analyticsName: analyticsName,
                    machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                    userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                    title: L._I("Account_Expired", () => L.Args(Loadable<Brand.Config>.Instance.IdentityBrandDisplayName, SwishTextShape.DefaultSwitchCharacter)),
                    translation2: L._I("IDPROTECT_EXPIRED_TITLE", () => L.Args(Loadable<Brand.Config>.Instance.IdentityBrandDisplayName)),
                    buttonText: L._I("TRIAL_EXPIRED_INFO", () => L.Args(Loadable<Brand.Config>.Instance.IdentityBrandDisplayName)),
                    onClick: () => WebLinks.LoginToWebsite(new WebAnalyticsInfo(true, SS_URL.RENEWAL, $"{analyticsName}_RENEW", AnalyticsHelper.BUY_NEW_LINK_ANALYTICS_NAME), SS_URL_ORIGIN.NATIVE_NOTIFICATION_EXPIRED_ADDON_IDPROTECT),
                    analyticsName2: AnalyticsHelper.RENEW_BUTTON_ANALYTICS_NAME,
                    swishTextColour: SwishTextColour.Red
                ),
                PopupAnimation.Slide,
                null,
                false
            );
        });
    }

    /// <summary>
    /// Password variant of ShowAdblockExpired, with the password brand name and PASSWORD origin.
    /// </summary>
    public void ShowPasswordExpired(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            const string analyticsName = AnalyticsHelper.ADDON_PASSWORD_EXPIRED_NOTIFICATION;
            TrayIcon?.ShowCustomBalloon(
                new AdhocTrayNotification(
                    analyticsName: analyticsName,
                    machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                    userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                    title: L._I("Account_Expired", () => L.Args(Loadable<Brand.Config>.Instance.PasswordBrandDisplayName, SwishTextShape.DefaultSwitchCharacter)),
                    translation2: L._I("PASSWORD_EXPIRED_TITLE", () => L.Args(Loadable<Brand.Config>.Instance.PasswordBrandDisplayName)),
                    buttonText: L._I("TRIAL_EXPIRED_INFO", () => L.Args(Loadable<Brand.Config>.Instance.PasswordBrandDisplayName)),
                    onClick: () => WebLinks.LoginToWebsite(new WebAnalyticsInfo(true, SS_URL.RENEWAL, $"{analyticsName}_RENEW", AnalyticsHelper.BUY_NEW_LINK_ANALYTICS_NAME), SS_URL_ORIGIN.NATIVE_NOTIFICATION_EXPIRED_ADDON_PASSWORD),
                    analyticsName2: AnalyticsHelper.RENEW_BUTTON_ANALYTICS_NAME,
                    swishTextColour: SwishTextColour.Red
                ),
                PopupAnimation.Slide,
                null,
                false
            );
        });
    }

    /// <summary>
    /// VPN variant of ShowAdblockExpired, with the VPN brand name and VPN origin.
    /// </summary>
    public void ShowVpnExpired(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            const string analyticsName = AnalyticsHelper.ADDON_VPN_EXPIRED_NOTIFICATION;
            TrayIcon?.ShowCustomBalloon(
                new AdhocTrayNotification(
                    analyticsName: analyticsName,
                    machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                    userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                    title: L._I("Account_Expired", () => L.Args(Loadable<Brand.Config>.Instance.VpnBrandDisplayName, SwishTextShape.DefaultSwitchCharacter)),
                    translation2: L._I("VPN_EXPIRED_TITLE_MSG", () => L.Args(Loadable<Brand.Config>.Instance.VpnBrandDisplayName)),
                    buttonText: L._I("TRIAL_EXPIRED_INFO", () => L.Args(Loadable<Brand.Config>.Instance.VpnBrandDisplayName)),
                    onClick: () => WebLinks.LoginToWebsite(new WebAnalyticsInfo(true, SS_URL.RENEWAL, $"{analyticsName}_RENEW", AnalyticsHelper.BUY_NEW_LINK_ANALYTICS_NAME), SS_URL_ORIGIN.NATIVE_NOTIFICATION_EXPIRED_ADDON_VPN),
                    analyticsName2: AnalyticsHelper.RENEW_BUTTON_ANALYTICS_NAME,
                    swishTextColour: SwishTextColour.Red
                ),
                PopupAnimation.Slide,
                null,
                false
            );
        });
    }

    /// <summary>
    /// Same installed-extension skip as ShowUpsellAdblock. The click starts LoginToWebsiteAsync for
    /// the adblock dashboard without awaiting it.
    /// </summary>
    public void ShowEvaluationEndingAdblock(ToastNotification notification)
    {
        if (!CanShow(notification.Category) || SuiteState.AdblockExtension?.IsInstalled == true)
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.TRIAL_ENDING_ADBLOCK_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("BALLOON_TITLE"),
                translation2: L._I("SS_BALLOON_UPSELL_TEXT", () => L.Args(Loadable<Brand.Config>.Instance.AdblockBrandDisplayName)),
                buttonText: L._I("ABOUT_CHECK_ME"),
                onClick: () => WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.TOTALADBLOCK_DASHBOARD, AnalyticsHelper.TRIAL_ENDING_ADBLOCK_NOTIFICATION, AnalyticsHelper.BALLOON_TEXT_SEE_WHY_UPGRADE), SS_URL_ORIGIN.EVALUATION_ENDING_ADBLOCK),
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// Gated on the notification's category. The click goes to the store view's mobile antivirus
    /// flyout after focusing the window.
    /// </summary>
    public void ShowEvaluationEndingMobile(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.TRIAL_ENDING_MOBILE_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("START_BALLOON_TITLE", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)),
                translation2: L._I("BALLOON_TEXT_KEEP_TRACK_MOBILES", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)),
                buttonText: L._I("ABOUT_CHECK_ME"),
                onClick: () =>
                {
                    // The null-conditional check returns when either the view model or its store
                    // view is missing, so the click does nothing then.
                    if (_mainWindowViewModel?.StoreViewModel == null)
                    {
                        return;
                    }

                    Application.Current.Dispatcher.SafeInvoke(() =>
                    {
                        _mainWindowViewModel.OpenWindowAndBringIntoFocus();
                        _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.StoreViewModel, _mainWindowViewModel.StoreViewModel.MobileAntivirusAppFlyoutMenuViewModel);
                    });
                },
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// Handles both the email-scan reminder and the data breach prompt IDs. It passes a null email
    /// to ShowDataBreachView, so the flyout opens without filling in or checking an address.
    /// </summary>
    public void ShowDataBreachScanPrompt(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.DATA_BREACH_SCAN_PROMPT_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("STAY_SAFE_ONLINE"),
                translation2: L._I("SERVICE_NOTIFICATION_EMAIL_SCAN_MESSAGE"),
                buttonText: L._I("DATA_BREACHES_CHECK_BUTTON_TEXT"),
                onClick: () => {
                    ShowDataBreachView(null);
                },
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// Switches to the data breach flyout first. With a non-empty email, the splash view's Email is
    /// set and ValidateAndCheck runs on it; with null or empty, nothing is filled in. The window is
    /// focused last.
    /// </summary>
    private void ShowDataBreachView(string? email)
    {
        if (_mainWindowViewModel == null)
        {
            return;
        }

        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            var homeViewModel = _mainWindowViewModel.HomeViewModel;
            _mainWindowViewModel.UpdateView(true, homeViewModel, homeViewModel.DataBreachFlyoutMenuViewModel);

            if (!string.IsNullOrEmpty(email))
            {
                homeViewModel.DataBreachFlyoutMenuViewModel.DataBreachViewModel.SplashViewModel.Email = email;
                homeViewModel.DataBreachFlyoutMenuViewModel.DataBreachViewModel.SplashViewModel.ValidateAndCheck(email);
            }

            _mainWindowViewModel.OpenWindowAndBringIntoFocus();
        });
    }

    /// <summary>
    /// Shares HandleEvaluationEndingCleanup with the junk and cookie variants, so all three start a
    /// clean-up scan when clicked.
    /// </summary>
    public void ShowEvaluationEndingBrowser(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.TRIAL_ENDING_BROWSER_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("EVALUATION_BROWSER_ENDING_NOTIFICATION_TITLE"),
                translation2: L._I("EVALUATION_BROWSER_ENDING_NOTIFICATION_MESSAGE"),
                buttonText: L._I("ABOUT_CHECK_ME"),
                onClick: HandleEvaluationEndingCleanup,
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// Uses the same title and body strings as ShowFeatureEncouragementCleanup, but reports its own
    /// analytics name and clicks through HandleEvaluationEndingCleanup.
    /// </summary>
    public void ShowEvaluationEndingJunkCleanup(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.TRIAL_ENDING_JUNK_CLEANUP_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("CLEANING_SUGGESTION_TITLE"),
                translation2: L._I("different_detailed_antivirus_message"),
                buttonText: L._I("CLEANING_SUGGESTION_TITLE"),
                onClick: HandleEvaluationEndingCleanup,
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// Cookie variant of the evaluation-ending balloons, with its own title, body and analytics
    /// name.
    /// </summary>
    public void ShowEvaluationEndingCookieCleanup(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.TRIAL_ENDING_COOKIE_CLEANUP_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("UPSELL_BALLOON_TITLE"),
                translation2: L._I("COOKIE_OPT_OUT_WARNING"),
                buttonText: L._I("ABOUT_CHECK_ME"),
                onClick: HandleEvaluationEndingCleanup,
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// Same steps as HandleCleanup: start the clean-up scan, show its flyout, then focus the
    /// window.
    /// </summary>
    private void HandleEvaluationEndingCleanup()
    {
        if (_mainWindowViewModel == null)
        {
            return;
        }

        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            _mainWindowViewModel.HomeViewModel.CleanUpScanFlyoutMenuViewModel.CleanUpScanViewModel.StartScan();
            _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.HomeViewModel, _mainWindowViewModel.HomeViewModel.CleanUpScanFlyoutMenuViewModel);
            _mainWindowViewModel.OpenWindowAndBringIntoFocus();
        });
    }

    /// <summary>
    /// Built inside the dispatcher. The click awaits the login link to the manage-email page with
    /// the generic native-notification origin.
    /// </summary>
    public void ShowAccountError(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            TrayIcon?.ShowCustomBalloon(
                new AdhocTrayNotification(
                    analyticsName: AnalyticsHelper.ACCOUNT_ERROR_NOTIFICATION,
                    machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                    userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                    title: L._I("BALLOON_UNABLE_ACCESS_ACCOUNT"),
                    translation2: L._I("BALLOON_CLICK_SORT_IT_OUT", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)),
                    buttonText: L._I("BUTTON_SORT_IT_OUT_TEXT"),
                    onClick: async () => await WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.MANAGE_EMAIL_ADDRESS, AnalyticsHelper.ACCOUNT_ERROR_NOTIFICATION, AnalyticsHelper.BALLOON_TEXT_UNABLE_TO_ACCESS_ACCOUNT), SS_URL_ORIGIN.NATIVE_NOTIFICATION),
                    swishTextColour: SwishTextColour.Green
                ),
                PopupAnimation.Slide,
                null,
                false
            );
        });
    }

    /// <summary>
    /// maxToasts is 1 and the margin matches the complete-setup balloon, 194 and 66; analyticsData
    /// is passed explicitly as null. The click opens the bouncing-email update page.
    /// </summary>
    public void ShowEmailBouncingFix(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.EMAIL_BOUNCING_FIX_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("BALLOON_TITLE_TEXT_MSG"),
                translation2: L._I("BOUNCING_EMAIL_NATIVE_MESSAGE"),
                buttonText: L._I("BOUNCING_BTN_TEXT_MSG"),
                onClick: () => WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.UPDATE_BOUNCING_EMAIL, AnalyticsHelper.EMAIL_BOUNCING_FIX_NOTIFICATION, AnalyticsHelper.BUTTON_LABEL_EMAIL_NATIVE_NOTIFICATION), SS_URL_ORIGIN.NOT_SPECIFIED),
                analyticsName2: AnalyticsHelper.BUTTON_LABEL_UPDATE_EMAIL_NATIVE_NOTIFICATION,
                swishTextColour: SwishTextColour.Green,
                analyticsData: null,
                maxToasts: 1,
                margins: new Thickness(194, 66, 0, 0)
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// waitForTaskBarInit is passed on as ShowCustomBalloon's last argument; HandleEvaluationOffer
    /// passes true, while the service dispatch leaves it false. The undo button awaits the service
    /// call that reverts the evaluation to a free account and logs any exception.
    /// </summary>
    public void ShowAutoEvaluation(ToastNotification notification, bool waitForTaskBarInit = false)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.AUTO_EVAL_PROMPT_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("OFFER_CONFIRMED_TITLE_LONG_KEY"),
                translation2: L._I("PROGRESS_STATUS_TITLE", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)),
                buttonText: L._I("AUTO_EVAL_UNDO"),
                onClick: async () =>
                {
                    try
                    {
                        await IpcClients.InvokeAsync<SSAppClient, RevertEvaluationTrialToFreeAccountResponse>(async ssAppClient => await ssAppClient.RevertEvaluationTrialToFreeAccountAsync(new Empty()));
                    }
                    catch (Exception e)
                    {
                        Log.Exception(_logCat, e);
                    }
                },
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            null,
            waitForTaskBarInit
        );
    }

    /// <summary>
    /// days is read once from EvaluationLength and used for both title and body. Example: 7 gives
    /// the L._IP title for 7 with brand and 7 as arguments, and a body with 7 as its first
    /// argument. Confirm calls HandleEvaluationOffer and ignores its result.
    /// </summary>
    public void ShowOfferEvaluation(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }
        
        var days = ServiceState.Account.EvaluationLength;
        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.OFFER_EVAL_PROMPT_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._IP("OFFER_EXTRA_DAYS_KEY", "OFFER_EXTRA_DAYS_KEY_S", () => days, () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName, days)),
                translation2: L._I("FREE_TITLE_SUBTITLE_LONG_KEY", () => L.Args(days, Loadable<Brand.Config>.Instance.BrandDisplayName)),
                buttonText: L._I("confirm"),
                onClick: () =>
                {
                    HandleEvaluationOffer();
                },
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// Thirty-second balloon with no button. Like ShowAutoEvaluation, it passes waitForTaskBarInit
    /// on to the tray icon.
    /// </summary>
    public void ShowAutoEvaluationFailed(ToastNotification notification, bool waitForTaskBarInit = false)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.AUTO_EVAL_FAIL_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("REGISTER_FAILURE"),
                translation2: L._I("EVAL_ADD_MORE_DAYS_FAILED", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)),
                buttonText: null,
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            LONG_DISPLAY_TIME_MS,
            waitForTaskBarInit);
    }

    /// <summary>
    /// Asks the service to convert the free account to an evaluation. From the callback it shows
    /// ShowAutoEvaluation on success, or ShowAutoEvaluationFailed otherwise. Both synthetic
    /// notifications use ClusMandatory, which CanShow's switch accepts, so only the readiness,
    /// update, licence and silent-mode gates can stop them.
    /// </summary>
    public bool HandleEvaluationOffer()
    {
        var res = false;
        try
        {
            IpcClients.InvokeAsync<SSAppClient>(async ssAppClient =>
            {
                var response = await ssAppClient.ConvertFreeAccountToEvaluationAsync(new Empty());
                
                // res is captured by the callback and set from response.Result; it is what the
                // method returns below.
                res = response.Result;

                // The follow-up balloon is queued with SafeInvoke from inside the callback and
                // asks the tray icon to wait for taskbar initialisation.
                Application.Current.Dispatcher.SafeInvoke(() =>
                {
                    if (response.Result)
                    {
                        ShowAutoEvaluation(new ToastNotification { Id = NotificationId.AutoEvaluation, Category = NotificationCategory.ClusMandatory }, waitForTaskBarInit: true);
                    }
                    else
                    {
                        ShowAutoEvaluationFailed(new ToastNotification { Id = NotificationId.AutoEvaluationFailed, Category = NotificationCategory.ClusMandatory }, waitForTaskBarInit: true);
                    }
                });
            }).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            // Logs and returns false when starting the call throws.
            Log.Exception(_logCat, e);
            return false;
        }

        return res;
    }

    /// <summary>
    /// PreRenewalDiscount is divided by 100.0, so 25 becomes 0.25 and is passed to the discount
    /// string; 0 or less picks the text without a discount. The renew button runs
    /// HandleEarlyRenewalOffer.
    /// </summary>
    public void ShowEarlyRenewal(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        var localDiscount = ServiceState.Account.PreRenewalDiscount / 100.0;

        var body = localDiscount > 0 ? L._I("EARLY_RENEWAL_WITH_DISCOUNT_PROMPT", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName, localDiscount)) : L._I("EARLY_RENEWAL_WITHOUT_DISCOUNT_PROMPT", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.EARLY_RENEWAL_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("EVAL_RENEWAL_OFFER_TITLE_KEY", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)),
                translation2: body,
                buttonText: L._I("RENEW_BUTTON_TEXT"),
                onClick: HandleEarlyRenewalOffer,
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// Uses MergeUsersEmailTrayNotification, built from notification.UserInitiated, instead of an
    /// ad hoc balloon; the duration is null.
    /// </summary>
    public void ShowMergeAccounts(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new MergeUsersEmailTrayNotification(notification.UserInitiated), 
            PopupAnimation.Slide, 
            null, 
            false);
    }

    /// <summary>
    /// Opens the pre-renewal page with the renewal action and the pre-renewal offer origin, without
    /// awaiting LoginToWebsiteAsync.
    /// </summary>
    private void HandleEarlyRenewalOffer()
    {
        WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.PRE_RENEWAL, AnalyticsHelper.EARLY_RENEWAL_NOTIFICATION, AnalyticsHelper.LATE_RENEWAL_BUTTON_ANALYTICS_NAME), SS_URL_ORIGIN.NATIVE_NOTIFICATION_PRE_RENEWAL_OFFER, SS_URL_ACTION.RENEWAL);
    }

    /// <summary>
    /// Drops the notification unless ApiNotification exists and has non-empty Title, Content and
    /// WebLink. The texts come from the payload as given, an empty ButtonText falls back to "OPEN",
    /// and the click opens WebLink in the browser.
    /// </summary>
    public void ShowApiPushNotification(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        if (notification.ApiNotification == null || string.IsNullOrEmpty(notification.ApiNotification.Title) || string.IsNullOrEmpty(notification.ApiNotification.Content) || string.IsNullOrEmpty(notification.ApiNotification.WebLink))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: AnalyticsHelper.API_PUSH_NOTIFICATION,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                title: notification.ApiNotification.Title.WrapAsTranslatable(),
                translation2: notification.ApiNotification.Content.WrapAsTranslatable(),
                buttonText: string.IsNullOrEmpty(notification.ApiNotification.ButtonText) ? L._I("OPEN") : notification.ApiNotification.ButtonText.WrapAsTranslatable(),
                onClick: () => WebLinks.OpenBrowser(notification.ApiNotification.WebLink, new WebAnalyticsInfo(true, AnalyticsHelper.PUSH_API_NOTIFICATION_WEBLINK_BURL, AnalyticsHelper.PUSH_API_NOTIFICATION_WEBLINK_ANALYTICS_NAME, "")),
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// The analytics name is ACCOUNT_EXPIRED_NOTIFICATION plus the evaluation postfix for
    /// ExpiredEvaluation, or the paid postfix for any other Id. IsPaid is read inside the click
    /// lambda, so origin and action follow the account at click time. Paid gives the expired-paid
    /// origin with the renewal action; otherwise it is the evaluation origin with no action.
    /// </summary>
    public void ShowExpiredNotification(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        var analyticsName = $"{AnalyticsHelper.ACCOUNT_EXPIRED_NOTIFICATION}{(notification.Id == NotificationId.ExpiredEvaluation ? AnalyticsHelper.EXPIRED_EVALUATION_NOTIFICATION_POSTFIX : AnalyticsHelper.EXPIRED_PAID_NOTIFICATION_POSTFIX)}";
        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: analyticsName,
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: AnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("Account_Expired", () => L.Args(SwishTextShape.DefaultSwitchCharacter)),
                translation2: L._I("EXPIRED_TITLE", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)),
                buttonText: L._I("ACTIVATION_RENEW_BTN_TEXT"),
                onClick: () => WebLinks.LoginToWebsite(new WebAnalyticsInfo(true, SS_URL.RENEWAL, $"{analyticsName}_RENEW", AnalyticsHelper.BUY_NEW_LINK_ANALYTICS_NAME), ServiceState.Account.IsPaid ? SS_URL_ORIGIN.NATIVE_NOTIFICATION_EXPIRED_PAID : SS_URL_ORIGIN.NATIVE_NOTIFICATION_EXPIRED_EVALUATION, ServiceState.Account.IsPaid ? SS_URL_ACTION.RENEWAL : SS_URL_ACTION.NONE),
                analyticsName2: AnalyticsHelper.RENEW_BUTTON_ANALYTICS_NAME,
                swishTextColour: SwishTextColour.Red
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// The analytics name is the Id in lower snake case. The click opens the inbox view with no
    /// flyout, through the dispatcher.
    /// </summary>
    public void ShowDataBreachAlert(ToastNotification notification)
    {
        if (!CanShow(notification.Category))
        {
            return;
        }

        TrayIcon?.ShowCustomBalloon(
            new AdhocTrayNotification(
                analyticsName: notification.Id.ToLowerSnakeCase(),
                machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                userName: UserAnalyticsHelper.USER_BALLOON_NATIVE,
                title: L._I("BALLOON_TITLE_DATA_BREACH_DETECTED"),
                translation2: L._I("DATA_BREACH_NATIVE_MESSAGE"),
                buttonText: L._I("COOKIE_CLEANUP_OPEN"),
                onClick: () =>
                {
                    Application.Current.Dispatcher.SafeInvoke(() =>
                    {
                        _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.InboxViewModel, null);
                        _mainWindowViewModel.OpenWindowAndBringIntoFocus();
                    });
                },
                swishTextColour: SwishTextColour.Green
            ),
            PopupAnimation.Slide,
            null,
            false
        );
    }

    /// <summary>
    /// Not gated by CanShow and logged on each call. isFromUpdate picks the update restart message
    /// over the install one. The restart button tries to restart the machine; if that throws, it
    /// logs, brings the window forward and shows the restart-failed lightbox.
    /// </summary>
    public void ShowRebootNeededForAvEngine(bool isFromUpdate)
    {
        Log.Info(_logCat, "Showing reboot needed for av engine notification");
        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            TrayIcon?.ShowCustomBalloon(
                new AdhocTrayNotification(
                    analyticsName: AnalyticsHelper.REBOOT_NEEDED_NOTIFICATION,
                    machineName: AnalyticsHelper.MACHINE_BALLOON_NATIVE,
                    userName: UserAnalyticsHelper.USER_BALLOON_NATIVE,
                    title: L._I("INSTALL_ENGINE_RESTART_HEADER"),
                    translation2: isFromUpdate ? L._I("RESTART_UPDATE_NOTIFY_TEXT_MSG", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)) : L._I("RESTART_INSTALL_NOTIFY_TEXT_MSG", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)),
                    buttonText: L._I("RESTART_BTN_LABEL"),
                    onClick: () =>
                    {
                        Application.Current.Dispatcher.SafeInvoke(() =>
                        {
                            try
                            {
                                UserEnvironment.AttemptMachineRestart();
                            }
                            catch (Exception ex)
                            {
                                Log.Exception(_logCat, ex);
                                _mainWindowViewModel.OpenWindowAndBringIntoFocus();
                                _mainWindowViewModel?.ShowRestartFailedLightbox();
                            }
                        });
                    },
                    swishTextColour: SwishTextColour.Green
                ),
                PopupAnimation.Slide,
                null,
                false
            );
        });
    }

    #region Notification Handling
    /// <summary>
    /// Applies four global gates in order, each logging its rejection, then checks the preference
    /// for the category. No caller in this class passes any override, so all gates are active.
    /// Example: app ready, not updating, free account, silent off and Marketing with OffersEnabled
    /// false gives false from the switch.
    /// </summary>
    private bool CanShow(
        NotificationCategory category,
        bool overrideSilentMode = false,
        bool overrideIsAppReady = false,
        bool overrideAppUpdating = false,
        bool overrideNoDeviceLicences = false )
    {
        // An app that is not ready rejects every category, ClusMandatory included.
        if (!overrideIsAppReady && !_mainWindowViewModel.IsAppReady)
        {
            Log.Info($"Rejected {category} notification as the app is not yet ready.");
            return false;
        }

        // Any category is also rejected while the view model reports an app update in progress.
        if (!overrideIsAppReady && _mainWindowViewModel.IsAppUpdateInProgress)
        {
            Log.Info($"Rejected {category} notification because the app is updating.");
            return false;
        }

        // Applies only to paid accounts; a free account passes even without a device licence.
        if (!overrideNoDeviceLicences && ServiceState.Account.IsPaid && !ServiceState.Account.IsDeviceLicenced)
        {
            Log.Info($"Rejected {category} notification as device licences are not available.");
            return false;
        }

        // Silent mode alone is not enough here, because a full-screen app must also be detected.
        // FileBlocked and WebsiteBlocked instead stop on silent mode by itself.
        if (!overrideSilentMode && IsSilentModeEnabled() && _mainWindowViewModel.HasDetectedFullScreenApp())
        {
            Log.Info($"Rejected {category} notification as the detected full screen app, silent mode is enabled and game mode is on.");
            return false;
        }

        // ClusMandatory, VpnError, Suite and any unlisted category, such as Account, pass; the
        // other four follow their notification preferences. The null-forgiving operator assumes
        // UserPreferences is loaded.
        return category switch
        {
            NotificationCategory.ClusMandatory => true,
            NotificationCategory.Marketing => ServiceState.UserPreferences!.Notifications.OffersEnabled,
            NotificationCategory.OnDemandScans => ServiceState.UserPreferences!.Notifications.AvStartFinishScanEnabled,
            NotificationCategory.VpnConnections => ServiceState.UserPreferences!.Notifications.VpnEnabled,
            NotificationCategory.VpnError => true,
            NotificationCategory.VpnInsecure => ServiceState.UserPreferences!.Notifications.WifiInsecureEnabled,
            NotificationCategory.Suite => true,
            _ => true
        };
    }

    /// <summary>
    /// Processes a batch in array order, logging each item and routing it by Id. IDs with no case,
    /// and expired IDs while logged out, are logged but show nothing.
    /// </summary>
    public void HandleServiceNotifications(params ToastNotification[] notifications)
    {
        // A null or empty batch is ignored.
        if (notifications == null || !notifications.Any())
        {
            return;
        }

        foreach (var notification in notifications)
        {
            Log.Info(_logCat, AnalyticsHelper.NOTIFICATION_RECEIVED_COLON + $"{notification}");

            // The expired evaluation and paid IDs are handled before the switch, which has no case
            // for them, and continue skips the switch for that item.
            if (notification.Id == NotificationId.ExpiredEvaluation || notification.Id == NotificationId.ExpiredPaid)
            {
                if (ServiceState.IsLoggedIn)
                {
                    ShowExpiredNotification(notification);
                    continue;
                }
            }

            switch (notification.Id)
            {
                case NotificationId.RealtimeNag:
                    ShowRealtimeNag(notification);
                    break;

                case NotificationId.UpgradeNag:
                    ShowUpgradeNag(notification);
                    break;

                // Paid and free clean-up IDs share one method, which picks its analytics name from
                // IsPaid rather than from the Id.
                case NotificationId.FeatureEncouragementCleanup:
                case NotificationId.FeatureEncouragementCleanupPaid:
                    ShowFeatureEncouragementCleanup(notification);
                    break;

                case NotificationId.UpsellAdblock:
                    ShowUpsellAdblock(notification);
                    break;

                case NotificationId.UpsellIdProtect:
                    ShowUpsellIdProtect(notification);
                    break;

                case NotificationId.UpsellPassword:
                    ShowUpsellPassword(notification);
                    break;

                case NotificationId.UpsellVpn:
                    ShowUpsellVpn(notification);
                    break;

                case NotificationId.UpsellExpiredVpn:
                    ShowVpnExpired(notification);
                    break;

                case NotificationId.UpsellExpiredIdProtect:
                    ShowIdExpired(notification);
                    break;

                case NotificationId.UpsellExpiredPassword:
                    ShowPasswordExpired(notification);
                    break;

                case NotificationId.UpsellExpiredAdblock:
                    ShowAdblockExpired(notification);
                    break;

                case NotificationId.EvaluationEndingAdblock:
                    ShowEvaluationEndingAdblock(notification);
                    break;

                case NotificationId.EvaluationEndingMobile:
                    ShowEvaluationEndingMobile(notification);
                    break;

                // Two IDs share the data breach prompt, which ignores any email in the
                // notification.
                case NotificationId.ErrorServiceEmailScanReminder:
                case NotificationId.DataBreachCheckPromptWithEmail:
                    ShowDataBreachScanPrompt(notification);
                    break;

                case NotificationId.EvaluationEndingBrowser:
                    ShowEvaluationEndingBrowser(notification);
                    break;

                case NotificationId.EvaluationEndingJunkCleanup:
                    ShowEvaluationEndingJunkCleanup(notification);
                    break;

                case NotificationId.EvaluationEndingCookieCleanup:
                    ShowEvaluationEndingCookieCleanup(notification);
                    break;

                case NotificationId.AccountError:
                    ShowAccountError(notification);
                    break;

                // waitForTaskBarInit keeps its default false on this path.
                case NotificationId.AutoEvaluation:
                    ShowAutoEvaluation(notification);
                    break;

                case NotificationId.OfferEvaluation:
                    ShowOfferEvaluation(notification);
                    break;

                case NotificationId.EarlyRenewal:
                    ShowEarlyRenewal(notification);
                    break;

                case NotificationId.ApiPushNotification:
                    ShowApiPushNotification(notification);
                    break;
                case NotificationId.MergeAccounts:
                    ShowMergeAccounts(notification);
                    break;
                // Needs a ready app. It then refreshes suite state on a thread-pool task and shows
                // the setup prompt only if some add-on is still not installed.
                case NotificationId.CompleteSetupCheck:
                    if (!_mainWindowViewModel.IsAppReady)
                    {
                        return;
                    }
                    Task.Run(async () =>
                    {
                        // Refresh the suite install state to ensure they have actually missed the opportunity to install all add-ons.
                        await SuiteState.RefreshSuiteInstallState();
                        if (!SuiteState.HasInstalledAll)
                        {
                            // ShowCompleteSetupNotification still applies the Marketing gate once
                            // it runs on the dispatcher.
                            Application.Current.Dispatcher.SafeInvoke(ShowCompleteSetupNotification);
                        }
                    });
                    break;

                // All five statement and round-up IDs go to one method, which tells the admin
                // statement apart by its Id.
                case NotificationId.AccountStatementAvailableAdmin:
                case NotificationId.AccountStatementAvailable1d:
                case NotificationId.AccountStatementAvailable7d:
                case NotificationId.MonthlyRoundUpPaid:
                case NotificationId.MonthlyRoundUpFree:
                    ShowMonthlyRoundUpReady(notification);
                    break;
                case NotificationId.DataBreachAlert:
                    ShowDataBreachAlert(notification);
                    break;
                case NotificationId.EmailBouncingFix:
                    ShowEmailBouncingFix(notification);
                    break;
            }
        }
    }
    #endregion
}
