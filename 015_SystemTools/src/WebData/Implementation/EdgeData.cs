/*
 * Finds Microsoft Edge's per-user data under the Local AppData shell folder, reads history,
 * cookies, saved login entries, downloads and cache files from it, and deletes them on request.
 * Profile folders are worked out once, on first use, through Profiles. Each path-list property
 * (history, cookies, login data, cache, GPU cache) rebuilds its list from those profiles every
 * time it is read, and falls back to a Default-profile path if that throws. The TryGet methods
 * fill the base-class collections, and ClearCookies and ClearCachedItems then work from those
 * collections, so the matching TryGet call must run first. Extension checks parse the Default
 * profile's Secure Preferences JSON, and InstallExtensionLegit adds or deletes a per-extension
 * subkey under a PreApproved registry key for the user SID.
 */
using Ipc.Protos.Browser;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Utilizr;
using Utilizr.Extensions;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Win.Info;
using Utilizr.Win.Util;
using Path = System.IO.Path;

namespace SystemTools.WebData.Implementation;

/// <summary>
/// Edge follows the Chromium layout, so each profile folder under User Data holds its own History,
/// Network\Cookies, Login Data, Cache and GPUCache entries.
/// </summary>
public class EdgeData : AbstractWebData
{
    public override string ProcessName => "msedge";

    public override Browser WebBrowser => Browser.Edge;

    public override CookieStorage CookieStorage => CookieStorage.Sqlite;

    protected override string UserChoiceRegistryValue => "MSEdgeHTM";

    public override bool HasExtendedSupport => false;

    /// <summary>
    /// Every read of this property, and of the other list properties below, builds a new list from
    /// Profiles. A foreach over it therefore takes one snapshot.
    /// </summary>
    protected List<string> HistorySQLiteFiles => GetEdgeUserHistoryPaths();

    protected List<string> CookieSQLiteFiles => GetEdgeUserCookiesPaths();

    protected List<string> ChacheDataPaths => GetCacheDataPath();

    protected List<string> LoginDataPaths => GetLoginData();

    protected List<string> GpuPaths => GetGPUPaths();

    /// <summary>
    /// Points only at the Default profile's Login Data, whereas LoginDataPaths covers every profile
    /// found.
    /// </summary>
    protected string LogonsSQLiteFile => Path.Combine(GetEdgeUserDataLocalPath(), "Default", "Login Data");

    /// <summary>
    /// Stays null until Profiles is first read or SetUserProfilePaths is called. After that the
    /// same list is reused.
    /// </summary>
    private List<string> _profiles;
    private List<string> Profiles
    {
        get
        {
            if (_profiles == null)
                SetUserProfilePaths();

            return _profiles;
        }
    }

    /// <summary>
    /// The SID is kept by the base class and used as _userSID when the registry key is opened in
    /// InstallExtensionLegit.
    /// </summary>
    public EdgeData(string userSID)
        : base(userSID)
    {
    }

    /// <summary>
    /// Public, so a caller can run it again to rebuild the cached profile list. If the Chromium
    /// profile scan throws, the cache becomes a one-item list holding User Data\Default.
    /// </summary>
    public void SetUserProfilePaths()
    {
        var paths = new List<string>();
        var edgeData = GetEdgeUserDataLocalPath();
        try
        {
            // If this call throws, paths is still the empty list created above, so the catch
            // leaves exactly one fallback entry.
            paths = SetupChromiumUserProfilePaths(edgeData);
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex);
            paths.Add(Path.Combine(GetEdgeUserDataLocalPath(), "Default"));
        }

