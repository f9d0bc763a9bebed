/*
 * Holds one package record that Newtonsoft.Json can fill. It carries the full name, install
 * location and per-user entries. UserSID and IsValid are computed from these and kept out of JSON.
 */
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Linq;
using Utilizr.Extensions;

namespace SystemTools.Applications
{
    [DebuggerDisplay("PackageFullName={PackageFullName}, IsValid={IsValid}")]
    public class CliAppxPackage
    {
        public string PackageFullName { get; set; }
        public string InstallLocation { get; set; }
        public string[] PackageUserInformation { get; set; }

        [JsonIgnore]
        public string UserSID
        {
            get
            {
                // Uses only the first user entry. Text from the first '[' onward is cut and the
                // rest trimmed, so "S-1-5-21-1 [user]" gives "S-1-5-21-1". A '[' at index 0 is
                // kept.
                var str = PackageUserInformation?.FirstOrDefault();
                if (string.IsNullOrEmpty(str))
                    return null;

                try
                {
                    var nameStart = str.IndexOf('[');
                    if (nameStart > 0)
                    {
                        str = str.Substring(0, nameStart);
                    }

                    return str.Trim();
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        [JsonIgnore]
        public bool IsValid => PackageFullName.IsNotNullOrEmpty() && InstallLocation.IsNotNullOrEmpty() && UserSID.IsNotNullOrEmpty() && InstallLocation.Contains(':');
    }
}
