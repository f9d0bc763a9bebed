/*
 * Protobuf enum giving an ExtraAuthUserStatus of either signed out or signed in.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Torroren.Sdk {

  public enum ExtraAuthUserStatus {
    /// <summary>
    /// SignedOut is the zero value, so a status field left unset in a message reads as signed out.
    /// </summary>
    [pbr::OriginalName("EXTRA_AUTH_USER_STATUS_SIGNED_OUT")] SignedOut = 0,
    [pbr::OriginalName("EXTRA_AUTH_USER_STATUS_SIGNED_IN")] SignedIn = 1,
  }

}

#endregion Designer generated code
