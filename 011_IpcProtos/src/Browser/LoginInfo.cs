using System;
using System.Collections.Generic;
using Utilizr.Logging;

namespace Ipc.Protos.Browser
{
    public sealed partial class LoginInfo
    {
        /// <summary>
        /// Each entry must be "origin,username". The site is kept through <see cref="CleanUrl"/>; the
        /// username is everything after the first comma. An entry without a comma is logged and
        /// skipped.
        /// </summary>
        public static List<LoginInfo> FromSqlString(List<string> entries)
        {
            List<LoginInfo> converted = new List<LoginInfo>();
            foreach (var entry in entries)
            {
                try
                {
                    int firstComma = entry.IndexOf(',');
                    if (firstComma < 0)
                        throw new FormatException("Login entry has no username column: " + entry);

                    converted.Add(new LoginInfo
                    {
                        Website = CleanUrl(entry.Substring(0, firstComma)),
                        Username = entry.Substring(firstComma + 1).Trim()
                    });
                }
                catch (Exception exc)
                {
                    Log.Exception(exc);
                }
            }
            return converted;
        }

        /// <summary>
        /// The site of a sign-in address: its host name when it is an absolute URL, for example
        /// "https://accounts.example.com/login" gives "accounts.example.com"; anything else is
        /// returned trimmed.
        /// </summary>
        public static string CleanUrl(string url)
        {
            var trimmed = url?.Trim() ?? string.Empty;
            return Uri.TryCreate(trimmed, UriKind.Absolute, out var uri) && !string.IsNullOrEmpty(uri.Host)
                ? uri.Host
                : trimmed;
        }
    }
}
