/*
 * Protobuf enum of the action taken on a behaviour detection: terminate alone, or terminate and
 * quarantine.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Torroren.Sdk {

  public enum OnBehaviourDetectAction {
    /// <summary>
    /// BehaviourTerminate is 0, so an action left unset reads as terminating without quarantine.
    /// </summary>
    [pbr::OriginalName("BEHAVIOUR_TERMINATE")] BehaviourTerminate = 0,
    [pbr::OriginalName("BEHAVIOUR_TERMINATE_QUARANTINE")] BehaviourTerminateQuarantine = 1,
  }

}

#endregion Designer generated code
