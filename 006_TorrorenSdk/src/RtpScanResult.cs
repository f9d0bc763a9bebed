/*
 * Protobuf enum of RtpScanResult outcomes: clean, malware or error.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Torroren.Sdk {

  public enum RtpScanResult {
    /// <summary>
    /// Clean is 0, so a result left unset reads as Clean, not Error. A number outside 0 to 2 is
    /// kept as a raw integer value.
    /// </summary>
    [pbr::OriginalName("RTP_SCAN_RESULT_CLEAN")] Clean = 0,
    [pbr::OriginalName("RTP_SCAN_RESULT_MALWARE")] Malware = 1,
    [pbr::OriginalName("RTP_SCAN_RESULT_ERROR")] Error = 2,
  }

}

#endregion Designer generated code
