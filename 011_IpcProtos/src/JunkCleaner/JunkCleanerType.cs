/*
 * Defines the protobuf numbers for the junk-file categories the cleaner works with, from the
 * recycle bin and temporary files through caches, logs, desktop and residual data, numbered 1 to
 * 15 in declaration order.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Ipc.Protos.JunkCleaner {

  #region Enums
  public enum JunkCleanerType {
    /// <summary>
    /// Undefied at zero is what an unset category field reads as. It matches the wire name
    /// UNDEFIED, so references must use that spelling as written.
    /// </summary>
    [pbr::OriginalName("UNDEFIED")] Undefied = 0,
    [pbr::OriginalName("RECYCLE_BIN")] RecycleBin = 1,
    [pbr::OriginalName("TEMPORARY_FILES")] TemporaryFiles = 2,
    [pbr::OriginalName("WINDOWS_CACHED_UPDATES")] WindowsCachedUpdates = 3,
    [pbr::OriginalName("WINDOWS_ERROR_REPORTING_FILES")] WindowsErrorReportingFiles = 4,
    [pbr::OriginalName("THUMBNAILS")] Thumbnails = 5,
    [pbr::OriginalName("WINDOWS_LOGS")] WindowsLogs = 6,
    [pbr::OriginalName("APPLICATION_CACHE")] ApplicationCache = 7,
    [pbr::OriginalName("BROWSER_CACHE")] BrowserCache = 8,
    [pbr::OriginalName("CACHE")] Cache = 9,
    [pbr::OriginalName("COMPLETE_USER")] CompleteUser = 10,
    [pbr::OriginalName("DESKTOP")] Desktop = 11,
    [pbr::OriginalName("OTHER")] Other = 12,
    [pbr::OriginalName("RESIDUAL")] Residual = 13,
    [pbr::OriginalName("TEMP_WINDOWS_FILES")] TempWindowsFiles = 14,
    [pbr::OriginalName("WEB_CACHE")] WebCache = 15,
  }

  #endregion

}

#endregion Designer generated code
