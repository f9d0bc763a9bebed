/*
 * Read-only inputs for scan scheduling. These are schedule settings, enable and missed-scan flags,
 * and past start times held as long UTC values. Unlike those times, CurrentLocalTime is a local
 * DateTime, so comparisons between them need a conversion.
 */
using System;
using SecurityService.Configuration.LocalDisk;

namespace SecurityService.Util
{
    public interface IScanConfigurationSetup
    {
        public bool EnableScheduledScans { get; }
        public long AppInstallTimeUtcEstimate { get; }
        public long LastScheduledAntivirusScanStartedUtc { get; }
        public ScanScheduleSetting FullSystemScanSetting { get; }
        public long LastScheduledCleanUpScanStartedUtc { get; }
        public ScanScheduleSetting CleanUpScanSetting { get; }
        public ScanScheduleSetting[] ScheduledScans { get; }
        public DateTime CurrentLocalTime { get; }
        public bool PerformMissedScans { get; }
    }
}
