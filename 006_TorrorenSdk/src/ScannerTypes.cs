/*
 * Protobuf enums for scanning. FileScanResult gives the outcome for one file, and ScanStatus gives
 * the state of a whole scan. In each enum, the zero member is what an unset field reads as.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Torroren.Sdk {

  public enum FileScanResult {
    /// <summary>
    /// Success is 0, so a file result left unset reads as Success.
    /// </summary>
    [pbr::OriginalName("FILE_SCAN_RESULT_SUCCESS")] Success = 0,
    [pbr::OriginalName("FILE_SCAN_RESULT_EXCLUDED")] Excluded = 1,
    [pbr::OriginalName("FILE_SCAN_RESULT_ERROR")] Error = 2,
    [pbr::OriginalName("FILE_SCAN_RESULT_REPAIRED")] Repaired = 3,
  }

  public enum ScanStatus {
    /// <summary>
    /// Running is 0, so a status left unset reads as Running rather than Stopped or Finished.
    /// </summary>
    [pbr::OriginalName("SCAN_STATUS_RUNNING")] Running = 0,
    [pbr::OriginalName("SCAN_STATUS_STOPPED")] Stopped = 1,
    [pbr::OriginalName("SCAN_STATUS_FINISHED")] Finished = 2,
    [pbr::OriginalName("SCAN_STATUS_ERROR")] Error = 3,
    [pbr::OriginalName("SCAN_STATUS_PAUSED")] Paused = 4,
    [pbr::OriginalName("SCAN_STATUS_PREPARING_TO_PAUSE")] PreparingToPause = 5,
  }

}

#endregion Designer generated code
