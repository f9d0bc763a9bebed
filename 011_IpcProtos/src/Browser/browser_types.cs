/*
 * Defines protobuf-numbered enums for the browsers the app knows, the kinds of browsing data it
 * can act on, and the way a browser stores cookies. Each enum reserves zero for an undefined or
 * unknown value.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Ipc.Protos.Browser {

  #region Enums
  /// <summary>
  /// UndefinedBrowser at zero means a message with no browser set reads as no browser, not as
  /// Chrome.
  /// </summary>
  public enum Browser {
    [pbr::OriginalName("UNDEFINED_BROWSER")] UndefinedBrowser = 0,
    [pbr::OriginalName("CHROME")] Chrome = 1,
    [pbr::OriginalName("EDGE")] Edge = 2,
    [pbr::OriginalName("FIREFOX")] Firefox = 3,
    [pbr::OriginalName("OPERA")] Opera = 4,
    [pbr::OriginalName("SAFARI")] Safari = 5,
    [pbr::OriginalName("BRAVE")] Brave = 6,
    [pbr::OriginalName("IE")] Ie = 7,
  }

  public enum BrowserCategory {
    [pbr::OriginalName("UNDEFINED_CATEGORY")] UndefinedCategory = 0,
    [pbr::OriginalName("HISTORY")] History = 1,
    [pbr::OriginalName("COOKIES")] Cookies = 2,
    [pbr::OriginalName("DOWNLOADS")] Downloads = 3,
    [pbr::OriginalName("CACHED_ITEMS")] CachedItems = 4,
    [pbr::OriginalName("SAVED_LOGINS")] SavedLogins = 5,
  }

  /// <summary>
  ///Where cookies are stored within the browser implementation
  /// </summary>
  public enum CookieStorage {
    /// <summary>
    /// Zero marks an unknown storage, so an unset field lands here and not on Folders.
    /// </summary>
    [pbr::OriginalName("UNKNOWN_COOKIE_STORAGE")] UnknownCookieStorage = 0,
    [pbr::OriginalName("FOLDERS")] Folders = 1,
    [pbr::OriginalName("WININET")] Wininet = 2,
    [pbr::OriginalName("SQLITE")] Sqlite = 3,
  }

  #endregion

}

#endregion Designer generated code
