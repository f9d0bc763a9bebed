/*
 * Protobuf enum that picks a FileScanPolicy: optimized scanning or scanning all files.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Torroren.Sdk {

  public enum FileScanPolicy {
    /// <summary>
    /// FileScanTypeOptimized is 0, so a policy left unset in a message reads as optimized rather
    /// than all files.
    /// </summary>
    [pbr::OriginalName("FILE_SCAN_TYPE_OPTIMIZED")] FileScanTypeOptimized = 0,
    [pbr::OriginalName("FILE_SCAN_TYPE_ALL_FILES")] FileScanTypeAllFiles = 1,
  }

}

#endregion Designer generated code
