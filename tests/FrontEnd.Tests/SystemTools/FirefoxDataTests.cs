using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using SystemTools.WebData.Implementation;
using Xunit;

namespace FrontEnd.Tests.SystemTools
{
    /// <summary>
    /// Reads history and cookies through FirefoxData from a profile folder the test makes. Windows
    /// names the profile folders through the user's registry shell folders, so the test sets the
    /// profile list FirefoxData would have read from profiles.ini.
    /// </summary>
    public class FirefoxDataTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own profile folder, because xUnit makes a new instance of the class
        /// for every test, so no test sees another test's databases.
        /// </summary>
        private readonly string _profile = Path.Combine(Path.GetTempPath(), "ff-tests-" + Guid.NewGuid().ToString("N"));
        private readonly FirefoxData _firefox = new FirefoxData("S-1-5-21-1-1-1-1001");

        public FirefoxDataTests()
        {
            Directory.CreateDirectory(_profile);
            // This sets the private field "_profiles" by name. If the field is renamed, GetField
            // returns null and every test fails here with a NullReferenceException.
            typeof(FirefoxData).GetField("_profiles", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(_firefox, new List<string> { _profile });
        }

        public void Dispose()
        {
            // Pooled SQLite connections keep the database files open. Without this, the recursive
            // delete below can fail on Windows because places.sqlite and cookies.sqlite are still
            // locked.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(_profile, true);
        }

        private void MakeDatabase(string file, params string[] sql)
        {
            // Opening the connection creates the file if it is missing, so the test needs no empty
            // database file beforehand.
            using var connection = new SQLiteConnection("Data Source=" + Path.Combine(_profile, file) + ";");
            connection.Open();
            foreach (var statement in sql)
            {
                using var command = new SQLiteCommand(statement, connection);
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void ReadsAndClearsHistoryAndCookiesOfTheProfileDatabases()
        {
            // Page 1 has two visits and page 2 has one. That gives the visit counts 2 and 1
            // asserted below, and three visit rows in all.
            MakeDatabase("places.sqlite",
                "CREATE TABLE moz_places (id INTEGER PRIMARY KEY, url TEXT)",
                "CREATE TABLE moz_historyvisits (id INTEGER PRIMARY KEY, place_id INTEGER, visit_date INTEGER)",
                "INSERT INTO moz_places VALUES (1, 'https://example.org/'), (2, 'https://example.net/a')",
                "INSERT INTO moz_historyvisits VALUES (1, 1, 1700000000000000), (2, 1, 1700000100000000), (3, 2, 1700000200000000)");
            MakeDatabase("cookies.sqlite",
                "CREATE TABLE moz_cookies (id INTEGER PRIMARY KEY, host TEXT, name TEXT, value TEXT)",
                "INSERT INTO moz_cookies VALUES (1, '.example.org', 'session', 'abc'), (2, 'shop.example.net', 'cart', 'x1')");

            _firefox.TryGetHistory();
            _firefox.TryGetCookies();

            // One entry per page, with its number of visits.
            Assert.Equal(new[] { "https://example.net/a 1", "https://example.org/ 2" },
                _firefox.History.Select(h => $"{h.Url} {h.VisitCount}").OrderBy(s => s));
            Assert.Equal(new[] { ".example.org session abc", "shop.example.net cart x1" },
                _firefox.Cookies.Select(c => $"{c.Host} {c.Name} {c.Path}").OrderBy(s => s));

            // Cleaning removes what was read, so a second read finds nothing.
            Assert.Equal(3, _firefox.ClearHistory());
            Assert.Equal(2, _firefox.ClearCookies());
            _firefox.TryGetHistory();
            _firefox.TryGetCookies();
            Assert.Equal(0, _firefox.HistoryCount);
            Assert.Equal(0, _firefox.CookieCount);
        }

        [Fact]
        public void ClearingDownloadsRemovesTheVisitsOfTheDownloadPages()
        {
            MakeDatabase("places.sqlite",
                "CREATE TABLE moz_places (id INTEGER PRIMARY KEY, url TEXT)",
                "CREATE TABLE moz_historyvisits (id INTEGER PRIMARY KEY, place_id INTEGER, visit_date INTEGER)",
                "CREATE TABLE moz_annos (id INTEGER PRIMARY KEY, place_id INTEGER, content TEXT)",
                "INSERT INTO moz_places VALUES (1, 'https://example.org/setup.exe'), (2, 'https://example.net/a')",
                "INSERT INTO moz_historyvisits VALUES (1, 1, 1700000000000000), (2, 2, 1700000100000000)",
                "INSERT INTO moz_annos VALUES (1, 1, 'file:///C:/Users/me/Downloads/setup.exe')");
            // The scan's downloads are handed back for cleaning, as BrowserManagement does.
            _firefox.DownloadedItems = new List<string> { "C:/Users/me/Downloads/setup.exe" };

            _firefox.ClearDownloadedItems();

            _firefox.TryGetHistory();
            // Only page 2 remains, because page 1 is the page whose annotation names the
            // downloaded file.
            Assert.Equal(new[] { "https://example.net/a" }, _firefox.History.Select(h => h.Url));
        }

        [Fact]
        public void ProfileWithoutDatabasesGivesEmptyLists()
        {
            // The profile folder has no database files, so reading must give empty lists and not
            // throw.
            _firefox.TryGetHistory();
            _firefox.TryGetCookies();

            Assert.Equal(0, _firefox.HistoryCount);
            Assert.Equal(0, _firefox.CookieCount);
        }
    }
}
