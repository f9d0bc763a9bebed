/*
 * Declares protobuf-numbered enums used across the app: add-on activation state, notification
 * categories, progress of log generation, reasons an account changed, and the kinds of item that
 * can be allowed. An unset field in any of them reads as its zero member.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Ipc.Protos.SSApp {

  #region Enums
  /// <summary>
  /// Unlike the other enums here, AddonActiveState has no OriginalName attributes, and its first
  /// three names are upper case while the last two are not. EXPIRED is zero, so an unset add-on
  /// state reads as expired.
  /// </summary>
  public enum AddonActiveState {
    EXPIRED = 0,
    UPGRADE = 1,
    ACTIVE = 2,
    AddonAvailable = 3,
    AddonInvalidTypeOrUnavailable = 4,
  }

  /// <summary>
  /// Zero is UndefinedNotificationCategory, so a notification without a category doesn't fall into
  /// Account.
  /// </summary>
  public enum NotificationCategory {
    [pbr::OriginalName("UNDEFINED_NOTIFICATION_CATEGORY")] UndefinedNotificationCategory = 0,
    [pbr::OriginalName("ACCOUNT")] Account = 1,
    [pbr::OriginalName("ON_DEMAND_SCANS")] OnDemandScans = 2,
    [pbr::OriginalName("VPN_CONNECTIONS")] VpnConnections = 3,
    [pbr::OriginalName("VPN_ERROR")] VpnError = 4,
    [pbr::OriginalName("VPN_INSECURE")] VpnInsecure = 5,
    [pbr::OriginalName("MARKETING")] Marketing = 6,
    [pbr::OriginalName("DATA_BREACH")] DataBreach = 7,
    [pbr::OriginalName("CLUS_MANDATORY")] ClusMandatory = 8,
    [pbr::OriginalName("EDUCATION")] Education = 9,
    [pbr::OriginalName("SUITE")] Suite = 10,
  }

  public enum LogGenerationState {
    [pbr::OriginalName("UNKNOWN_GENERATION_STATE")] UnknownGenerationState = 0,
    [pbr::OriginalName("STARTED")] Started = 1,
    [pbr::OriginalName("IN_PROGRESS")] InProgress = 2,
    [pbr::OriginalName("COMPLETE")] Complete = 3,
    [pbr::OriginalName("FAILURE")] Failure = 4,
    /// <summary>
    /// The C# name Cancelled differs from the wire name LOG_GENERATION_STATE_CANCELLED, and text
    /// formats use the longer name.
    /// </summary>
    [pbr::OriginalName("LOG_GENERATION_STATE_CANCELLED")] Cancelled = 5,
  }

  /// <summary>
  /// Generic is zero, so an update message without a type reads as a generic change.
  /// </summary>
  public enum AccountUpdateType {
    [pbr::OriginalName("GENERIC")] Generic = 0,
    [pbr::OriginalName("DEVICE_LICENCED")] DeviceLicenced = 1,
    [pbr::OriginalName("ACCOUNT_REACTIVATED")] AccountReactivated = 2,
    [pbr::OriginalName("ACCOUNT_TYPE_CHANGED")] AccountTypeChanged = 3,
    [pbr::OriginalName("ACCOUNT_SWITCHED_FREE_TO_TRIAL")] AccountSwitchedFreeToTrial = 4,
    [pbr::OriginalName("ACCOUNT_UPGRADED_TO_PAID")] AccountUpgradedToPaid = 5,
    [pbr::OriginalName("ACCOUNT_EXPIRED")] AccountExpired = 6,
  }

  /// <summary>
  /// Website is zero, so an allowed item with no type set is read as a website.
  /// </summary>
  public enum AllowedItemType {
    [pbr::OriginalName("WEBSITE")] Website = 0,
    [pbr::OriginalName("FILE")] File = 1,
    [pbr::OriginalName("FOLDER")] Folder = 2,
    [pbr::OriginalName("PROCESS")] Process = 3,
    [pbr::OriginalName("TEMPORARY_WEBSITE")] TemporaryWebsite = 4,
  }

  #endregion
}

#endregion Designer generated code
