#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Ipc.Protos.Inbox {

  #region Enums
  /// <summary>
  /// The values are not in numeric order. TrialExpiredNowRoundup (26) and MonthlyRoundupPaidExpired
  /// (27) were placed next to related entries. A new entry needs 28 or higher, whatever its
  /// position in the list.
  /// </summary>
  public enum InboxMessageType {
    [pbr::OriginalName("UNKNOWN")] Unknown = 0,
    [pbr::OriginalName("MONTHLY_ROUNDUP_FREE")] MonthlyRoundupFree = 1,
    [pbr::OriginalName("MONTHLY_ROUNDUP_TRIAL_EXPIRED")] MonthlyRoundupTrialExpired = 2,
    [pbr::OriginalName("TRIAL_EXPIRED_NOW_ROUNDUP")] TrialExpiredNowRoundup = 26,
    [pbr::OriginalName("MONTHLY_ROUNDUP_PAID")] MonthlyRoundupPaid = 3,
    [pbr::OriginalName("MONTHLY_ROUNDUP_PAID_EXPIRED")] MonthlyRoundupPaidExpired = 27,
    [pbr::OriginalName("DATA_BREACH_FOUND")] DataBreachFound = 4,
    /// <summary>
    /// Scan results are split by outcome, complete or stopped, by how the scan was triggered, and
    /// by target: quick, system, custom file or custom folder.
    /// </summary>
    [pbr::OriginalName("ON_DEMAND_SCAN_COMPLETE_QUICK")] OnDemandScanCompleteQuick = 5,
    [pbr::OriginalName("ON_DEMAND_SCAN_COMPLETE_SYSTEM")] OnDemandScanCompleteSystem = 6,
    [pbr::OriginalName("ON_DEMAND_SCAN_COMPLETE_CUSTOM_FILE")] OnDemandScanCompleteCustomFile = 7,
    [pbr::OriginalName("ON_DEMAND_SCAN_COMPLETE_CUSTOM_FOLDER")] OnDemandScanCompleteCustomFolder = 8,
    [pbr::OriginalName("ON_DEMAND_SCAN_STOPPED_QUICK")] OnDemandScanStoppedQuick = 9,
    [pbr::OriginalName("ON_DEMAND_SCAN_STOPPED_SYSTEM")] OnDemandScanStoppedSystem = 10,
    [pbr::OriginalName("ON_DEMAND_SCAN_STOPPED_CUSTOM_FILE")] OnDemandScanStoppedCustomFile = 11,
    [pbr::OriginalName("ON_DEMAND_SCAN_STOPPED_CUSTOM_FOLDER")] OnDemandScanStoppedCustomFolder = 12,
    /// <summary>
    /// The scheduled variants, 13 to 20, mirror 5 to 12 in the same order.
    /// </summary>
    [pbr::OriginalName("ON_DEMAND_SCAN_COMPLETE_SCHEDULED_QUICK")] OnDemandScanCompleteScheduledQuick = 13,
    [pbr::OriginalName("ON_DEMAND_SCAN_COMPLETE_SCHEDULED_SYSTEM")] OnDemandScanCompleteScheduledSystem = 14,
    [pbr::OriginalName("ON_DEMAND_SCAN_COMPLETE_SCHEDULED_CUSTOM_FILE")] OnDemandScanCompleteScheduledCustomFile = 15,
    [pbr::OriginalName("ON_DEMAND_SCAN_COMPLETE_SCHEDULED_CUSTOM_FOLDER")] OnDemandScanCompleteScheduledCustomFolder = 16,
    [pbr::OriginalName("ON_DEMAND_SCAN_STOPPED_SCHEDULED_QUICK")] OnDemandScanStoppedScheduledQuick = 17,
    [pbr::OriginalName("ON_DEMAND_SCAN_STOPPED_SCHEDULED_SYSTEM")] OnDemandScanStoppedScheduledSystem = 18,
    [pbr::OriginalName("ON_DEMAND_SCAN_STOPPED_SCHEDULED_CUSTOM_FILE")] OnDemandScanStoppedScheduledCustomFile = 19,
    [pbr::OriginalName("ON_DEMAND_SCAN_STOPPED_SCHEDULED_CUSTOM_FOLDER")] OnDemandScanStoppedScheduledCustomFolder = 20,
    [pbr::OriginalName("CLEAN_UP_SCAN_COMPLETE")] CleanUpScanComplete = 21,
    [pbr::OriginalName("SCHEDULED_CLEAN_UP_SCAN_COMPLETE")] ScheduledCleanUpScanComplete = 22,
    [pbr::OriginalName("UNINSTALL_EVENT")] UninstallEvent = 23,
    [pbr::OriginalName("APP_UPDATED")] AppUpdated = 24,
    [pbr::OriginalName("REALTIME_DETECTION")] RealtimeDetection = 25,
    [pbr::OriginalName("CLEAN_UP_ROUND_UP")] CleanUpRoundUp = 28,
    [pbr::OriginalName("CUS_LESS_THREATS")] CusLessThreats = 29,
    [pbr::OriginalName("CUS_NO_THREATS")] CusNoThreats = 30,
    [pbr::OriginalName("FULL_SCAN_MULTIPLE_THREATS_CLEAN")] FullScanMultipleThreatsClean = 31,
    [pbr::OriginalName("INFORMATION")] Information = 32,
    [pbr::OriginalName("MANUAL_SCAN_RESULT_MULTIPLE_THREATS")] ManualScanResultMultipleThreats = 33,
    [pbr::OriginalName("MONTHLY_SCAN_ROUND_UP_STATS")] MonthlyScanRoundUpStats = 34,
    [pbr::OriginalName("MONTHLY_SILENT_INSTALLS")] MonthlySilentInstalls = 35,
    [pbr::OriginalName("MONTHLY_THREATS_BLOCKED")] MonthlyThreatsBlocked = 36,
    [pbr::OriginalName("MONTHLY_VPN_ROUND_UP_STATS")] MonthlyVpnRoundUpStats = 37,
    [pbr::OriginalName("MULTIPLE_THREATS_CLEAN")] MultipleThreatsClean = 38,
    [pbr::OriginalName("MULTIPLE_THREATS_CLEAN_RESULT")] MultipleThreatsCleanResult = 39,
    [pbr::OriginalName("MULTIPLE_THREATS_THREAT_DELETED")] MultipleThreatsThreatDeleted = 40,
    [pbr::OriginalName("QUICK_SCAN_MULTIPLE_THREATS_CLEAN")] QuickScanMultipleThreatsClean = 41,
    [pbr::OriginalName("QUICK_SCAN_NO_THREATS")] QuickScanNoThreats = 42,
    [pbr::OriginalName("QUICK_SCAN_RESULT_MULTIPLE_THREATS")] QuickScanResultMultipleThreats = 43,
    [pbr::OriginalName("QUICK_SCAN_RESULT_MULTIPLE_THREATS_REMOVED")] QuickScanResultMultipleThreatsRemoved = 44,
    [pbr::OriginalName("QUICK_SCAN_RESULT_ONE_THREAT_REMOVED")] QuickScanResultOneThreatRemoved = 45,
    [pbr::OriginalName("RESOLVED_RESULT")] ResolvedResult = 46,
    [pbr::OriginalName("RESOLVED_RESULT_MULTIPLE_THREATS")] ResolvedResultMultipleThreats = 47,
    [pbr::OriginalName("RESOLVED_RESULT_NO_THREATS_FOUND")] ResolvedResultNoThreatsFound = 48,
    [pbr::OriginalName("RESOLVED_RESULT_ONE_THREAT")] ResolvedResultOneThreat = 49,
    [pbr::OriginalName("RESOLVED_RESULT_THREAT_REMOVED")] ResolvedResultThreatRemoved = 50,
    [pbr::OriginalName("ROUND_UP_DEBUG")] RoundUpDebug = 51,
    [pbr::OriginalName("ROUND_UP_REALTIME_DISABLED")] RoundUpRealtimeDisabled = 52,
    [pbr::OriginalName("ROUND_UP_SCHEDULED_AVSCAN_DISABLED")] RoundUpScheduledAvscanDisabled = 53,
    [pbr::OriginalName("ROUND_UP_SCHEDULED_AVSCAN_ENABLE")] RoundUpScheduledAvscanEnable = 54,
    [pbr::OriginalName("ROUND_UP_SCHEDULED_CLEANUP_DISABLED")] RoundUpScheduledCleanupDisabled = 55,
    [pbr::OriginalName("ROUND_UP_SCHEDULED_CLEANUP_ENABLE")] RoundUpScheduledCleanupEnable = 56,
    [pbr::OriginalName("SCHEDULED_SCAN_RESULT_MULTIPLE_THREATS")] ScheduledScanResultMultipleThreats = 57,
  }

  #endregion

}

#endregion Designer generated code
