using System;
using System.Collections.Generic;
using System.Linq;

namespace Ipc.Protos.Antivirus
{
    public sealed partial class AntivirusEnableState
    {
        /// <summary>The state before the engine has reported anything: every protection off.</summary>
        public static AntivirusEnableState New() => new AntivirusEnableState();
    }

    public sealed partial class AntivirusVersionInfo
    {
        /// <summary>No versions known yet: empty strings and zero timestamps.</summary>
        public static AntivirusVersionInfo New() => new AntivirusVersionInfo();
    }

    public sealed partial class AntivirusScanOverview
    {
        /// <summary>An overview whose last scan part exists but holds no scan yet.</summary>
        public static AntivirusScanOverview New() => new AntivirusScanOverview { LastOnDemandScan = new LastOnDemandScanOverview() };
    }

    public sealed partial class AntivirusFullState
    {
        /// <summary>
        /// A full state whose parts all exist, so readers can go through State, Versions and
        /// ScanOverview without null checks.
        /// </summary>
        public static AntivirusFullState New() => new AntivirusFullState
        {
            State = AntivirusEnableState.New(),
            Versions = AntivirusVersionInfo.New(),
            ScanOverview = AntivirusScanOverview.New(),
        };
    }

    public sealed partial class CustomScanDetails
    {
        /// <summary>
        /// A custom scan with nothing chosen yet: no name, no folders or files, archives included,
        /// detections quarantined, the engine's default file types.
        /// </summary>
        public static CustomScanDetails NewDefault() => new CustomScanDetails
        {
            IncludeArchive = true,
            DetectionAction = VirusDetectedAction.Quarantine,
            FilesToScan = AvFileTypesToScan.Smart,
        };

        /// <summary>
        /// True when both scans would do the same: same name and options, and the same folders and
        /// files regardless of order or letter case (Windows paths).
        /// </summary>
        public bool IsSameScan(CustomScanDetails other)
        {
            if (other == null)
                return false;

            return CustomScanName == other.CustomScanName
                && IncludeArchive == other.IncludeArchive
                && DetectionAction == other.DetectionAction
                && FilesToScan == other.FilesToScan
                && SamePaths(Folders, other.Folders)
                && SamePaths(Files, other.Files);
        }

        private static bool SamePaths(IEnumerable<string> a, IEnumerable<string> b)
        {
            return new HashSet<string>(a, StringComparer.OrdinalIgnoreCase).SetEquals(b);
        }
    }

    public sealed partial class OnDemandScanRequest
    {
        /// <summary>
        /// The folders and then the files of the request's custom options; empty when there are no
        /// custom options.
        /// </summary>
        public List<string> AllExtraPaths =>
            ExtraOptions == null
                ? new List<string>()
                : ExtraOptions.Folders.Concat(ExtraOptions.Files).ToList();
    }
}
