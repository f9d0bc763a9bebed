/*
 * Protobuf enum of QuaType kinds: file, email or URL.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Torroren.Sdk {

  public enum QuaType {
    /// <summary>
    /// File is 0, so an item whose type field is unset reads as File rather than Email or Url.
    /// </summary>
    [pbr::OriginalName("QUA_TYPE_FILE")] File = 0,
    [pbr::OriginalName("QUA_TYPE_EMAIL")] Email = 1,
    [pbr::OriginalName("QUA_TYPE_URL")] Url = 2,
  }

}

#endregion Designer generated code
