/*
 * Describes a user-defined antivirus scan stored in LiteDB: its targets, file types, archive
 * handling and action on detection.
 */
using System.Collections.Generic;
using Ipc.Protos.Antivirus;
using LiteDB;

namespace SecurityService.Configuration.LocalDisk
{
    public class CustomScanDetails
    {
        [BsonField("Name")]
        public string Name { get; set; } = caa.cmy.CeG();

        [BsonField("Files")]
        public List<string> Files { get; set; }

        [BsonField("Folders")]
        public List<string> Folders { get; set; }

        /// <summary>
        /// Archive scanning is on by default, while Files and Folders have no default and stay null
        /// until set.
        /// </summary>
        [BsonField("ScanArchives")]
        public bool ScanArchives { get; set; } = true;

        [BsonField("FileTypesToScan")]
        public AvFileTypesToScan FileTypesToScan { get; set; }

        [BsonField("VirusDetectedAction")]
        public VirusDetectedAction VirusDetectedAction { get; set; }
    }
}
