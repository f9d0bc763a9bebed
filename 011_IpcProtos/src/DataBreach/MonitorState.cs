#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Ipc.Protos.DataBreach {

  #region Enums
  /// <summary>
  /// The values follow the subscription steps in order. An unset field reads as Unsubscribed.
  /// </summary>
  public enum MonitorState {
    /// <summary>
    ///User has not subscribed to Data Breach Monitor 
    /// </summary>
    [pbr::OriginalName("UNSUBSCRIBED")] Unsubscribed = 0,
    /// <summary>
    ///User has subscribed but hasn't yet confirmed their email
    /// </summary>
    [pbr::OriginalName("UNVERIFIED")] Unverified = 1,
    /// <summary>
    ///User has subscribed and confirmed their email
    /// </summary>
    [pbr::OriginalName("SUBSCRIBED")] Subscribed = 2,
    [pbr::OriginalName("THROTTLED", PreferredAlias = false)] Throttled = 1,
  }

  #endregion

}

#endregion Designer generated code
