using System;
using System.Collections.Generic;
using System.Globalization;
using Ipc.Protos.SSApp;
using SecurityService;
using SecurityService.Configuration.LocalDisk;
using SecurityService.Util;
using Utilizr.Extensions;
using Xunit;

namespace FrontEnd.Tests.Service
{
    /// <summary>
    /// The service's ScanScheduler on a Tuesday at 18:20, with a full-system scan set for 18:00
    /// (Tuesdays) and its last run as given: the target it computes and whether it raises ScanDue.
    /// </summary>
    public class ScanSchedulerTests
    {
        private static readonly DateTime Now = new DateTime(2026, 3, 10, 18, 20, 0, DateTimeKind.Local);

        private static DateTime Local(string day) => DateTime.Parse(day, null, DateTimeStyles.AssumeLocal);

        private sealed class Setup : IScanConfigurationSetup
        {
            public bool EnableScheduledScans => true;
            public long AppInstallTimeUtcEstimate => new DateTime(2025, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToUnixTimestamp();
            public long LastScheduledAntivirusScanStartedUtc { get; init; }
            public ScanScheduleSetting FullSystemScanSetting { get; init; }
            public long LastScheduledCleanUpScanStartedUtc => 0;
            public ScanScheduleSetting CleanUpScanSetting => null;
            public ScanScheduleSetting[] ScheduledScans => new[] { FullSystemScanSetting };
            public DateTime CurrentLocalTime => Now;
            public bool PerformMissedScans => false;
        }

        [Theory]
        // Ran today at 18:00: daily next runs tomorrow at 18:00 sharp, not again today.
        [InlineData(ScheduledPeriod.Day, "2026-03-10", "2026-03-11", false)]
        // Ran 1 week ago: a 2-week schedule is due next week; ran 3 weeks ago: a 4-week one too.
        [InlineData(ScheduledPeriod.TwoWeeks, "2026-03-03", "2026-03-17", false)]
        [InlineData(ScheduledPeriod.FourWeeks, "2026-02-17", "2026-03-17", false)]
        // Ran 2 weeks ago: a 2-week schedule is due today at 18:00.
        [InlineData(ScheduledPeriod.TwoWeeks, "2026-02-24", "2026-03-10", true)]
        public void ScheduledScanTargetsTheHourOnTheDayItIsDue(ScheduledPeriod period, string lastRun, string target, bool due)
        {
            var setup = new Setup
            {
                FullSystemScanSetting = new ScanScheduleSetting { Enabled = true, ScanType = ScheduleScanType.FullSystemScan, Period = period, Day = ScheduledDayOfWeek.Tuesday, Hour = 18 },
                LastScheduledAntivirusScanStartedUtc = Local(lastRun).Add(new TimeSpan(18, 0, 30)).ToUnixTimestamp(),
            };
            var scheduler = new ScanScheduler(setup);
            var fired = new List<ScheduleScanType>();
            scheduler.ScanDue += (type, missed, t) => fired.Add(type);

            scheduler.CheckSchedule();

            Assert.Equal(Local(target).AddHours(18).ToUnixTimestamp(), scheduler.FullSystemScanTargets.CurrentTargetLocalTime);
            Assert.Equal(due, fired.Count == 1);
        }
    }
}
