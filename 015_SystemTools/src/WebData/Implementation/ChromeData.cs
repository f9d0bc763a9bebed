using Ipc.Protos.Browser;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Data.SQLite;
using Utilizr.Extensions;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Win.Info;
using Path = System.IO.Path;

namespace SystemTools.WebData.Implementation;

/// <summary>
/// Google Chrome keeps the same Chromium profile files as Edge (History, Network\Cookies, Login
/// Data, Cache, Secure Preferences) under its own User Data folder.
/// </summary>
public class ChromeData : AbstractWebData
{
    public override string ProcessName => "chrome";

    public override Browser WebBrowser => Browser.Chrome;

    public override CookieStorage CookieStorage => CookieStorage.Sqlite;

    protected override string UserChoiceRegistryValue => "ChromeHTML";

    public override bool HasExtendedSupport => false;

    private List<string> _profiles;
    /// <summary>
    /// Profiles are found once per instance and then cached. A new instance is needed to see
    /// profiles added later.
    /// </summary>
    private List<string> Profiles => _profiles ??= GetProfiles();

    public ChromeData(string userSID)
        : base(userSID)
    {
    }

    private string GetChromeUserDataLocalPath()
    {
        return Path.Combine(GetExplorerShellFolder("Local AppData"), "Google", "Chrome", "User Data");
    }

