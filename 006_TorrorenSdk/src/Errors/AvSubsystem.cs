/*
 * Protobuf enum naming an AvSubsystem.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Torroren.Sdk.Errors {

  public enum AvSubsystem {
    [pbr::OriginalName("AV_SUBSYSTEM_1")] Subsystem1 = 0,
    [pbr::OriginalName("AV_SUBSYSTEM_2")] Subsystem2 = 1,
    /// <summary>
    /// Unknown is 1000, which leaves 2 to 999 free for more subsystems. An unset field reads as
    /// Subsystem1 (0), not as Unknown.
    /// </summary>
    [pbr::OriginalName("AV_SUBSYSTEM_UNKNOWN")] Unknown = 1000,
  }

}

#endregion Designer generated code
