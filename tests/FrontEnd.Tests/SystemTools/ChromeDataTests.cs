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
    /// Chrome's cookie database in a profile folder the test makes, with the columns Chrome's
    /// cookies table has. The profile list, which Windows finds through the registry shell
    /// folders, is set directly.
    /// </summary>
    public class ChromeDataTests
    {
        [Fact]
        public void CookiesReadFromTheProfileAreRemovedByClearCookies()
        {
            var profile = Path.Combine(Path.GetTempPath(), "chrome-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(profile, "Network"));
            // The argument is only a user id. The profile list is replaced just below, so no
            // registry lookup is involved.
            var chrome = new ChromeData("S-1-5-21-1-1-1-1001");
            // Private field set by reflection. A renamed field makes GetField return null and this
            // line throw.
            typeof(ChromeData).GetField("_profiles", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(chrome, new List<string> { profile });
            try
            {
                // The file goes under Network, where the reader looks. The using block closes the
                // connection before the reader opens the file.
                using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(profile, "Network", "Cookies") + ";"))
                {
                    connection.Open();
                    new SQLiteCommand(
                        "CREATE TABLE cookies (creation_utc INTEGER NOT NULL, host_key TEXT NOT NULL, top_frame_site_key TEXT NOT NULL, name TEXT NOT NULL, value TEXT NOT NULL, encrypted_value BLOB NOT NULL, path TEXT NOT NULL, expires_utc INTEGER NOT NULL);" +
                        "INSERT INTO cookies VALUES (1, '.doubleclick.net', '', 'IDE', '', x'00', '/', 0), (2, 'shop.example.net', '', 'cart', '', x'00', '/basket', 0);",
                        connection).ExecuteNonQuery();
                }

                chrome.TryGetCookies();
                // The results are sorted, so the check does not depend on the order rows are read.
                Assert.Equal(new[] { ".doubleclick.net IDE /", "shop.example.net cart /basket" },
                    chrome.Cookies.Select(c => $"{c.Host} {c.Name} {c.Path}").OrderBy(s => s));

                // ClearCookies returns how many cookies it removed, here both rows.
                Assert.Equal(2, chrome.ClearCookies());
                // Reading again goes back to the file, so the count shows what the database still
                // holds.
                chrome.TryGetCookies();
                Assert.Equal(0, chrome.CookieCount);
            }
            finally
            {
                // Pooled connections can keep the file open, which would make the delete below
                // fail.
                SQLiteConnection.ClearAllPools();
                Directory.Delete(profile, true);
            }
        }
    }
}