        _profiles = paths;
    }

    /// <summary>
    /// Joins GPUCache onto each profile folder. The catch covers failures while reading Profiles or
    /// joining paths, and its fallback is GpuCache directly under User Data, not under a profile.
    /// </summary>
    private List<string> GetGPUPaths()
    {
        var gpuPaths = new List<string>();
        try
        {
            foreach (var profile in Profiles)
            {
                gpuPaths.Add(Path.Join(profile,"GPUCache"));
            }
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex);
            gpuPaths.Add(Path.Join(GetEdgeUserDataLocalPath(), "GpuCache"));
        }

        return gpuPaths;
    }
    /// <summary>
    /// One Cache folder per profile, with User Data\Cache as the fallback. The folders are not
    /// checked for existence here.
    /// </summary>
    private List<string> GetCacheDataPath()
    {
        var cachePaths = new List<string>();
        try
        {
            foreach (var profile in Profiles)
            {
                cachePaths.Add(Path.Join(profile,"Cache") );
            }
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex);
            cachePaths.Add(Path.Join(GetEdgeUserDataLocalPath(), "Cache") );
        }
        return cachePaths;
    }

    /// <summary>
    /// Modern profiles keep cookies in a Network subfolder, but the fallback path is
    /// Default\Cookies without that subfolder.
    /// </summary>
    private List<string> GetEdgeUserCookiesPaths()
    {
        var cookiePaths = new List<string>();
        try
        {
            foreach (var profile in Profiles)
            {
                var p = Path.Combine(profile, "Network", "Cookies");
                cookiePaths.Add(p);
            }
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex);
            cookiePaths.Add(Path.Combine(GetEdgeUserDataLocalPath(), "Default", "Cookies") );
        }
        return cookiePaths;
    }
    
    /// <summary>
    /// One Login Data SQLite file per profile. The Default profile's file is used if enumeration
    /// fails.
    /// </summary>
    private List<string> GetLoginData()
    {
        var loginPaths = new List<string>();
        try
        {
            foreach (var profile in Profiles)
            {
                loginPaths.Add(Path.Combine(profile, "Login Data"));
            }
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex);
            loginPaths.Add(Path.Combine(GetEdgeUserDataLocalPath(), "Default", "Login Data"));
        }

        return loginPaths;
    }

    /// <summary>
    /// Each profile's History database. It also holds the downloads tables used by the download
    /// methods below.
    /// </summary>
    private List<string> GetEdgeUserHistoryPaths()
    {
        var historyPaths = new List<string>();
        try
        {
            foreach (var profile in Profiles)
            {
                var p = Path.Combine(profile, "History");
                historyPaths.Add(p);
            }
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex);
            historyPaths.Add(Path.Combine(GetEdgeUserDataLocalPath(), "Default", "History") );
        }
        return historyPaths;
    }

    /// <summary>
    /// Builds &lt;local app data&gt;\Microsoft\Edge\User Data from the folder that the base-class
    /// helper returns for the "Local AppData" shell-folder name.
    /// </summary>
    private string GetEdgeUserDataLocalPath()
    {
        return Path.Combine(GetExplorerShellFolder("Local AppData"), "Microsoft", "Edge", "User Data");
    }

    /// <summary>
    /// Checks Program Files\Microsoft\Edge first. Only on a 64-bit OS does it also try Program
    /// Files (x86), so a 32-bit OS returns false after the first miss.
    /// </summary>
    public override bool IsInstalled()
    {
        var pathSuffix = Path.Combine("Microsoft", "Edge");
        var edgeDataPath = KnownFolders.GetProgramFiles();

        if (Directory.Exists(Path.Combine(edgeDataPath, pathSuffix)))
        {
            return true;
        }

        if (!Platform.Is64BitOS)
        {
            return false;
        }

        edgeDataPath = KnownFolders.GetProgramFilesx86();
       return Directory.Exists(Path.Combine(edgeDataPath, pathSuffix));
    }

    /// <summary>
    /// Replaces History on every call. For each profile it reads url and visit_count from the urls
    /// table, passing last_visit_time as the helper's extra argument, and appends the rows parsed
    /// by HistoryInfo.
    /// </summary>
    public override void TryGetHistory()
    {
        History = new List<HistoryInfo>();

        foreach (var filePath in HistorySQLiteFiles)
        {
            var data = GetColumnEntriesInSQLite3Table(filePath, "urls", new[] { "url", "visit_count" },
                "last_visit_time");
            History.AddRange(HistoryInfo.FromSqlString(data));
        }
    }

    /// <summary>
    /// Reads host_key, name and path from each profile's cookies table. Every CookieInfo is given
    /// the Default profile's Cookies path, whichever profile file its row came from.
    /// </summary>
    public override void TryGetCookies(bool includeTotalCookies = false)
    {
        Cookies = new List<CookieInfo>();

        foreach (var filePath in CookieSQLiteFiles)
        {
            var cookies = GetColumnEntriesInSQLite3Table(filePath, "cookies", new[] { "host_key", "name", "path" },
                string.Empty);
            Cookies.AddRange(CookieInfo.FromSqlString(WebBrowser, Path.Combine(GetEdgeUserDataLocalPath(), "Default", "Cookies"), cookies));
        }

        // With includeTotalCookies set, the list is returned before RemoveSpecialCookiesFromList
        // runs, so it keeps every cookie read.
        if (includeTotalCookies)
        {
            return;
        }

        RemoveSpecialCookiesFromList(Cookies);
    }

    /// <summary>
    /// Collects only the files directly inside each Cache folder, then inside each GPUCache folder.
    /// EnumerateFiles here does not recurse. Any exception, such as a missing Cache folder, is
    /// logged and ends collection, and files already gathered are kept.
    /// </summary>
    public override void TryGetCachedItems()
    {
        CachedItems = new List<string>();
        try
        {
            foreach (var cachePath in ChacheDataPaths)
            {
                foreach (var file in Directory.EnumerateFiles(cachePath))
                {
                    CachedItems.Add(file);
                }
            }

            foreach (var gpuPath in GpuPaths)
            {
                if (!Directory.Exists(gpuPath))
                {
                    Log.Info(LogCat, "Edge gpu cache path does not exist: " + gpuPath + ". Nothing to clear here.");
                    // This return ends the whole method, not just this folder, so the GPU folders
                    // of later profiles are not listed.
                    return;
                }

                foreach (var file in Directory.EnumerateFiles(gpuPath))
                {
                    CachedItems.Add(file);
                }
            }
        }
        catch (Exception e)
        {
            Log.Exception(LogCat, e);
        }
    }

    /// <summary>
    /// Adds the raw site_url of every row in each profile's downloads table. The values are not
    /// deduplicated across profiles.
    /// </summary>
    public override void TryGetDownloadedItems()
    {
        DownloadedItems = new List<string>();

        foreach (var filePath in HistorySQLiteFiles)
        {
            var data = GetColumnEntriesInSQLite3Table(filePath, "downloads", new[] { "site_url" });
            DownloadedItems.AddRange(data);
        }
    }

    /// <summary>
    /// Reads only origin_url and username_value from each profile's logins table.
    /// </summary>
    public override void TryGetLogons()
    {
        Logins = new List<LoginInfo>();

        foreach (var filePath in LoginDataPaths)
        {
            var data = GetColumnEntriesInSQLite3Table(filePath, "logins", new[] { "origin_url", "username_value" });
            Logins.AddRange(LoginInfo.FromSqlString(data));
        }
    }

    /// <summary>
    /// Runs the three DELETE statements against each profile's History file and sums what the
    /// helper returns. The jump-list files deleted afterwards each add 1. For example, two
    /// databases returning 10 and 5, plus 3 deleted files, give 18.
    /// </summary>
    public override long ClearHistory()
    {
        string sqlQuery = "DELETE FROM urls; DELETE FROM visits; DELETE FROM downloads";

        int returnCount = 0;

        foreach (var filePath in HistorySQLiteFiles)
        {
            try
            {
                returnCount += ExecuteNonQuerySqlite3(filePath, sqlQuery, true);
            }
            catch (SQLiteException e)
            {
                // A file that is not a valid SQLite database is skipped and the next profile is
                // tried. Any other failure is logged and stops the loop, leaving later profiles
                // unchanged.
                if (e.ErrorCode == FileIsNotDatabaseError)
                {
                    continue;
                }
                Log.Error("Error writing to db. Ensure the process msedge is not running.");
                break;
            }
            catch
            {
                Log.Error("Error writing to db. Ensure the process msedge is not running.");
                break;
            }
        }

        // Delete jumplist
        var jumpListFolder = Path.Combine(GetEdgeUserDataLocalPath(), "Default", "File System");

        // Runs even when the database loop stopped early. Only files directly inside Default\File
        // System are removed, and a file that cannot be deleted is logged and skipped without
        // adding to the count.
        if (!string.IsNullOrWhiteSpace(jumpListFolder) && Directory.Exists(jumpListFolder))
        {
            foreach (var f in Directory.EnumerateFiles(jumpListFolder))
            {
                try
                {
                    File.Delete(f);
                    returnCount += 1;
                }
                catch
                {
                    Log.Warning("Could not delete Edge jumplist file: " + f);
                }
            }
        }

        return returnCount;
    }


    /// <summary>
    /// Works only from the Cookies list filled by TryGetCookies. It walks from the end so that, if
    /// RemoveCookie takes an entry out of Cookies, the indexes still to be visited are not shifted.
    /// </summary>
    public override long ClearCookies()
    {
        long success = 0;
        for (var i = Cookies.Count - 1; i >= 0; i--)
        {
            success += RemoveCookie(Cookies[i]);
        }

        return success;
    }

    /// <summary>
    /// Deletes the files listed by the last TryGetCachedItems call. A failure on one file is logged
    /// and the rest are still tried. CachedItems itself is not emptied.
    /// </summary>
    public override void ClearCachedItems()
    {
        foreach (var file in CachedItems)
        {
            try
            {
                File.Delete(file);
            }
            catch(Exception ex)
            {
                Log.Exception(LogCat, ex);
            }
        }
    }

    /// <summary>
    /// Empties downloads and downloads_url_chains in each History file. The first failure is logged
    /// and ends the method, so later profiles keep their rows. No count is returned.
    /// </summary>
    public override void ClearDownloadedItems()
    {
        string sqlQuery = "DELETE FROM downloads; DELETE FROM downloads_url_chains;";

        foreach (var filePath in HistorySQLiteFiles)
        {
            try
            {
                ExecuteNonQuerySqlite3(filePath, sqlQuery, true);
            }
            catch
            {
                Log.Error("Error writing to db. Ensure the process msedge is not running.");
                return;
            }
        }
    }

    /// <summary>
    /// Empties the logins table of each profile's Login Data file. As with downloads, the first
    /// failure is logged and stops the remaining profiles.
    /// </summary>
    public override void ClearLogons()
    {
        string sqlQuery = "DELETE from logins";

        foreach (var filePath in LoginDataPaths)
        {
            try
            {
                ExecuteNonQuerySqlite3(filePath, sqlQuery, true);
            }
            catch
            {
                Log.Error("Error writing to db. Ensure the process msedge is not running.");
                return;
            }
        }
    }

    /// <summary>
    /// SQLite cookies are deleted by host_key, name and path from every profile's cookie file, and
    /// the row total is returned. The entry leaves the collection only when at least one row went.
    /// Exceptions from that path are not caught here.
    /// </summary>
    public override int RemoveCookie(CookieInfo cookie)
    {
        if (cookie.CookieType == CookieStorage.Sqlite)
        {
            var sqlQuery = cookie.GenerateRemoveSql("cookies", "host_key", "name", "path");
            int updatedRowTotal = 0;

            foreach (var filePath in CookieSQLiteFiles)
            {
                updatedRowTotal += ExecuteNonQuerySqlite3(filePath, sqlQuery, true);
            }

            if (updatedRowTotal == 0)
            {
                return 0;
            }

            RemoveCookieFromCollection(cookie);
            return updatedRowTotal;
        }

        // Folder-style cookies are deleted as a whole directory (recursively) or as a single file,
        // depending on the attributes.
        if (cookie.CookieType == CookieStorage.Folders)
        {
            try
            {
                var attr = File.GetAttributes(cookie.FilePath);

                if ((attr & FileAttributes.Directory) > 0)
                {
                    Directory.Delete(cookie.FilePath, true);
                    RemoveCookieFromCollection(cookie);
                }

                else if ((attr & FileAttributes.Normal) > 0)
                {
                    File.Delete(cookie.FilePath);
                    RemoveCookieFromCollection(cookie);
                }

                // Reached whenever GetAttributes succeeds, so 1 is returned whether or not a
                // branch above deleted anything. A thrown exception is logged and falls through to
                // return 0.
                return 1;
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex);
            }
        }

        return 0;
    }

    /// <summary>
    /// Searches each profile's History file in turn and stops at the first one that yields a
    /// non-empty url. The result is an empty string if no profile matches.
    /// </summary>
    public override string GetOriginalDownloadUrl(string downloadedFile)
    {
        var url = string.Empty;

        foreach (var filePath in HistorySQLiteFiles)
        {
            ExecuteSQLite3(filePath, (connection) =>
            {
                using var command = new SQLiteCommand(connection);
                command.CommandType = CommandType.Text;
                // A row is returned only when the id belongs to a download matching both the path
                // and the state. The "=" subquery uses only its first row. LIKE treats % and _
                // in the file name as wildcards.
                command.CommandText =
                    "SELECT * FROM downloads_url_chains a WHERE id = (select id FROM downloads where current_path like @currentPath AND state=@downloadState)";

                command.Parameters.Add(new SQLiteParameter("currentPath", downloadedFile));
                command.Parameters.Add(new SQLiteParameter("downloadState", "1"));

                using var reader = command.ExecuteReader();
                if (reader.Read())
                {
                    // Assigns the captured url, which the loop checks after ExecuteSQLite3
                    // returns. Only the first row read is used.
                    url = reader["url"].ToString();
                }
            }, true);

            if (!url.IsNullOrEmpty())
            {
                break;
            }
        }


        return url;
    }

    /// <summary>
    /// Returns null when the preferences cannot be read or anything outside the state block throws.
    /// It returns false when no entry matches. Each child of extensions.settings is one extension,
    /// and values holds the properties of its object.
    /// </summary>
    public override bool? HasExtensionInstalledByName(string extensionName, out bool? isEnabled)
    {
        isEnabled = null;
        try
        {
            // The Edge settings file for extensions. 
            var settingsRoot = GetSettingsRootFromJsonFile();

            if (settingsRoot == null)
            {
                return null;
            }

            foreach (var item in settingsRoot.Children())
            {
                var values = item.Values();
                var installedByDefaultToken = values.FirstOrDefault(p =>
                    "installedByDefault".Equals((p as JProperty)?.Name, StringComparison.OrdinalIgnoreCase));

                if (installedByDefaultToken == null)
                {
                    continue;
                }

                var nameToken = installedByDefaultToken.Values().FirstOrDefault(p =>
                    "name".Equals((p as JProperty)?.Name, StringComparison.OrdinalIgnoreCase));

                if (nameToken == null)
                {
                    continue;
                }

                // Compares the first value of installedByDefault.name with the requested name,
                // ignoring case. A missing or empty value counts as no match.
                var match = nameToken.Values()?.First()?.Value<string>()
                    ?.Equals(extensionName, StringComparison.OrdinalIgnoreCase) == true;

                if (match)
                {
                    try
                    {
                        var stateToken = values.FirstOrDefault(p =>
                            "state".Equals((p as JProperty)?.Name, StringComparison.OrdinalIgnoreCase));

                        if (stateToken != null)
                        {
                            // 2 == Not installed
                            // 0 == Disabled, installed
                            // anything else == Enabled, installed
                            int? state = stateToken.Values()?.First()?.Value<int>();
                            // For example, state 0 gives isEnabled false and state 1 gives true.
                            // With no state property, isEnabled stays null.
                            isEnabled = state != 0 && state != 2;

                            if (state == 2)
                            {
                                return false;
                            }
                        }

                        // The minimum is defined by the base class. An entry with fewer properties
                        // is reported as not installed, even when its state says otherwise.
                        if (values.Count() < _chromiumMinimumExtensionInstalledProperties)
                        {
                            // It is possible for an extension to be installed but with so few properties that there are not
                            // enough to fill out to be a custom installed extension. We do NOT consider this to be
                            // installing an extension as it is not listed in Edge's app or extensions page.
                            return false;
                        }
                    }
                    catch (Exception stateEx)
                    {
                        // A failure while reading state or counting properties is only logged, and
                        // the match is still reported as installed.
                        Log.Exception(LogCat, stateEx, "Unable to determine enabled state of {ExtensionName}", extensionName);
                    }

                    return true;
                }
            }

            return false;
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex);
        }

        return null;
    }

    /// <summary>
    /// Same state and property-count rules as the name lookup, but the match is on the settings key
    /// itself, compared with extensionID ignoring case. A null extensionID throws inside the try
    /// and gives null.
    /// </summary>
    public override bool? HasExtensionInstalledByID(string extensionID, out bool? isEnabled)
    {
        isEnabled = null;
        try
        {
            // The Edge settings file for extensions. 
            var settingsRoot = GetSettingsRootFromJsonFile();

            if (settingsRoot == null)
            {
                return null;
            }

            foreach (var item in settingsRoot.Children())
            {
                var name = (item as JProperty)?.Name;
                var match = extensionID.Equals(name, StringComparison.OrdinalIgnoreCase);

                if (match)
                {
                    try
                    {
                        var values = item.Values();
                        var installedByValue = values.FirstOrDefault(p =>
                            "state".Equals((p as JProperty)?.Name, StringComparison.OrdinalIgnoreCase));

                        if (installedByValue != null)
                        {
                            var state = installedByValue.Values()?.First()?.Value<int>();
                            isEnabled = state != 0 && state != 2;

                            if (state == 2)
                            {
                                return false;
                            }
                        }

                        if (values.Count() < _chromiumMinimumExtensionInstalledProperties)
                        {
                            // It is possible for an extension to be installed but with so few properties that there are not
                            // enough to fill out to be a custom installed extension. We do NOT consider this to be
                            // installing an extension as it is not listed in Edge's app or extensions page.
                            return false;
                        }
                    }
                    catch (Exception stateEx)
                    {
                        Log.Exception(LogCat, stateEx, "Unable to determine enabled state of {ExtensionName}", extensionID);
                    }

                    return true;
                }
            }

            return false;
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex);
        }

        return null;
    }

    /// <summary>
    /// Reads only the Default profile's Secure Preferences. A missing file or invalid JSON throws
    /// to the caller, which logs it and returns null. If the file parses but lacks an
    /// extensions.settings object, this logs and returns null.
    /// </summary>
    private JObject GetSettingsRootFromJsonFile()
    {
        string[] fileNameOptions = ["Secure Preferences"];
        foreach (var fileNameOption in fileNameOptions)
        {
            var json = JObject.Parse(File.ReadAllText(Path.Combine(GetEdgeUserDataLocalPath(), "Default", fileNameOption)));
            if (json["extensions"] is JObject extensions && extensions["settings"] is JObject settingsRoot)
            {
                return settingsRoot;
            }
        }

        Log.Info(LogCat, "Could not read the browser extensions settings files. The names of the settings files we attempted to read were: " + String.Join(", ", fileNameOptions));
        return null;
    }

    /// <summary>
    /// Opens Software\Microsoft\Windows\CurrentVersion\Ext\PreApproved for the user SID, writable
    /// and with is32 set. The path is split at its last backslash into parent "...\Ext" and leaf
    /// "PreApproved", so that the leaf can be created under the parent when it is missing.
    /// </summary>
    public override void InstallExtensionLegit(string extensionID, bool isRemove)
    {
        bool is32 = true;
        var extensionsRootRegistryKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Ext\PreApproved";
        var parent = extensionsRootRegistryKeyPath.Substring(0, extensionsRootRegistryKeyPath.LastIndexOf(@"\"));
        var leaf = extensionsRootRegistryKeyPath.Substring(extensionsRootRegistryKeyPath.LastIndexOf(@"\") + 1);

        var extensionsRootRegistryKey = RegistryHelper.GetKeyFromPath(Path.Combine(parent, leaf), is32, _userSID, true);
        if (extensionsRootRegistryKey == null)
        {
            using var regParent = RegistryHelper.GetKeyFromPath(parent, is32, _userSID, true);
            if (regParent == null)
            {
                // Both of these throws stop the method before any extension subkey is touched.
                throw new InvalidOperationException("Could not find the parent registry key to install the edge extension " + extensionID);
            }
            extensionsRootRegistryKey = regParent.CreateSubKey(leaf, true);
            if (extensionsRootRegistryKey == null)
            {
                throw new InvalidOperationException("Could not create the expected registry folder to install the edge extension " + extensionID);
            }
        }

        if (isRemove)
        {
            // RegistryKey.DeleteSubKey with one argument throws ArgumentException when the subkey
            // does not exist, so removing an absent extension fails rather than returning quietly.
            extensionsRootRegistryKey.DeleteSubKey(extensionID);
            return;
        }

        var extensionRegistryKeyExists = extensionsRootRegistryKey.OpenSubKey(extensionID) is not null;
        if (extensionRegistryKeyExists)
        {
            // Adding an extension that is already listed is an error, not a no-op, and the
            // existing key is left untouched.
            throw new ExtensionRegistryKeyExists($"Registry key \"{extensionID}\" already exists at \"{extensionsRootRegistryKey.Name}\"");
        }

        var createdSubkey = extensionsRootRegistryKey.CreateSubKey(extensionID);
        if (createdSubkey == null)
        {
            throw new InvalidOperationException("Could not install edge extension " + extensionID + " as we could not create the expected registry sub-folder for it!");
        }
        // The new subkey gets one string value, _isDefault set to "no", and nothing else.
        createdSubkey.SetValue("_isDefault", "no", RegistryValueKind.String);
    }
}
