/*
 * Reads and acts on a folder-based quarantine under the system drive's ProgramData, where each
 * item is described by a .v5 file that QuarantineItemV5 loads. GetQuarantinedItems scans that
 * folder and yields the entries whose data file still exists and whose time is not older than the
 * threshold. Restore and Delete look an item up again by its Id, which names the .v5 file, and
 * hand the work to the loaded item. Both then report back through the owning Quarantine, which
 * adds a restored file to the engine exclusions and raises a one-item removal update when
 * notifyClient is set.
 */
using System.Diagnostics.CodeAnalysis;
using Ipc.Protos.Antivirus;
using AntivirusLibrary.Logging;
using Newtonsoft.Json;
using Utilizr.Win.FileSystem;
using Utilizr.Extensions;
using Utilizr.FileSystem;
using Utilizr.Logging;
using Utilizr.Util;

namespace AntivirusLibrary.Quarantine.LegacyV5;

internal class LegacyV5QuarantineProvider : IQuarantineProvider
{
    /// <summary>
    /// Owning coordinator, used for exclusion handling and for raising quarantine-updated events
    /// after Restore and Delete.
    /// </summary>
    private readonly Quarantine _quarantine;
    private readonly string _sysDrive;
    public String QuarantineDir { get; }
    public String[] QuarantineDirLinks { get; }
    public string LogCategory { get; } = "LegacySavapiCustomQuarantine";
    public QuarantineImplementation Implementation { get; } = QuarantineImplementation.Savapi;
    
    public LegacyV5QuarantineProvider(Quarantine quarantine)
        {
            _quarantine = quarantine;
            // The trailing separator is normalised, so an expansion of "C:" or "C:\" both give
            // "C:\"; without it Path.Combine would build a drive-relative path such as
            // "C:ProgramData".
            _sysDrive = Environment.ExpandEnvironmentVariables("%systemdrive%").TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            
            string quarantineDirName = Path.Combine("ESETQuarantine", "BDQuarantine");
            QuarantineDir = Path.Combine(_sysDrive, "ProgramData", quarantineDirName);
            // A second location under "ProgramData (Links)" with the same nested folder names;
            // this class only stores it.
            QuarantineDirLinks = new string[] { Path.Combine(_sysDrive, "ProgramData (Links)", "ESET", quarantineDirName) };
        }

        public IEnumerable<QuarantinedItem> GetQuarantinedItems(long timestampThreshold)
        {
            // A missing folder yields an empty sequence rather than throwing.
            if (!Directory.Exists(QuarantineDir))
            {
                yield break;
            }

            foreach (string file in Directory.EnumerateFiles(QuarantineDir))
            {
                QuarantineItemV5? quarantineItemV5 = null;
                try
                {
                    // Only .v5 files are loaded; any other file in the folder is skipped.
                    if (!file.EndsWith(".v5")) // .v5 - the file that is required for POCO generation
                    {
                        continue;
                    }

                    quarantineItemV5 = QuarantineItemV5.Load(QuarantineDir, file);
                }
                catch (Exception e)
                {
                    // A load failure is logged and leaves the item null, and File.Exists(null) is
                    // false, so the check below skips it and enumeration moves to the next file.
                    Log.Exception(LogCategory, e, "Failure getting quarantined items from " + file);
                }

                // As long as the file exists still, if it doesn't we should ignore it.
                if (File.Exists(quarantineItemV5?.DatFile) && quarantineItemV5.QuarantineTimeUtc >= timestampThreshold)
                {
                    yield return new QuarantinedItem
                    {
                        OriginalLocation = quarantineItemV5.OriginalPath,
                        QuarantinedTimestampUtc = quarantineItemV5.QuarantineTimeUtc,
                        Category = quarantineItemV5.MalwareName,
                        Id = quarantineItemV5.Id,
                        Implementation = QuarantineImplementation.Savapi
                    };
                }
            }
        }

        private QuarantineItemV5 GetV5QuarantineItem(string id)
        {
            // Id names the .v5 file without its extension, e.g. Id "abc" gives
            // QuarantineDir\abc.v5.
            var databaseFile = Path.Combine(QuarantineDir, id) + ".v5";
            // The root gets a trailing separator so the prefix test below does not accept a
            // sibling folder such as ...\BDQuarantine2, and an Id containing ".." that resolves
            // outside the folder is rejected.
            string quarantineRoot = Path.GetFullPath(QuarantineDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(databaseFile).StartsWith(quarantineRoot, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("Unable to get V5 Quarantine file: " + id);
            }
            if (!File.Exists(databaseFile))
            {
                throw new InvalidOperationException("Unable to get V5 Quarantine file: " + id);
            }

            return QuarantineItemV5.Load(QuarantineDir, databaseFile);
        }

        public string Restore(QuarantinedItem item, string userDesktop, string restoreFailoverLocation, out bool shouldAddToExclusions,
            Quarantine.RemovableDriveAction removableDriveAction = null, bool notifyClient = true)
        {
            string outputFile;
            try
            {
                shouldAddToExclusions = false;
                // The flag is set false before any work, and only the exclusion call can turn it
                // true, which happens only when the engine is usable and the path was not already
                // excluded.
                outputFile = GetV5QuarantineItem(item.Id).Restore(userDesktop, restoreFailoverLocation, removableDriveAction);
                _quarantine.ManuallyAddFileToQualeRaEngineExclusionForRestore(outputFile, out shouldAddToExclusions);
            }
            catch (Exception e)
            {
                Log.Exception(LogCategory, e, "Exception restoring from legacy savapi quarantine");
                // Errors are logged and rethrown, so no update is raised for a failed restore.
                throw;
            }
            if (notifyClient)
            {
                // Reports one removed and none added, always passing true for notifyClient.
                _quarantine.InvalidateQuarantine(0, 1, true);
            }
            return outputFile;
        }

        public void Delete(QuarantinedItem item, bool notifyClient = true)
        {
            try
            {
                // The lookup throws InvalidOperationException when the Id resolves outside the
                // folder or its .v5 file is gone.
                GetV5QuarantineItem(item.Id).Delete();
            }
            catch (Exception e)
            {
                Log.Exception(LogCategory, e, "Exception deleting from legacy savapi quarantine. Item n: " + item.Id);
                throw;
            }
            
            if (notifyClient)
            {
                _quarantine.InvalidateQuarantine(0, 1, true);
            }
        }
        
        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
}
