/*
 * Works out a readable display name for an installed app package and decides whether the package
 * is usable. IsValid stores the install location and then calls CalculateIndirectStrings, which
 * reads that stored location rather than its own arguments. CalculateIndirectStrings takes the
 * first DisplayName from AppxManifest.xml and resolves an ms-resource reference through
 * SHLoadIndirectString against resources.pri. When the manifest has no name, or resolution fails,
 * GetNameFromResources probes locale-suffixed keys built from DisplayNameFallback. SafeDisplayName
 * then picks the resolved name or the fallback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using Utilizr.Extensions;
using Utilizr.Logging;
using Utilizr.Win32.ShlwApi;
using Utilizr;

namespace SystemTools.Applications
{
    [DebuggerDisplay("PackageFullName={PackageFullName}, IsValid={IsValid}")]
    public class CliAppxManifest
    {
        private const string _msResource = "ms-resource";
        public string PackageFullName { get; set; }
        public string PackageInstallLocation { get; set; }
        public string PublisherDisplayName { get; set; }
        public string DisplayName { get; set; }
        public string DisplayNameFallback { get; set; }
        public string Logo { get; set; }
        public string Version { get; set; }

        [System.Text.Json.Serialization.JsonIgnore]
        public bool HasIndirectStringDisplayName => DisplayName?.StartsWith(_msResource, StringComparison.OrdinalIgnoreCase) ?? false;

        public string IndirectStringDisplayNameRegistry { get; set; }
        public string IndirectStringDisplayNameResourceFile { get; set; }

        public string SafeDisplayName()
        {
            // An unresolved ms-resource reference is never returned, but the fallback itself may
            // be null or empty.
            if (string.IsNullOrEmpty(DisplayName) || HasIndirectStringDisplayName)
                return DisplayNameFallback;

            return DisplayName;
        }

        public void CalculateIndirectStrings(string userSid, string packageInstallLocation)
        {
            try
            {
                // The install location finds the files and the fallback supplies the resource key.
                // Without resources.pri, DisplayName keeps its previous value.
                if (!string.IsNullOrEmpty(PackageInstallLocation) && !string.IsNullOrEmpty(DisplayNameFallback))
                {
                    var manifestPath = System.IO.Path.Combine(PackageInstallLocation, "AppxManifest.xml");
                    var priPath = System.IO.Path.Combine(PackageInstallLocation, "resources.pri");

                    if (File.Exists(priPath))
                    {
                        var doc = new XmlDocument();
                        doc.Load(manifestPath);
                        var elements = doc.GetElementsByTagName("DisplayName");
                        if (elements != null)
                        {
                            // Only the first DisplayName element is used. A manifest without one
                            // yields null, which leads to the resource search below.
                            DisplayName = elements.Item(0)?.InnerText;
                            if (!string.IsNullOrEmpty(DisplayName))
                            {
                                Log.Info("CliAppxHelper", "Found display name in priFile: " + DisplayName);
                                // This check ignores case and matches anywhere in the text, unlike
                                // HasIndirectStringDisplayName, which needs a prefix.
                                if (DisplayName.ToLower().Contains(_msResource))
                                {
                                    // Builds the "@{file? resource}" form that
                                    // SHLoadIndirectString parses, e.g. "@{C:\App\resources.pri?
                                    // ms-resource:AppName}".
                                    string resource = $"@{{{priPath}? {DisplayName}}}";

                                    var sb = new StringBuilder(4096);
                                    var result = ShlwApi.SHLoadIndirectString(resource, sb, (uint)sb.Capacity, IntPtr.Zero);
                                    // DisplayName takes the buffer contents even when the call
                                    // fails. A nonzero result then sends control to the locale
                                    // search.
                                    DisplayName = sb.ToString();
                                    if (result != 0)
                                    {
                                        GetNameFromResources(priPath);
                                    }
                                }
                            }
                            else
                            {
                                GetNameFromResources(priPath);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions such as a missing or malformed manifest are logged and swallowed,
                // leaving DisplayName as far as it got.
                Log.Exception(LoggingLevel.Fatal, "CliAppxHelper", ex, "");
            }

        }

        private void GetNameFromResources(string priPath)
        {
            if (File.Exists(priPath))
            {
                // Candidates are tried in list order and the first that resolves ends the search.
                // For culture en-US they are "_locale-[lang]", "_locale-eng", "_locale-en-eng",
                // "_locale-en", "_locale-eng" and "_locale-[language]".
                foreach (var item in new List<string>() { "_locale-[lang]", "_locale-" + CultureInfo.CurrentCulture.ThreeLetterISOLanguageName,
                    "_locale-" + CultureInfo.CurrentCulture.TwoLetterISOLanguageName + "-" + CultureInfo.CurrentCulture.ThreeLetterISOLanguageName,
                    "_locale-" + CultureInfo.CurrentCulture.TwoLetterISOLanguageName,
                    "_locale-" + CultureInfo.CurrentCulture.ThreeLetterISOLanguageName,
                "_locale-[language]" })
                {
                    // With DisplayNameFallback "MyApp" and suffix "_locale-en", this gives
                    // "/Resources/MyApp/_locale-en".
                    var name = $"/Resources/{DisplayNameFallback}/{item}";
                    string resource = $"@{{{priPath}? {name}}}";
                    try
                    {
                        var sb = new StringBuilder(4096);
                        int result = ShlwApi.SHLoadIndirectString(resource, sb, (uint)sb.Capacity, IntPtr.Zero);
                        // A failure becomes an exception, so the catch logs it and the loop moves
                        // on. If no candidate resolves, DisplayName is left unchanged.
                        if (result != 0)
                        {
                            throw new Win32Exception(Marshal.GetLastWin32Error());
                        }
                        DisplayName = sb.ToString();
                        return;
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(LoggingLevel.Fatal, ex, "");
                    }
                }
            }

        }

        /// <summary>
        /// Changes state before checking: it sets PackageInstallLocation and resolves DisplayName.
        /// It returns false for an empty usable name or a publisher that starts with ms-resource
        /// (case-sensitive here). It also returns false for a missing directory or one whose check
        /// throws.
        /// </summary>
        public bool IsValid(string userSid, string installLocation)
        {
            PackageInstallLocation = installLocation;
            CalculateIndirectStrings(userSid, installLocation);

            var str = SafeDisplayName();
            if (string.IsNullOrEmpty(str))
                return false;

            if (PublisherDisplayName?.StartsWith(_msResource) ?? false)
                return false;

            try
            {
                if (!Directory.Exists(installLocation))
                    return false;
            }
            catch (Exception ex)
            {
                Log.Exception(ex, $"{PackageFullName} - display name: {str} - install location path is too long: {installLocation}");
                return false;
            }

            return true;
        }
    }
}
