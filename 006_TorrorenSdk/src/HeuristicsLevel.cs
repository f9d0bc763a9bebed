/*
 * Protobuf enum of heuristics levels, ordered from Off (0) through Lazy and Normal to Paranoid
 * (3).
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Torroren.Sdk {

  public enum HeuristicsLevel {
    /// <summary>
    /// Off is 0, so a level left unset in a message reads as Off. The numbers rise with each
    /// stricter level.
    /// </summary>
    [pbr::OriginalName("HEURISTICS_LEVEL_OFF")] Off = 0,
    [pbr::OriginalName("HEURISTICS_LEVEL_LAZY")] Lazy = 1,
    [pbr::OriginalName("HEURISTICS_LEVEL_NORMAL")] Normal = 2,
    [pbr::OriginalName("HEURISTICS_LEVEL_PARANOID")] Paranoid = 3,
  }

}

#endregion Designer generated code
