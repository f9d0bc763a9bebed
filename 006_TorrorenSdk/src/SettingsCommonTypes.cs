/*
 * Protobuf enums shared by settings. LogLevel sets log detail, ScanTemplates lists scan kinds,
 * ArchiveScanOption chooses how archives are scanned, and ArchiveTypes lists archive formats.
 * Values travel as numbers. JSON uses the OriginalName strings, which can differ from the C#
 * names, as they do for the ScanTemplates members.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Torroren.Sdk {

  public enum LogLevel {
    /// <summary>
    /// Unspecified is 0, so a level left unset reads as Unspecified. Basic to Verbose rise from 1
    /// to 3.
    /// </summary>
    [pbr::OriginalName("LOG_LEVEL_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("LOG_LEVEL_BASIC")] Basic = 1,
    [pbr::OriginalName("LOG_LEVEL_ADVANCED")] Advanced = 2,
    [pbr::OriginalName("LOG_LEVEL_VERBOSE")] Verbose = 3,
  }

  public enum ScanTemplates {
    [pbr::OriginalName("SCANTEMPLATE_INTIAL")] ScantemplateIntial = 0,
    /// <summary>
    /// The JSON text for CansActiveProcess is SCANTEMPLATE_SCANS_ACTIVE_PROCESS. Match on the
    /// OriginalName string, not the C# name, when handling JSON.
    /// </summary>
    [pbr::OriginalName("SCANTEMPLATE_SCANS_ACTIVE_PROCESS")] CansActiveProcess = 1,
    [pbr::OriginalName("SCANTEMPLATE_SCANS_QUICK_SYSTEM")] CansQuickSystem = 2,
    [pbr::OriginalName("SCANTEMPLATE_SCANS_REGISTRY")] CansRegistry = 3,
    [pbr::OriginalName("SCANTEMPLATE_SCANS_WINDOWS_TASK")] CansWindowsTask = 4,
    [pbr::OriginalName("SCANTEMPLATE_SCANS_FULL_SYSTEM")] CansFullSystem = 5,
  }

  public enum ArchiveScanOption {
    /// <summary>
    /// ArchiveScanModeAll is 0, so an option left unset reads as scanning all archives, not as
    /// ArchiveScanModeDefault.
    /// </summary>
    [pbr::OriginalName("ARCHIVE_SCAN_MODE_ALL")] ArchiveScanModeAll = 0,
    [pbr::OriginalName("ARCHIVE_SCAN_MODE_DEFAULT")] ArchiveScanModeDefault = 1,
    [pbr::OriginalName("ARCHIVE_SCAN_MODE_USE_EXCLUDED_ARCHIVE_TYPES")] ArchiveScanModeUseExcludedArchiveTypes = 2,
  }

  public enum ArchiveTypes {
    /// <summary>
    /// Intial is 0 and names no format, so an archive type left unset reads as Intial. The formats
    /// run from 1 to 16.
    /// </summary>
    [pbr::OriginalName("ARCHIVE_TYPES_INTIAL")] Intial = 0,
    [pbr::OriginalName("ARCHIVE_TYPES_PDF")] Pdf = 1,
    [pbr::OriginalName("ARCHIVE_TYPES_CHM")] Chm = 2,
    [pbr::OriginalName("ARCHIVE_TYPES_RAR")] Rar = 3,
    [pbr::OriginalName("ARCHIVE_TYPES_ZIP")] Zip = 4,
    [pbr::OriginalName("ARCHIVE_TYPES_CAB")] Cab = 5,
    [pbr::OriginalName("ARCHIVE_TYPES_GZ")] Gz = 6,
    [pbr::OriginalName("ARCHIVE_TYPES_SEVENZIP")] Sevenzip = 7,
    [pbr::OriginalName("ARCHIVE_TYPES_JAR")] Jar = 8,
    [pbr::OriginalName("ARCHIVE_TYPES_RARSFX")] Rarsfx = 9,
    [pbr::OriginalName("ARCHIVE_TYPES_TAR")] Tar = 10,
    [pbr::OriginalName("ARCHIVE_TYPES_ACE")] Ace = 11,
    [pbr::OriginalName("ARCHIVE_TYPES_NSIS")] Nsis = 12,
    [pbr::OriginalName("ARCHIVE_TYPES_ARJ")] Arj = 13,
    [pbr::OriginalName("ARCHIVE_TYPES_AUTOIT")] Autoit = 14,
    [pbr::OriginalName("ARCHIVE_TYPES_INNOSETUP")] Innosetup = 15,
    [pbr::OriginalName("ARCHIVE_TYPES_ISO")] Iso = 16,
  }

}

#endregion Designer generated code
