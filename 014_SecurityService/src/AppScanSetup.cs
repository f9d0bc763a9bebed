/*
 * Adapts the service's AppState to IScanConfigurationSetup, so the scan scheduler reads scheduling
 * preferences, last-run timestamps and the install estimate through one interface. Every property
 * is expression-bodied and reads AppState again on each access, so the scheduler sees current
 * settings rather than a snapshot taken at construction.
 */
using Ipc.Protos.SSApp;
using SecurityService.Configuration.LocalDisk;
using SecurityService.Util;
using System;
using System.Linq;

namespace SecurityService
{
    internal class AppScanSetup : IScanConfigurationSetup
    {
        private readonly AppState _appState;

        public bool EnableScheduledScans => _appState.UserPreferences.EnableScheduledScans;
        public DateTime CurrentLocalTime => DateTime.Now;

        public long LastScheduledAntivirusScanStartedUtc => _appState.UIState.LastScheduledFullSystemScanStartedUtc;
        public long LastScheduledCleanUpScanStartedUtc => _appState.UIState.LastScheduledCleanUpScanTimestampUtc;

        public ScanScheduleSetting FullSystemScanSetting
            => _appState.UserPreferences.ScanScheduleSettings.FirstOrDefault(s => s.ScanType == ScheduleScanType.FullSystemScan);
        public ScanScheduleSetting CleanUpScanSetting
            => _appState.UserPreferences.ScanScheduleSettings.FirstOrDefault(s => s.ScanType == ScheduleScanType.CleanUpScan);

        public ScanScheduleSetting[] ScheduledScans => new[] { FullSystemScanSetting, CleanUpScanSetting };
        public bool PerformMissedScans => _appState.UserPreferences.PerformMissedScans;
        public long AppInstallTimeUtcEstimate => _appState.UIState.InstalledEstimatedUtcSafe;

        public AppScanSetup(AppState appState)
        {
            _appState = appState;
        }
    }
}
