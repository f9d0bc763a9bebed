/*
 * Protobuf error-code enum. The binary format carries only the numbers 0 and 1, and JSON uses the
 * OriginalName strings.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Torroren.Sdk.Errors {

  public enum ErrorCodes {
    /// <summary>
    /// ErrCode1 is 0, so a message with no code set reads as ErrCode1.
    /// </summary>
    [pbr::OriginalName("ERR_CODE_1")] ErrCode1 = 0,
    [pbr::OriginalName("ERR_CODE_2")] ErrCode2 = 1,
  }

}

#endregion Designer generated code
