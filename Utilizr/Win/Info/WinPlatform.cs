using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Utilizr.Win.Info
{
    public static class WinPlatform
    {
        /// <summary>
        /// Readable Windows version, e.g. "Windows 11 Pro 23H2 (10.0.22631) 64-bit".
        /// </summary>
        public static string OSVersionHuman
        {
            get
            {
                string product = null, display = null;
                try
                {
                    using var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                    product = key?.GetValue("ProductName") as string;
                    display = (key?.GetValue("DisplayVersion") ?? key?.GetValue("ReleaseId")) as string;
                }
                catch (Exception)
                {
                }

                var version = Environment.OSVersion.Version;
                // ProductName still says "Windows 10" on Windows 11.
                if (product != null && version.Major == 10 && version.Build >= 22000)
                    product = product.Replace("Windows 10", "Windows 11");

                var bits = Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit";
                return $"{product ?? RuntimeInformation.OSDescription} {display} ({version}) {bits}".Replace("  ", " ");
            }
        }

        /// <summary>
        /// Installed .NET Framework versions (from the NDP registry key) and the running .NET.
        /// </summary>
        public static IEnumerable<string> DotNetFrameworksInstalled
        {
            get
            {
                var result = new List<string>();
                try
                {
                    using var ndp = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP");
                    if (ndp != null)
                    {
                        foreach (var name in ndp.GetSubKeyNames())
                        {
                            if (!name.StartsWith("v"))
                                continue;
                            using var sub = ndp.OpenSubKey(name);
                            var version = sub?.GetValue("Version") as string
                                ?? (sub?.OpenSubKey("Full")?.GetValue("Version") as string);
                            result.Add(version ?? name);
                        }
                    }
                }
                catch (Exception)
                {
                }
                result.Add(RuntimeInformation.FrameworkDescription);
                return result;
            }
        }
    }
}
