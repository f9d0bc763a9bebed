/*
 * Turns comma-separated cookie rows into CookieInfo objects tagged with the browser, the file path
 * and Sqlite storage. It also builds a DELETE statement that matches one cookie by host, name and
 * path.
 */
using Google.Protobuf;
using System;
using System.Collections.Generic;
using Utilizr.Logging;

namespace Ipc.Protos.Browser
{
    public sealed partial class CookieInfo
    {
        public static List<CookieInfo> FromSqlString(Browser webBrowser, string filePath, List<string> cookies)
        {
            List<CookieInfo> converted = new List<CookieInfo>();
            foreach (var cookie in cookies)
            {
                // A row with fewer than three fields throws when it is indexed. The exception is
                // logged and the row skipped, so "a.com,sid" yields nothing and the result can be
                // shorter than the input.
                try
                {
                    // Only the first three fields are read, and any after them are ignored.
                    string[] splits = cookie.Split(',');
                    converted.Add(
                        new CookieInfo
                        {
                            Host = splits[0].Trim(),
                            Name = splits[1].Trim(),
                            Path = splits[2].Trim(),
                            Browser = webBrowser,
                            FilePath = filePath,
                            CookieType = CookieStorage.Sqlite
                        }
                    );
                }
                catch (Exception exc)
                {
                    Log.Exception(exc);
                }
            }
            return converted;
        }

        public string GenerateRemoveSql(string table, string hostCol, string nameCol, string pathCol)
        {
            // Single quotes in values are doubled, so O'Brien becomes 'O''Brien'. The table and
            // column names are inserted exactly as passed.
            return $"DELETE FROM {table} WHERE {hostCol} = '{Host.Replace("'", "''")}' AND {nameCol} = '{Name.Replace("'", "''")}' AND {pathCol} = '{Path.Replace("'", "''")}'";
        }
    }
}
