/*
 * Lists the protobuf numbers that identify each kind of inbox message: monthly round-ups,
 * data-breach alerts, on-demand scan completion and stop notices split by manual or scheduled and
 * by scan target, clean-up results, and uninstall, update and realtime-detection events. Only the
 * number is sent. The many names declared with PreferredAlias = false are other spellings of
 * numbers already used above them, so a receiver can't tell them apart from the primary member.
 * Unknown (0) is what an unset field reads as.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Ipc.Protos.Inbox {

  #region Enums
  public enum InboxMessageType {
    [pbr::OriginalName("UNKNOWN")] Unknown = 0,
    [pbr::OriginalName("MONTHLY_ROUNDUP_FREE")] MonthlyRoundupFree = 1,
    [pbr::OriginalName("MONTHLY_ROUNDUP_TRIAL_EXPIRED")] MonthlyRoundupTrialExpired = 2,
    /// <summary>
    /// TrialExpiredNowRoundup (26) and MonthlyRoundupPaidExpired (27) sit next to the related
    /// round-ups but out of numeric order. What must stay fixed is each number, not its position.
    /// </summary>
    [pbr::OriginalName("TRIAL_EXPIRED_NOW_ROUNDUP")] TrialExpiredNowRoundup = 26,
    [pbr::OriginalName("MONTHLY_ROUNDUP_PAID")] MonthlyRoundupPaid = 3,
    [pbr::OriginalName("MONTHLY_ROUNDUP_PAID_EXPIRED")] MonthlyRoundupPaidExpired = 27,
    [pbr::OriginalName("DATA_BREACH_FOUND")] DataBreachFound = 4,
    /// <summary>
    /// The sixteen scan notices form a grid. Numbers 5 to 8 are completed manual scans, 9 to 12
    /// stopped manual scans, 13 to 16 completed scheduled scans and 17 to 20 stopped scheduled
    /// scans. Each block runs quick, system, custom file, custom folder, so a stopped scheduled
    /// system scan is 17 + 1 = 18.
    /// </summary>
    [pbr::OriginalName("ON_DEMAND_SCAN_COMPLETE_QUICK")] OnDemandScanCompleteQuick = 5,
    [pbr::OriginalName("ON_DEMAND_SCAN_COMPLETE_SYSTEM")] OnDemandScanCompleteSystem = 6,
    [pbr::OriginalName("ON_DEMAND_SCAN_COMPLETE_CUSTOM_FILE")] OnDemandScanCompleteCustomFile = 7,
    [pbr::OriginalName("ON_DEMAND_SCAN_COMPLETE_CUSTOM_FOLDER")] OnDemandScanCompleteCustomFolder = 8,
    [pbr::OriginalName("ON_DEMAND_SCAN_STOPPED_QUICK")] OnDemandScanStoppedQuick = 9,
    [pbr::OriginalName("ON_DEMAND_SCAN_STOPPED_SYSTEM")] OnDemandScanStoppedSystem = 10,
    [pbr::OriginalName("ON_DEMAND_SCAN_STOPPED_CUSTOM_FILE")] OnDemandScanStoppedCustomFile = 11,
    [pbr::OriginalName("ON_DEMAND_SCAN_STOPPED_CUSTOM_FOLDER")] OnDemandScanStoppedCustomFolder = 12,
    [pbr::OriginalName("ON_DEMAND_SCAN_COMPLETE_SCHEDULED_QUICK")] OnDemandScanCompleteScheduledQuick = 13,
    [pbr::OriginalName("ON_DEMAND_SCAN_COMPLETE_SCHEDULED_SYSTEM")] OnDemandScanCompleteScheduledSystem = 14,
    [pbr::OriginalName("ON_DEMAND_SCAN_COMPLETE_SCHEDULED_CUSTOM_FILE")] OnDemandScanCompleteScheduledCustomFile = 15,
    [pbr::OriginalName("ON_DEMAND_SCAN_COMPLETE_SCHEDULED_CUSTOM_FOLDER")] OnDemandScanCompleteScheduledCustomFolder = 16,
    [pbr::OriginalName("ON_DEMAND_SCAN_STOPPED_SCHEDULED_QUICK")] OnDemandScanStoppedScheduledQuick = 17,
    [pbr::OriginalName("ON_DEMAND_SCAN_STOPPED_SCHEDULED_SYSTEM")] OnDemandScanStoppedScheduledSystem = 18,
    [pbr::OriginalName("ON_DEMAND_SCAN_STOPPED_SCHEDULED_CUSTOM_FILE")] OnDemandScanStoppedScheduledCustomFile = 19,
    [pbr::OriginalName("ON_DEMAND_SCAN_STOPPED_SCHEDULED_CUSTOM_FOLDER")] OnDemandScanStoppedScheduledCustomFolder = 20,
    /// <summary>
    /// CleanUpScanComplete (21) and ScheduledCleanUpScanComplete (22) are reused by the aliases
    /// CusLessThreats and CusNoThreats further down.
    /// </summary>
    [pbr::OriginalName("CLEAN_UP_SCAN_COMPLETE")] CleanUpScanComplete = 21,
    [pbr::OriginalName("SCHEDULED_CLEAN_UP_SCAN_COMPLETE")] ScheduledCleanUpScanComplete = 22,
    [pbr::OriginalName("UNINSTALL_EVENT")] UninstallEvent = 23,
    [pbr::OriginalName("APP_UPDATED")] AppUpdated = 24,
    [pbr::OriginalName("REALTIME_DETECTION")] RealtimeDetection = 25,
    /// <summary>
    /// From here on, every member marked PreferredAlias = false reuses a number declared above. For
    /// example, CleanUpRoundUp is 26 like TrialExpiredNowRoundup. A switch can hold only one label
    /// per number, and Enum.ToString on such a value may return either name.
    /// </summary>
    [pbr::OriginalName("CLEAN_UP_ROUND_UP", PreferredAlias = false)] CleanUpRoundUp = 26,
    [pbr::OriginalName("CUS_LESS_THREATS", PreferredAlias = false)] CusLessThreats = 21,
    [pbr::OriginalName("CUS_NO_THREATS", PreferredAlias = false)] CusNoThreats = 22,
    [pbr::OriginalName("FULL_SCAN_MULTIPLE_THREATS_CLEAN", PreferredAlias = false)] FullScanMultipleThreatsClean = 12,
    /// <summary>
    /// Information shares 4 with DataBreachFound, so a message sent as Information arrives as the
    /// same value and goes to whatever code handles 4.
    /// </summary>
    [pbr::OriginalName("INFORMATION", PreferredAlias = false)] Information = 4,
    [pbr::OriginalName("MANUAL_SCAN_RESULT_MULTIPLE_THREATS", PreferredAlias = false)] ManualScanResultMultipleThreats = 20,
    [pbr::OriginalName("MONTHLY_SCAN_ROUND_UP_STATS", PreferredAlias = false)] MonthlyScanRoundUpStats = 2,
    [pbr::OriginalName("MONTHLY_SILENT_INSTALLS", PreferredAlias = false)] MonthlySilentInstalls = 3,
    [pbr::OriginalName("MONTHLY_THREATS_BLOCKED", PreferredAlias = false)] MonthlyThreatsBlocked = 27,
    /// <summary>
    /// MonthlyVpnRoundUpStats is 1, the same value as MonthlyRoundupFree. The aliases are listed
    /// alphabetically, so their numbers don't run in sequence.
    /// </summary>
    [pbr::OriginalName("MONTHLY_VPN_ROUND_UP_STATS", PreferredAlias = false)] MonthlyVpnRoundUpStats = 1,
    [pbr::OriginalName("MULTIPLE_THREATS_CLEAN", PreferredAlias = false)] MultipleThreatsClean = 10,
    [pbr::OriginalName("MULTIPLE_THREATS_CLEAN_RESULT", PreferredAlias = false)] MultipleThreatsCleanResult = 16,
    [pbr::OriginalName("MULTIPLE_THREATS_THREAT_DELETED", PreferredAlias = false)] MultipleThreatsThreatDeleted = 18,
    [pbr::OriginalName("QUICK_SCAN_MULTIPLE_THREATS_CLEAN", PreferredAlias = false)] QuickScanMultipleThreatsClean = 11,
    [pbr::OriginalName("QUICK_SCAN_NO_THREATS", PreferredAlias = false)] QuickScanNoThreats = 17,
    [pbr::OriginalName("QUICK_SCAN_RESULT_MULTIPLE_THREATS", PreferredAlias = false)] QuickScanResultMultipleThreats = 15,
    [pbr::OriginalName("QUICK_SCAN_RESULT_MULTIPLE_THREATS_REMOVED", PreferredAlias = false)] QuickScanResultMultipleThreatsRemoved = 14,
    /// <summary>
    /// The quick-scan result aliases take 13, 14 and 15, the values of the completed scheduled
    /// quick, system and custom-file notices.
    /// </summary>
    [pbr::OriginalName("QUICK_SCAN_RESULT_ONE_THREAT_REMOVED", PreferredAlias = false)] QuickScanResultOneThreatRemoved = 13,
    [pbr::OriginalName("RESOLVED_RESULT", PreferredAlias = false)] ResolvedResult = 5,
    [pbr::OriginalName("RESOLVED_RESULT_MULTIPLE_THREATS", PreferredAlias = false)] ResolvedResultMultipleThreats = 7,
    [pbr::OriginalName("RESOLVED_RESULT_NO_THREATS_FOUND", PreferredAlias = false)] ResolvedResultNoThreatsFound = 9,
    [pbr::OriginalName("RESOLVED_RESULT_ONE_THREAT", PreferredAlias = false)] ResolvedResultOneThreat = 6,
    [pbr::OriginalName("RESOLVED_RESULT_THREAT_REMOVED", PreferredAlias = false)] ResolvedResultThreatRemoved = 8,
    /// <summary>
    /// After 27 the numbers jump to 51 to 56, leaving 28 to 50 unnamed. A parsed value in that gap
    /// is still stored in the enum field as a bare integer that matches no member.
    /// </summary>
    [pbr::OriginalName("ROUND_UP_DEBUG")] RoundUpDebug = 51,
    [pbr::OriginalName("ROUND_UP_REALTIME_DISABLED")] RoundUpRealtimeDisabled = 52,
    [pbr::OriginalName("ROUND_UP_SCHEDULED_AVSCAN_DISABLED")] RoundUpScheduledAvscanDisabled = 53,
    [pbr::OriginalName("ROUND_UP_SCHEDULED_AVSCAN_ENABLE")] RoundUpScheduledAvscanEnable = 54,
    [pbr::OriginalName("ROUND_UP_SCHEDULED_CLEANUP_DISABLED")] RoundUpScheduledCleanupDisabled = 55,
    [pbr::OriginalName("ROUND_UP_SCHEDULED_CLEANUP_ENABLE")] RoundUpScheduledCleanupEnable = 56,
    /// <summary>
    /// ScheduledScanResultMultipleThreats shares 19 with OnDemandScanStoppedScheduledCustomFile.
    /// </summary>
    [pbr::OriginalName("SCHEDULED_SCAN_RESULT_MULTIPLE_THREATS", PreferredAlias = false)] ScheduledScanResultMultipleThreats = 19,
  }

  #endregion

}

#endregion Designer generated code
