/*
 * Recovers a login token from the URL the installer was downloaded from, so the app can log in
 * without asking. GetLoginTokenFromInstaller asks each browser's history, in a fixed order, for
 * the installer's original download URL and pulls the login_token query value out with
 * GetQueryParamFromUrl. The Zone.Identifier helpers read the same kind of URL from the file's
 * alternate data stream.
 */
using SystemTools.WebData.Implementation;
using System.IO;
using Trinet.Core.IO.Ntfs;
using System;
using Utilizr.Logging;
using System.Linq;
using System.Web;
using Ipc.Protos.Browser;
using GUI.Util;

namespace GUI.Util
{
    /// <summary>
    /// Extracts login_token from browser history or MOTW ZoneUrl for fast auto-login.
    /// </summary>
    public static class UrlLoginTokenHelper
    {
        /// <summary>
        /// Scan known browsers for the original download URL of the installer,
        /// extract the login_token query parameter, and return it.
        /// Returns empty string if not found.
        /// </summary>
        public static string GetLoginTokenFromInstaller(string installerPath)
        {
            if (string.IsNullOrEmpty(installerPath))
                return string.Empty;

            string sid = UserEnvironment.UserSID;
            // Browsers are tried in this order, and the first one that yields a non-empty token
            // wins.
            AbstractWebData[] webDatas = new AbstractWebData[]
            {
                new EdgeData(sid),
                new ChromeData(sid),
                new FirefoxData(sid),
                new OperaData(sid)
            };

            foreach (AbstractWebData webData in webDatas)
            {
                // A failure in one browser, including a malformed URL rejected by the Uri
                // constructor, is logged and the loop moves on to the next browser.
                try
                {
                    Log.Info($"[LptHelper] Scanning browser {webData.WebBrowser} for login_token from '{installerPath}'");

                    if (!webData.IsInstalled())
                    {
                        Log.Info($"{webData.WebBrowser} not installed, skipping");
                        continue;
                    }

                    string originalUrl = webData.GetOriginalDownloadUrl(installerPath);
                    if (string.IsNullOrEmpty(originalUrl))
                    {
                        continue;
                    }

                    // Only the part before '?' is logged, so the token itself never reaches the
                    // log.
                    Log.Info($"[LptHelper] Found original download URL from {webData.WebBrowser}: {originalUrl.Split('?')[0]}");

                    string loginToken = GetQueryParamFromUrl(originalUrl, "login_token");
                    Log.Info($"[LptHelper] Extracted login_token from {webData.WebBrowser}: '{(string.IsNullOrEmpty(loginToken) ? string.Empty : "<redacted>")}'");
                    if (!string.IsNullOrEmpty(loginToken))
                        return loginToken;
                }
                catch (Exception ex)
                {
                    Log.Exception("[LptHelper] Error scanning browser for login token", ex);
                }
            }

            // Returning an empty string rather than null lets callers use a single IsNullOrEmpty
            // check.
            return string.Empty;
        }

        public static string GetZoneIdentifierForFile(string file)
        {
            // There is no exception handling here, so any failure opening or reading the stream
            // reaches the caller.
            using (var reader = FileSystem.GetAlternateDataStream(new FileInfo(file), "Zone.Identifier").OpenText())
            {
                return reader.ReadToEnd();
            }
        }


        public static string GetZoneUrlForFile(string file)
        {
            // Splitting on both '\r' and '\n' handles CRLF text; the empty entries this leaves
            // never match. The match is case-insensitive, and Substring(8) drops exactly the eight
            // characters of "ZoneUrl=". The result is null when no such line exists.
            return GetZoneIdentifierForFile(file)
                .Split(['\n', '\r'])
                .FirstOrDefault(i => i.StartsWith("ZoneUrl=", StringComparison.InvariantCultureIgnoreCase))?
                .Substring(8);
        }

        public static string GetQueryParamFromUrl(string url, string paramName)
        {
            if (string.IsNullOrEmpty(url))
                return null;
            if (string.IsNullOrEmpty(paramName))
                return null;

            // new Uri throws for relative or malformed input. ParseQueryString URL-decodes values,
            // and Get returns null when the parameter is absent. For example,
            // "?a=1&login_token=xyz" gives "xyz".
            Uri uri = new Uri(url);
            System.Collections.Specialized.NameValueCollection queryParameters = HttpUtility.ParseQueryString(uri.Query);
            return queryParameters.Get(paramName);
        }
    }
}
