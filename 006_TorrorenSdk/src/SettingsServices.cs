/*
 * Protobuf enums for update outcomes. In UpdateResult, 0 and 1 are successes and 2 to 11 are
 * distinct failures. UpdateLicenseResult has only the two success values.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Torroren.Sdk {

  public enum UpdateResult {
    [pbr::OriginalName("UPDATE_RESULT_SUCCESS")] Success = 0,
    /// <summary>
    /// SuccessReloadNeeded is 1, so a success check has to accept both 0 and 1. For example, a
    /// result of 1 is a success, not a failure.
    /// </summary>
    [pbr::OriginalName("UPDATE_RESULT_SUCCESS_RELOAD_NEEDED")] SuccessReloadNeeded = 1,
    [pbr::OriginalName("UPDATE_RESULT_DOWNLOAD_ERROR")] DownloadError = 2,
    [pbr::OriginalName("UPDATE_RESULT_UPDATE_ALREADY_RUNNING")] UpdateAlreadyRunning = 3,
    [pbr::OriginalName("UPDATE_RESULT_ENDPOINT_PROTECTION_SERVICE_BUSY")] EndpointProtectionServiceBusy = 4,
    [pbr::OriginalName("UPDATE_RESULT_INTERNAL_ERROR")] InternalError = 5,
    [pbr::OriginalName("UPDATE_RESULT_NO_SPACE_ON_DEVICE")] NoSpaceOnDevice = 6,
    /// <summary>
    /// Values 7 to 10 add engine and delta variants of DownloadError (2) and InternalError (5).
    /// </summary>
    [pbr::OriginalName("UPDATE_RESULT_ENGINE_DOWNLOAD_ERROR")] EngineDownloadError = 7,
    [pbr::OriginalName("UPDATE_RESULT_DELTA_DOWNLOAD_ERROR")] DeltaDownloadError = 8,
    [pbr::OriginalName("UPDATE_RESULT_ENGINE_INTERNAL_ERROR")] EngineInternalError = 9,
    [pbr::OriginalName("UPDATE_RESULT_DELTA_INTERNAL_ERROR")] DeltaInternalError = 10,
    [pbr::OriginalName("UPDATE_RESULT_UPDATE_BACKUP_ERROR")] UpdateBackupError = 11,
  }

  public enum UpdateLicenseResult {
    /// <summary>
    /// Both members mean success, so a result left unset (0) reads as Success.
    /// </summary>
    [pbr::OriginalName("UPDATE_LICENSE_RESULT_SUCCESS")] Success = 0,
    [pbr::OriginalName("UPDATE_LICENSE_RESULT_SUCCESS_RELOAD_NEEDED")] SuccessReloadNeeded = 1,
  }

}

#endregion Designer generated code