    private List<string> GetProfiles()
    {
        try
        {
            return SetupChromiumUserProfilePaths(GetChromeUserDataLocalPath());
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex);
            // If finding profiles throws, only the Default profile is used.
            return new List<string> { Path.Combine(GetChromeUserDataLocalPath(), "Default") };
        }
    }

    private List<string> ProfileFiles(params string[] relativePath)
    {
        // Joins each profile folder with the parts. For example, ("Network", "Cookies") gives
        // <profile>\Network\Cookies for every profile.
        return Profiles.Select(p => Path.Combine(new[] { p }.Concat(relativePath).ToArray())).ToList();
    }

    public override bool IsInstalled()
    {
        var pathSuffix = Path.Combine("Google", "Chrome");
        if (Directory.Exists(Path.Combine(KnownFolders.GetProgramFiles(), pathSuffix)))
        {
            return true;
        }
        // On 64-bit Windows, Chrome may instead be under the x86 Program Files folder. 32-bit
        // Windows has only the one folder.
        if (!Platform.Is64BitOS)
        {
            return false;
        }
        return Directory.Exists(Path.Combine(KnownFolders.GetProgramFilesx86(), pathSuffix));
    }

    public override void TryGetHistory()
    {
        History = new List<HistoryInfo>();
        foreach (var filePath in ProfileFiles("History"))
        {
            History.AddRange(HistoryInfo.FromSqlString(GetColumnEntriesInSQLite3Table(filePath, "urls", new[] { "url", "visit_count" })));
        }
    }

    public override void TryGetCookies(bool includeTotalCookies = false)
    {
        Cookies = new List<CookieInfo>();
        foreach (var filePath in ProfileFiles("Network", "Cookies"))
        {
            var cookies = GetColumnEntriesInSQLite3Table(filePath, "cookies", new[] { "host_key", "name", "path" });
            Cookies.AddRange(CookieInfo.FromSqlString(WebBrowser, filePath, cookies));
        }

        // Returning here keeps the special cookies, so the list holds every cookie.
        if (includeTotalCookies)
        {
            return;
        }

        RemoveSpecialCookiesFromList(Cookies);
    }

    public override void TryGetCachedItems()
    {
        CachedItems = new List<string>();
        // Covers both the page cache and the GPU cache folders. A profile missing either folder is
        // skipped for it.
        foreach (var folder in ProfileFiles("Cache").Concat(ProfileFiles("GPUCache")))
        {
            if (!Directory.Exists(folder))
            {
                continue;
            }
            // Only top-level files are listed. Subfolders are not walked.
            CachedItems.AddRange(Directory.EnumerateFiles(folder));
        }
    }

    public override void TryGetDownloadedItems()
    {
        DownloadedItems = new List<string>();
        foreach (var filePath in ProfileFiles("History"))
        {
            DownloadedItems.AddRange(GetColumnEntriesInSQLite3Table(filePath, "downloads", new[] { "site_url" }));
        }
    }

    public override void TryGetLogons()
    {
        Logins = new List<LoginInfo>();
        foreach (var filePath in ProfileFiles("Login Data"))
        {
            Logins.AddRange(LoginInfo.FromSqlString(GetColumnEntriesInSQLite3Table(filePath, "logins", new[] { "origin_url", "username_value" })));
        }
    }

    public override long ClearHistory()
    {
        long count = 0;
        foreach (var filePath in ProfileFiles("History"))
        {
            // Sums what ExecuteNonQuerySqlite3 returns for all three deletes across profiles. This
            // is not the scanned url count.
            count += ExecuteNonQuerySqlite3(filePath, "DELETE FROM urls; DELETE FROM visits; DELETE FROM downloads");
        }
        return count;
    }

    public override long ClearCookies()
    {
        long count = 0;
        // RemoveCookie may take the cookie out of Cookies. Walking from the end keeps the
        // remaining indexes valid.
        for (var i = Cookies.Count - 1; i >= 0; i--)
        {
            count += RemoveCookie(Cookies[i]);
        }
        return count;
    }

    public override void ClearCachedItems()
    {
        foreach (var file in CachedItems)
        {
            try
            {
                // A failed delete, such as a locked file, is logged, and the remaining files are
                // still deleted.
                File.Delete(file);
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex);
            }
        }
    }

    public override void ClearDownloadedItems()
    {
        foreach (var filePath in ProfileFiles("History"))
        {
            // Also empties downloads_url_chains, which GetOriginalDownloadUrl reads, so cleared
            // downloads have no url left.
            ExecuteNonQuerySqlite3(filePath, "DELETE FROM downloads; DELETE FROM downloads_url_chains;");
        }
    }

    public override void ClearLogons()
    {
        foreach (var filePath in ProfileFiles("Login Data"))
        {
            ExecuteNonQuerySqlite3(filePath, "DELETE from logins");
        }
    }

    public override int RemoveCookie(CookieInfo cookie)
    {
        // Only SQLite-stored cookies can match this query. Any other cookie reports 0 removed.
        if (cookie.CookieType != CookieStorage.Sqlite)
        {
            return 0;
        }

        int count = 0;
        var query = cookie.GenerateRemoveSql("cookies", "host_key", "name", "path");
        // The same delete runs against every profile's cookie file, and the count sums the rows
        // deleted in all of them.
        foreach (var filePath in ProfileFiles("Network", "Cookies"))
        {
            count += ExecuteNonQuerySqlite3(filePath, query);
        }

        // When no row was deleted, the cookie stays in the collection.
        if (count != 0)
        {
            RemoveCookieFromCollection(cookie);
        }
        return count;
    }

    public override string GetOriginalDownloadUrl(string downloadedFile)
    {
        var url = string.Empty;
        foreach (var filePath in ProfileFiles("History"))
        {
            ExecuteSQLite3(filePath, connection =>
            {
                using var command = new SQLiteCommand(connection);
                command.CommandType = CommandType.Text;
                // The parameter means the path needs no quoting. LIKE still treats % and _ in it
                // as wildcards.
                command.CommandText = "SELECT url FROM downloads_url_chains WHERE id = (SELECT id FROM downloads WHERE current_path LIKE @currentPath)";
                command.Parameters.Add(new SQLiteParameter("currentPath", downloadedFile));
                using var reader = command.ExecuteReader();
                if (reader.Read())
                {
                    url = reader["url"].ToString();
                }
            });

            // Stops at the first profile that yields a url. Later profiles are not searched.
            if (!url.IsNullOrEmpty())
            {
                break;
            }
        }
        return url;
    }

    public override bool? HasExtensionInstalledByName(string extensionName, out bool? isEnabled)
    {
        return HasExtension(e => extensionName.Equals(e.Value["manifest"]?["name"]?.Value<string>(), StringComparison.OrdinalIgnoreCase), out isEnabled);
    }

    public override bool? HasExtensionInstalledByID(string extensionID, out bool? isEnabled)
    {
        return HasExtension(e => extensionID.Equals(e.Name, StringComparison.OrdinalIgnoreCase), out isEnabled);
    }

    /// <summary>
    /// Null when the settings cannot be read. A state of 0 means disabled and 2 not installed,
    /// as in Edge.
    /// </summary>
    private bool? HasExtension(Func<JProperty, bool> match, out bool? isEnabled)
    {
        isEnabled = null;
        try
        {
            // Reads only the Default profile's settings, whatever other profiles exist.
            var json = JObject.Parse(File.ReadAllText(Path.Combine(GetChromeUserDataLocalPath(), "Default", "Secure Preferences")));
            if (json["extensions"]?["settings"] is not JObject settings)
            {
                // Returns null, not false, when the settings object is absent: the answer is
                // unknown, not "not installed".
                return null;
            }

            var extension = settings.Properties().FirstOrDefault(match);
            if (extension == null)
            {
                return false;
            }

            var state = extension.Value["state"]?.Value<int>();
            // A missing state counts as enabled.
            isEnabled = state != 0 && state != 2;
            // An entry with fewer properties than the minimum counts as not installed.
            return state != 2 && extension.Value.Count() >= _chromiumMinimumExtensionInstalledProperties;
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex);
        }
        return null;
    }

    /// <summary>
    /// Chrome adds store extensions only from its own store page, so installing opens that page.
    /// </summary>
    public override void InstallExtensionLegit(string extensionID, bool isRemove)
    {
        // Removing does nothing here.
        if (isRemove)
            return;

        Open("https://chromewebstore.google.com/detail/" + extensionID);
    }
}
