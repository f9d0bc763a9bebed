/*
 * Protobuf enums for protection state: ProtectionStatus, WscRegisterState, OnAccessScanState and
 * MigrationStatus. Numbers travel in binary data and the OriginalName strings in JSON. Renaming a
 * C# member leaves stored data readable, but renumbering a member does not.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Torroren.Sdk {

  public enum ProtectionStatus {
    [pbr::OriginalName("PROTECTION_STATUS_INACTIVE")] Inactive = 0,
    [pbr::OriginalName("PROTECTION_STATUS_ACTIVE")] Active = 1,
  }

  public enum WscRegisterState {
    /// <summary>
    /// WscRegistered is 0, so a state left unset reads as registered.
    /// </summary>
    [pbr::OriginalName("WSC_REGISTERED")] WscRegistered = 0,
    [pbr::OriginalName("WSC_UNREGISTERED")] WscUnregistered = 1,
  }

  public enum OnAccessScanState {
    /// <summary>
    /// The JSON names start with PROTECTION_STATUS_, as in ProtectionStatus, but end in DISABLED
    /// and ENABLED. This is still a separate type from ProtectionStatus.
    /// </summary>
    [pbr::OriginalName("PROTECTION_STATUS_DISABLED")] ProtectionStatusDisabled = 0,
    [pbr::OriginalName("PROTECTION_STATUS_ENABLED")] ProtectionStatusEnabled = 1,
  }

  public enum MigrationStatus {
    /// <summary>
    /// MigrationSuccess is 0, so a status left unset reads as success. The failure kinds take 1 to
    /// 4.
    /// </summary>
    [pbr::OriginalName("MIGRATION_SUCCESS")] MigrationSuccess = 0,
    [pbr::OriginalName("MIGRATION_FAILED")] MigrationFailed = 1,
    [pbr::OriginalName("MIGRATION_FILE_NOT_FOUND")] MigrationFileNotFound = 2,
    [pbr::OriginalName("MIGRATION_INVALID_DATA")] MigrationInvalidData = 3,
    [pbr::OriginalName("MIGRATION_NO_DISK_SPACE")] MigrationNoDiskSpace = 4,
  }

}

#endregion Designer generated code
