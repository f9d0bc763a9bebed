/*
 * Gives the protobuf-numbered states of an application uninstall, with Undefined at zero so an
 * unset field means no state was reported rather than Starting.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Ipc.Protos.Applications {

  #region Enums
  public enum UninstallProgressState {
    [pbr::OriginalName("UNDEFINED")] Undefined = 0,
    [pbr::OriginalName("STARTING")] Starting = 1,
    [pbr::OriginalName("REMOVED")] Removed = 2,
    [pbr::OriginalName("FAILED")] Failed = 3,
  }

  #endregion

}

#endregion Designer generated code
