/*
 * Protobuf enums for exclusions. ExclusionType says what is excluded (a file, folder or process),
 * ExclusionAction says whether to add or remove it, and ExclusionResult reports the outcome.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Torroren.Sdk {

  public enum ExclusionResult {
    /// <summary>
    /// Success is 0, so a result left unset reads as Success. A duplicate is reported as
    /// AlreadyExists (1).
    /// </summary>
    [pbr::OriginalName("EXCLUSION_RESULT_SUCCESS")] Success = 0,
    [pbr::OriginalName("EXCLUSION_RESULT_ALREADY_EXISTS")] AlreadyExists = 1,
    [pbr::OriginalName("EXCLUSION_RESULT_INVALID_ARGUMENT")] InvalidArgument = 2,
    [pbr::OriginalName("EXCLUSION_RESULT_FAILURE")] Failure = 3,
  }

  public enum ExclusionType {
    [pbr::OriginalName("EXCLUSION_TYPE_FILE")] File = 0,
    [pbr::OriginalName("EXCLUSION_TYPE_FOLDER")] Folder = 1,
    [pbr::OriginalName("EXCLUSION_TYPE_PROCESS")] Process = 2,
  }

  public enum ExclusionAction {
    /// <summary>
    /// Add is 0, so a request with no action set reads as Add rather than Remove.
    /// </summary>
    [pbr::OriginalName("EXCLUSION_ACTION_ADD")] Add = 0,
    [pbr::OriginalName("EXCLUSION_ACTION_REMOVE")] Remove = 1,
  }

}

#endregion Designer generated code
