using System.Management;
using Utilizr.Logging;

namespace AntivirusLibrary
{
    /// <summary>
    /// Finds the other antivirus products registered with Windows Security Center and matches each
    /// one to a <see cref="ConflictingAntivirus"/> by its display name.
    /// </summary>
    public static class ConflictingAntivirusCheck
    {
        private const string LOG_CAT = "conflicting-antivirus";

        /// <summary>
        /// The known products found, each once. A product matching several members (e.g. Dalrotia
        /// and DalrotiaSecurity) is counted as the one with the longest name.
        /// </summary>
        public static IEnumerable<ConflictingAntivirus> GetInstalledKnownAvList()
        {
            var found = new List<ConflictingAntivirus>();
            foreach (string displayName in GetSecurityCenterAntivirusNames())
            {
                string product = Normalise(displayName);
                var match = Enum.GetValues<ConflictingAntivirus>()
                    .Where(p => p != ConflictingAntivirus.None && product.Contains(Normalise(p.ToString())))
                    .OrderByDescending(p => p.ToString().Length)
                    .Cast<ConflictingAntivirus?>()
                    .FirstOrDefault();

                if (match.HasValue && !found.Contains(match.Value))
                    found.Add(match.Value);
            }

            return found;
        }

        /// <summary>
        /// The known products found, joined with ", ": their names, or their numbers when
        /// returnAsStrings is false.
        /// </summary>
        public static string GetInstalledKnownAVs(bool returnAsStrings = false)
        {
            return string.Join(", ", GetInstalledKnownAvList().Select(p => returnAsStrings ? p.ToString() : ((int)p).ToString()));
        }

        private static List<string> GetSecurityCenterAntivirusNames()
        {
            var names = new List<string>();
            try
            {
                using var searcher = new ManagementObjectSearcher(@"root\SecurityCenter2", "SELECT displayName FROM AntiVirusProduct");
                using var results = searcher.Get();
                foreach (ManagementBaseObject product in results)
                {
                    using (product)
                    {
                        if (product["displayName"] is string name && !string.IsNullOrWhiteSpace(name))
                            names.Add(name);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Exception(LOG_CAT, e, "Reading the antivirus products from Security Center failed");
            }

            return names;
        }

        private static string Normalise(string name)
        {
            return new string(name.Where(char.IsLetterOrDigit).ToArray()).ToLowerInvariant();
        }
    }
}
