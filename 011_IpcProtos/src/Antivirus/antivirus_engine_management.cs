/*
 * Defines the integer codes that protocol buffer messages use for the antivirus engine's setup
 * lifecycle: the stage reached while downloading and installing it, the kind of uninstall or
 * licence reset asked for, the state of a repair run and the reason an install failed. Each
 * OriginalName attribute gives the name used by protobuf reflection and JSON text. Binary messages
 * carry only the number, so numbers must not change once peers exchange them. In proto3 a field
 * that was never set reads as the member numbered zero.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Ipc.Protos.Antivirus {

  #region Enums
  /// <summary>
  /// Declaration order follows the numbers, but the numbers don't follow the order of stages.
  /// TokenLoginFailure (11) comes after RestartingService (10), so comparing two states with
  /// less-than or greater-than treats a login failure as a later stage than a service restart.
  /// </summary>
  public enum DownloadInstallProgressState {
    [pbr::OriginalName("NOT_STARTED")] NotStarted = 0,
    [pbr::OriginalName("CLAIMING_LICENCE")] ClaimingLicence = 1,
    [pbr::OriginalName("CREATING_ACCOUNT")] CreatingAccount = 2,
    [pbr::OriginalName("TOKEN_LOGIN")] TokenLogin = 3,
    [pbr::OriginalName("TOKEN_LOGIN_SUCCESSFULL")] TokenLoginSuccessfull = 4,
    [pbr::OriginalName("ACCOUNT_CREATED_SUCCESSFULLY")] AccountCreatedSuccessfully = 5,
    [pbr::OriginalName("DOWNLOADING_ENGINE")] DownloadingEngine = 6,
    [pbr::OriginalName("INSTALLING_ENGINE")] InstallingEngine = 7,
    [pbr::OriginalName("INITIALISING_ENGINE")] InitialisingEngine = 8,
    [pbr::OriginalName("REMOVING_LEGACY_ENGINE")] RemovingLegacyEngine = 9,
    [pbr::OriginalName("RESTARTING_SERVICE")] RestartingService = 10,
    [pbr::OriginalName("TOKEN_LOGIN_FAILURE")] TokenLoginFailure = 11,
    /// <summary>
    /// Members 12 to 16 use the full upper-case wire name as their C# identifier, unlike the rest
    /// of this enum. References must use that spelling, for example
    /// DownloadInstallProgressState.INSTALLSTATE_DOWNLOAD_INSTALLER for 13.
    /// </summary>
    [pbr::OriginalName("INSTALLSTATE_CREATING_PRIVATE_WIFI")] INSTALLSTATE_CREATING_PRIVATE_WIFI = 12,
    [pbr::OriginalName("INSTALLSTATE_DOWNLOAD_INSTALLER")] INSTALLSTATE_DOWNLOAD_INSTALLER = 13,
    [pbr::OriginalName("INSTALLSTATE_DOWNLOAD_UPGRADE_SERVICE")] INSTALLSTATE_DOWNLOAD_UPGRADE_SERVICE = 14,
    [pbr::OriginalName("INSTALLSTATE_SDK_INSTALLER_MULTIPLE_ATTEMPTS")] INSTALLSTATE_SDK_INSTALLER_MULTIPLE_ATTEMPTS = 15,
    [pbr::OriginalName("INSTALLSTATE_WAITING_FOR_DOWNLOADER")] INSTALLSTATE_WAITING_FOR_DOWNLOADER = 16,
    [pbr::OriginalName("VALIDATING_COMPUTER")] ValidatingComputer = 17,
    [pbr::OriginalName("DONE")] Done = 18,
  }

  /// <summary>
  /// Zero is AvUninstallRemoveAllData, so a message that never sets this field asks for the
  /// uninstall that discards all data, not the one that keeps it. An explicit 0 and an unset field
  /// can't be told apart.
  /// </summary>
  public enum ChangeAvEngineType {
    [pbr::OriginalName("AV_UNINSTALL_REMOVE_ALL_DATA")] AvUninstallRemoveAllData = 0,
    [pbr::OriginalName("AV_UNINSTALL_KEEP_ALL_DATA")] AvUninstallKeepAllData = 1,
    [pbr::OriginalName("AV_CLEAR_LICENCE")] AvClearLicence = 2,
  }

  /// <summary>
  /// Requesting (3) is numbered after RepairCheckFinished (2), so the numbers don't order the
  /// repair's steps.
  /// </summary>
  public enum RepairAvEngineProgressState {
    [pbr::OriginalName("REPAIR_NOT_RUNNING")] RepairNotRunning = 0,
    [pbr::OriginalName("REPAIR_RUNNING")] RepairRunning = 1,
    [pbr::OriginalName("REPAIR_CHECK_FINISHED")] RepairCheckFinished = 2,
    [pbr::OriginalName("REQUESTING")] Requesting = 3,
  }

  /// <summary>
  /// NoError is zero, so an unset error field reads as success. SuccessButRebootNeeded (3) is a
  /// non-zero success. A check that treats every value other than NoError as a failure would
  /// therefore count 3 as failed.
  /// </summary>
  public enum QualeRaInstallError {
    [pbr::OriginalName("NO_ERROR")] NoError = 0,
    [pbr::OriginalName("LICENCE")] Licence = 1,
    [pbr::OriginalName("CONFIG_FILE")] ConfigFile = 2,
    [pbr::OriginalName("SUCCESS_BUT_REBOOT_NEEDED")] SuccessButRebootNeeded = 3,
    [pbr::OriginalName("FAILURE_AND_REBOOT_NEEDED")] FailureAndRebootNeeded = 4,
    [pbr::OriginalName("NO_INTERNET")] NoInternet = 5,
    [pbr::OriginalName("NOT_ENOUGH_DISK_SPACE")] NotEnoughDiskSpace = 6,
    [pbr::OriginalName("ACS_CODE_SIGNING_UPDATE_MISSING")] AcsCodeSigningUpdateMissing = 7,
    [pbr::OriginalName("FAILED_DUE_TO_SAFE_MODE")] FailedDueToSafeMode = 8,
    [pbr::OriginalName("CONFLICTING_AV_DALROTIA")] ConflictingAvDalrotia = 9,
    [pbr::OriginalName("CONFLICTING_AV_UNKNOWN")] ConflictingAvUnknown = 10,
    [pbr::OriginalName("OTHER")] Other = 11,
    [pbr::OriginalName("INSTALLER_LAUNCH_FAILURE")] InstallerLaunchFailure = 12,
    [pbr::OriginalName("ANTIVIRUS_NOT_RUNNING")] AntivirusNotRunning = 13,
    [pbr::OriginalName("EXTERNAL_SELF_PROTECTION")] ExternalSelfProtection = 14,
    [pbr::OriginalName("EXTRACTION_CANCELLED")] ExtractionCancelled = 15,
    [pbr::OriginalName("FAIL_TO_COPY_FILE_DURING_PDU_UPGRADE", PreferredAlias = false)] FailToCopyFileDuringPduUpgrade = 6,
    [pbr::OriginalName("INSTALLER_NOT_DOWNLOADED")] InstallerNotDownloaded = 17,
  }

  #endregion

}

#endregion Designer generated code
