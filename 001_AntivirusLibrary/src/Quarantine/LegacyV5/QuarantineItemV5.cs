/*
 * Represents one quarantined file in the V5 layout: a JSON header file holds the metadata and a
 * data file holds the stored content, both named after the item's Id inside the quarantine
 * directory. Load reads a header and points the item at the current quarantine directory. Restore
 * checks that the stored path still matches its Verify hash and is not a junction point, then
 * chooses a target. DoRestore writes the content through an exclusive handle, either unzipping it
 * (StorageVersion 1) or inverting every byte, then removes both quarantine files.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32.SafeHandles;
using Newtonsoft.Json;
using SharpCompress.Archives.Zip;
using Utilizr.Crypto;
using Utilizr.Extensions;
using Utilizr.Logging;
using Utilizr.Win;
using Utilizr.Win.FileSystem;
using Utilizr.Win32.Kernel32.Flags;

namespace AntivirusLibrary.Quarantine.LegacyV5
{
    internal class QuarantineItemV5
    {
        private static string _logCat = "QuarantineItemV5";
        internal const string EXT_HEADER = ".qh";
        internal const string EXT_DAT = ".dat";
        /// <summary>
        /// Appended to OriginalPath before hashing, so Verify also depends on a value not kept in
        /// the header, and is used as the zip password in Unzip.
        /// </summary>
        private const string KEY = "!E@£E£ffiewh_@E";

        public string Id { get; set; }
        public string OriginalPath { get; set; }
        public string FileName { get; set; }
        public long QuarantineTimeUtc { get; set; }
        public string MalwareName { get; set; }
        public string MalwareType { get; set; }
        public bool SuppressClientGuiRefresh { get; set; }
        public string Verify { get; set; }
        public int StorageVersion { get; set; }
        public int OHVersion { get; set; }
        /// <summary>
        /// Serialized under the name "QuarantineDirectory", but Load overwrites it, so DatFile and
        /// HeaderFile always resolve against the directory the caller passes.
        /// </summary>
        [JsonProperty(PropertyName = "QuarantineDirectory")]
        private string _quarantineDir;
        [JsonIgnore]
        internal string DatFile { get { return Path.Combine(_quarantineDir, Id) + EXT_DAT; } }
        [JsonIgnore]
        internal string HeaderFile { get { return Path.Combine(_quarantineDir, Id) + EXT_HEADER; } }
        /// <summary>
        /// Marked JsonIgnore, so it is never written to or read from the header and is false after
        /// Load.
        /// </summary>
        [JsonIgnore]
        internal bool WasMovedOnReboot
        {
            get;
            set;
        }

        /// <summary>
        /// The Id is a new GUID, so each item gets its own pair of .dat and .qh names.
        /// StorageVersion 1 selects the zip format in DoRestore, and OHVersion 1 turns on the path
        /// check in IsPathVerified.
        /// </summary>
        public QuarantineItemV5(string quarantineDir, string fileToQuarantine, string malwareName, string malwareType)
        {
            _quarantineDir = quarantineDir;
            this.OriginalPath = fileToQuarantine;
            this.Verify = Hash.MD5(this.OriginalPath + KEY);
            this.FileName = Path.GetFileName(fileToQuarantine);
            this.Id = Guid.NewGuid().ToString();
            this.QuarantineTimeUtc = DateTimeEx.ToUnixTimestamp(DateTime.UtcNow);
            this.MalwareName = malwareName;
            this.MalwareType = malwareType;
            StorageVersion = 1;
            OHVersion = 1;
        }

        /// <summary>
        /// Reads and deserializes the header JSON; unreadable or malformed files throw from File or
        /// Json.NET to the caller.
        /// </summary>
        internal static QuarantineItemV5 Load(string quarantineDir, string filePath)
        {
            var q = JsonConvert.DeserializeObject<QuarantineItemV5>(File.ReadAllText(filePath));
            q._quarantineDir = quarantineDir;
            return q;
        }

        /// <summary>
        /// An OHVersion of 0 skips the check. Otherwise OriginalPath is rehashed with KEY, so any
        /// edit to the path in the header makes the hashes differ.
        /// </summary>
        public bool IsPathVerified()
        {
            if (OHVersion == 0)
                return true;
            return Hash.MD5(OriginalPath + KEY) == Verify;
        }
        private void AssertPathIsVerified()
        {
            if (!IsPathVerified())
                throw new ArgumentException("The stored path failed verification.");
        }

        /// <summary>
        /// Deletes the data file before the header. Failures are logged with both paths and then
        /// rethrown.
        /// </summary>
        public void Delete()
        {
            Log.Info(_logCat, "Deleting " + OriginalPath);
            try
            {
                File.Delete(DatFile);
                File.Delete(HeaderFile);
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex, "Failed to delete quarantined items: datFile = " + DatFile + ", headerFile = " + HeaderFile);
                throw;
            }
        }

        /// <summary>
        /// Returns the path the content was written to. If the original drive root is gone, it
        /// writes straight to the failover location, and a failure there is rethrown. Otherwise a
        /// removable drive lets removableDriveAction pick the target from the original and failover
        /// paths. Any exception from the first attempt triggers one retry under the failover
        /// folder.
        /// </summary>
        public string Restore(string userDesktop, string restoreFailoverFolder, Quarantine.RemovableDriveAction removableDriveAction)
        {
            Log.Info(_logCat, "Restoring " + OriginalPath);
            AssertPathIsVerified();
            Quarantine.AssertPathIsNotJunctionPoint(OriginalPath);

            var originalRoot = PathHelper.GetPathRoot(OriginalPath);

            var originalLocation = PathHelper.UncFullPath(OriginalPath);
            var failoverLocation = GetFailoverRestoreLocation(userDesktop, OriginalPath, restoreFailoverFolder);

            bool writedirectlyToFailoverLocation = false;
            if (!Directory.Exists(originalRoot))
            {
                writedirectlyToFailoverLocation = true;
                originalLocation = failoverLocation;
                Log.Info(_logCat, $"Restoring file to {originalLocation} as {originalRoot} does not exist.");
            }
            else
            {
                var drives = DriveInfo.GetDrives();
                // Compares the root with DriveInfo.Name exactly, so a removable drive is only
                // detected when both strings have the same form.
                bool isRemovalable = drives.Any(d => d.Name == originalRoot && d.DriveType == DriveType.Removable);
                if (isRemovalable && removableDriveAction != null)
                {
                    originalLocation = removableDriveAction(originalLocation, failoverLocation);
                }
            }

            try
            {
                DoRestore(originalLocation = PathHelper.DistinctlyNumberedFileName(originalLocation));
            }
            catch (Exception ex)
            {
                // The failover location was already tried, so there is nowhere else to fall back
                // to.
                if (writedirectlyToFailoverLocation)
                    throw;

                originalLocation = GetFailoverRestoreLocation(userDesktop, OriginalPath, restoreFailoverFolder);
                originalLocation = PathHelper.DistinctlyNumberedFileName(originalLocation);
                Log.Exception(_logCat, ex, $"Unable to restore to the original location. Trying to restore to {originalLocation}.");

                DoRestore(originalLocation);
            }

            return originalLocation;
        }

        /// <summary>
        /// The handle is opened with no sharing before the junction check, so the check runs on a
        /// path this handle already holds. The quarantine files are deleted only if the copy did
        /// not throw. The hash returned by Unzip or FlipFile is not used here.
        /// </summary>
        private void DoRestore(string restoreLocation)
        {
            restoreLocation = PathHelper.DistinctlyNumberedFileName(restoreLocation);
            var dir = PathHelper.GetDirectoryName(restoreLocation);
            if (!PathHelper.DirectoryExists(dir))
                PathHelper.CreateDirectory(dir);

            using var hDestination = PathHelper.GetCreateFileForWrite(restoreLocation, FileShareRightsFlags.NONE);
            Quarantine.AssertPathIsNotJunctionPoint(restoreLocation);

            if (StorageVersion == 1)
                Unzip(DatFile, hDestination);
            else
                FlipFile(DatFile, hDestination);
            File.Delete(DatFile);
            File.Delete(HeaderFile);
        }

        /// <summary>
        /// Uses failoverFolder when it is non-empty, otherwise the DesktopRestoreDirName folder on
        /// the desktop. Creates the directory if needed, then maps originalPath to a location
        /// beneath it.
        /// </summary>
        private string GetFailoverRestoreLocation(string userDesktop, string originalPath, string failoverFolder = null)
        {
            var failoverDirectory = string.IsNullOrEmpty(failoverFolder) ? Path.Combine(userDesktop, Quarantine.DesktopRestoreDirName) : failoverFolder;

            if (!Directory.Exists(failoverDirectory))
                Directory.CreateDirectory(failoverDirectory);

            return PathHelper.AbsolutePathToSubdirectory(failoverDirectory, originalPath);
        }

        private string FlipFile(string source, string destination)
        {
            using (var hDestination = PathHelper.GetCreateFileForWrite(destination, FileShareRightsFlags.NONE))
                return FlipFile(source, hDestination);
        }
        /// <summary>
        /// Writes the bitwise NOT of every source byte (for example 0x0F becomes 0xF0). Returns the
        /// MD5 of the first 1024 output bytes, or of fewer bytes padded with zeros when the file is
        /// shorter.
        /// </summary>
        private string FlipFile(string source, SafeFileHandle hDestination)
        {
            var buffer = new byte[1024];
            var bytesCopied = 0;

            var sourceBuffer = new byte[8192];
            using (var sourceStream = new FileStream(source, FileMode.Open, FileAccess.Read))
            {
                using (var destinationStream = new FileStream(hDestination, FileAccess.ReadWrite))
                {
                    int bytesRead = 0;
                    while ((bytesRead = sourceStream.Read(sourceBuffer, 0, sourceBuffer.Length)) > 0)
                    {
                        for (int i = 0; i < bytesRead; i++)
                        {
                            var flippedByte = (byte)~sourceBuffer[i];
                            destinationStream.WriteByte(flippedByte);
                            if (bytesCopied < buffer.Length)
                                buffer[bytesCopied++] = flippedByte;
                        }
                    }
                }
            }
            return Hash.MD5(buffer);
        }

        private void Zip(string source, string destintation)
        {
            throw new NotSupportedException("Zip() is obsolete and should no longer be used - if we add a new v3 package, come back to this.");
        }
        /// <summary>
        /// Opens the data file as a zip protected with KEY and streams only the entry named
        /// "quarantine" into the destination. A missing entry throws before anything is written.
        /// </summary>
        private string Unzip(string source, SafeFileHandle hDestination)
        {
            var buffer = new byte[1024];
            using (var vs = new FileStream(source, FileMode.Open))
            {
                using (var archive = ZipArchive.OpenArchive(vs, new SharpCompress.Readers.ReaderOptions { Password = KEY, LeaveStreamOpen = false }))
                {

                    var entry = archive.Entries.FirstOrDefault(p => p.Key == "quarantine");
                    if (entry == null)
                        throw new InvalidOperationException("quarantine entry could not be found");

                    using (var destinationStream = new FileStream(hDestination, FileAccess.ReadWrite))
                    {
                        bool first = false;
                        var entryBuffer = new byte[8192];
                        using (var entryStream = entry.OpenEntryStream())
                        {
                            int bytesRead;
                            while ((bytesRead = entryStream.Read(entryBuffer, 0, entryBuffer.Length)) > 0)
                            {
                                destinationStream.Write(entryBuffer, 0, bytesRead);
                                if (!first)
                                {
                                    // Only the first chunk read is copied. With an 8192-byte
                                    // buffer, a first read of 300 bytes leaves the other 724 bytes
                                    // of the hashed buffer as zeros.
                                    Array.Copy(entryBuffer, buffer, Math.Min(bytesRead, 1024));
                                    first = true;
                                }
                            }
                        }
                        return Hash.MD5(buffer);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses Zip for StorageVersion 1 and FlipFile for any other version, the same split
        /// DoRestore uses in reverse.
        /// </summary>
        private void ObfuscateFile(string source, string destination)
        {
            if (StorageVersion == 1)
                Zip(source, destination);
            else
                FlipFile(source, destination);
        }
    }

}
