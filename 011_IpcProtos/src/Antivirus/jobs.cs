/*
 * Declares the numbered states and options that protocol buffer messages use for antivirus jobs:
 * how an on-demand scan is starting, its running status and type, the pause, resume and stop
 * commands, what happens to a detected threat, which quarantine backend holds files, which files
 * get scanned and how often definitions refresh. Only the numbers cross the wire, while
 * OriginalName supplies the text name for reflection and JSON. An unset field reads as its enum's
 * zero member, so an empty VirusDetectedAction means Quarantine and an empty AvFileTypesToScan
 * means Smart.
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
  /// UndefinedState at zero lets a receiver tell a missing starting state from Initialising (1).
  /// </summary>
  public enum OnDemandScanStartingState {
    [pbr::OriginalName("UNDEFINED_STATE")] UndefinedState = 0,
    [pbr::OriginalName("INITIALISING")] Initialising = 1,
    [pbr::OriginalName("DEFINITIONS_UPDATE")] DefinitionsUpdate = 2,
    [pbr::OriginalName("READY_TO_SCAN")] ReadyToScan = 3,
    [pbr::OriginalName("SCAN_RUNNING")] ScanRunning = 4,
    [pbr::OriginalName("SCAN_FAILED_TO_RUN")] ScanFailedToRun = 5,
  }

  public enum OnDemandScanStatus {
    [pbr::OriginalName("UNDEFINED_STATUS")] UndefinedStatus = 0,
    [pbr::OriginalName("RUNNING")] Running = 1,
    [pbr::OriginalName("STOPPED")] Stopped = 2,
    /// <summary>
    /// finished scanning
    /// </summary>
    [pbr::OriginalName("FINISHED")] Finished = 3,
    /// <summary>
    /// error occured while scanning
    /// </summary>
    [pbr::OriginalName("ERROR")] Error = 4,
    [pbr::OriginalName("ABORTED")] Aborted = 5,
  }

  /// <summary>
  /// Zero is UndefinedScan, so a request without a scan type reads as undefined, not as a quick
  /// scan.
  /// </summary>
  public enum OnDemandScanType {
    [pbr::OriginalName("UNDEFINED_SCAN")] UndefinedScan = 0,
    [pbr::OriginalName("QUICK")] Quick = 1,
    [pbr::OriginalName("SYSTEM")] System = 2,
    [pbr::OriginalName("CUSTOM_UI")] CustomUi = 3,
    [pbr::OriginalName("CUSTOM_EXPLORER_CONTEXT_MENU")] CustomExplorerContextMenu = 4,
    [pbr::OriginalName("CUSTOM_COMMAND_LINE_ARGS")] CustomCommandLineArgs = 5,
    [pbr::OriginalName("ALL_REMOVABLE")] AllRemovable = 6,
    [pbr::OriginalName("CUSTOM_FILE")] CustomFile = 7,
  }

  /// <summary>
  /// Pause is zero, so a command message with no action set reads as a pause request.
  /// </summary>
  public enum ScanSupportedAction {
    [pbr::OriginalName("PAUSE")] Pause = 0,
    [pbr::OriginalName("RESUME")] Resume = 1,
    [pbr::OriginalName("STOP")] Stop = 2,
  }

  public enum VirusDetectedAction {
    [pbr::OriginalName("QUARANTINE")] Quarantine = 0,
    [pbr::OriginalName("DELETE")] Delete = 1,
    [pbr::OriginalName("ASK")] Ask = 2,
    [pbr::OriginalName("BLOCKED")] Blocked = 3,
    [pbr::OriginalName("UNKNOWN")] Unknown = 4,
    [pbr::OriginalName("VIRUS_DETECTED_ACTION_FIXED")] VirusDetectedAction_Fixed = 5,
  }

  /// <summary>
  /// The last three members reuse 0, 1 and 2: Started equals ScannerSetup, Continued equals
  /// ScannerStarted and Failed equals ScannerErrorNotStarted. PreferredAlias = false makes them the
  /// secondary names in text formatting. A switch can't list both names of a pair as separate
  /// cases, and Enum.ToString on such a value may return either name.
  /// </summary>
  public enum ScanStartingState {
    [pbr::OriginalName("SCANNER_SETUP")] ScannerSetup = 0,
    [pbr::OriginalName("SCANNER_STARTED")] ScannerStarted = 1,
    [pbr::OriginalName("SCANNER_ERROR_NOT_STARTED")] ScannerErrorNotStarted = 2,
    [pbr::OriginalName("STARTED", PreferredAlias = false)] Started = 0,
    [pbr::OriginalName("CONTINUED", PreferredAlias = false)] Continued = 1,
    [pbr::OriginalName("FAILED", PreferredAlias = false)] Failed = 2,
  }

  public enum QuarantineImplementation {
    [pbr::OriginalName("UNDEFINED_IMPLEMENATION")] UndefinedImplemenation = 0,
    /// <summary>
    /// The C# name QualeRa differs from its wire name PW_AV. JSON text and parsing use PW_AV, while
    /// code uses QualeRa.
    /// </summary>
    [pbr::OriginalName("PW_AV")] QualeRa = 1,
    [pbr::OriginalName("SAVAPI")] Savapi = 2,
    [pbr::OriginalName("WIN")] Win = 3,
  }

  public enum AvFileTypesToScan {
    [pbr::OriginalName("SMART")] Smart = 0,
    [pbr::OriginalName("ALL")] All = 1,
    [pbr::OriginalName("SMART_ACCURATE")] SmartAccurate = 2,
  }

  /// <summary>
  /// Only OneHour through TwentyFourHours carry numbers equal to their hour count (1, 3, 6, 12,
  /// 24). FiveMinutes is 0 and DoNotUpdate is 25, so a value can't be turned into an interval by
  /// casting its number to hours.
  /// </summary>
  public enum DefinitionsUpdatePeriod {
    [pbr::OriginalName("FIVE_MINUTES")] FiveMinutes = 0,
    [pbr::OriginalName("ONE_HOUR")] OneHour = 1,
    [pbr::OriginalName("THREE_HOURS")] ThreeHours = 3,
    [pbr::OriginalName("SIX_HOURS")] SixHours = 6,
    [pbr::OriginalName("TWELVE_HOURS")] TwelveHours = 12,
    [pbr::OriginalName("TWENTY_FOUR_HOURS")] TwentyFourHours = 24,
    [pbr::OriginalName("DO_NOT_UPDATE")] DoNotUpdate = 25,
  }

  #endregion

}

#endregion Designer generated code
