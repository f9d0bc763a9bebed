/*
 * Decides when scheduled full-system and clean-up scans are due and raises ScanDue for each one.
 * When built from AppState, a timer calls UpdateIntervals, which shortens polling as a target time
 * nears, and then CheckSchedule, which walks the enabled schedule settings. CalculateScanTargets
 * turns each setting's period, day and hour into previous, current and next target timestamps.
 * SingleScanCheck compares those with the clock and the last recorded start to fire an on-time or
 * a missed scan.
 */
using Ipc.Protos.SSApp;
using SecurityService.Configuration.LocalDisk;
using SecurityService.Util;
using System;
using System.IO.Pipes;
using System.Linq;
using Utilizr.Extensions;
using Utilizr.Logging;

namespace SecurityService
{
    public class ScanScheduler
    {
        /// <summary>
        /// scanMissed is true only when a passed target is being run late and an earlier scheduled
        /// start of that type has been recorded.
        /// </summary>
        public delegate void ScheduledScanDue(ScheduleScanType scanType, bool scanMissed, ScheduledScanTarget target);

        public event ScheduledScanDue ScanDue;

        public IScanConfigurationSetup ScanSetup { get; }
        public ScheduledScanTarget CleanUpScanTargets => CalculateScanTargets(ScanSetup.CleanUpScanSetting, ScanSetup.LastScheduledCleanUpScanStartedUtc, ScheduleScanType.CleanUpScan);
        public ScheduledScanTarget FullSystemScanTargets => CalculateScanTargets(ScanSetup.FullSystemScanSetting, ScanSetup.LastScheduledAntivirusScanStartedUtc, ScheduleScanType.FullSystemScan);

        /// <summary>
        /// Builds a scheduler with no timer, so checks happen only when UpdateIntervals or
        /// CheckSchedule is called from outside; _timer stays null and UpdateIntervals skips its
        /// Change call.
        /// </summary>
        public ScanScheduler(IScanConfigurationSetup scanSetup)
        {
            ScanSetup = scanSetup;
        }

        private const string _logCat = "ScanScheduler";
        private bool _speedup = false;

        /// <summary>
        /// Milliseconds: the first tick waits 10 minutes and later ticks repeat hourly until
        /// UpdateIntervals changes them.
        /// </summary>
        private int _delay = 600000;
        private int _period = 3600000;

        private readonly System.Threading.Timer _timer;

        internal ScanScheduler(AppState appState) 
        {
            ScanSetup = new AppScanSetup(appState);

            // Runs before the timer exists, so it only sets _delay and _period for the Timer
            // constructor below.
            UpdateIntervals();
            _timer = new System.Threading.Timer(
                o =>
                {
                    try
                    {
                        // Intervals are recalculated before the check, and both calls are wrapped
                        // so an exception is logged rather than thrown from the timer callback.
                        UpdateIntervals(true);
                        CheckSchedule();
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(ex);
                    }
                },
                state: null,
                dueTime: _delay,
                period: _period
            );
        }

        public void UpdateIntervals(bool calledFromEvent = false)
        {
            try
            {
                // With _speedup set, both the first delay and the repeat are one minute regardless
                // of targets.
                if (_speedup)
                {
                    _delay = 60 * 1000;
                    _period = 60 * 1000;
                }
                else
                {
                    _delay = 10 * 60 * 1000;
                    _period = 60 * 60 * 1000;

                    if (calledFromEvent)
                    {
                        // On a timer tick the default becomes one hour for delay and period, then
                        // is tightened when a scan target is close.
                        _delay = 60 * 60 * 1000;
                        var fullSystemScanTargets = FullSystemScanTargets;
                        var cleanUpScanTargets = CleanUpScanTargets;

                        var target = fullSystemScanTargets.CurrentTargetLocalTime;
                        var cleanUpTarget = cleanUpScanTargets.CurrentTargetLocalTime;

                        var planned2hours = (ScanSetup.CurrentLocalTime.AddHours(2.0)).ToUnixTimestamp();
                        var planned1hour = (ScanSetup.CurrentLocalTime.AddHours(1.0)).ToUnixTimestamp();

                        // A target counts as outstanding while it is at or after the last recorded
                        // start of that scan type; zero targets are excluded below.
                        bool notScannedInWindow = target >= ScanSetup.LastScheduledAntivirusScanStartedUtc;
                        bool notCleanedUpInWindow = cleanUpTarget >= ScanSetup.LastScheduledCleanUpScanStartedUtc;

                        // An outstanding target within two hours, or already past, drops the
                        // interval to 30 minutes; the one-hour test after it can override this
                        // with 10. Example: at 09:15 with a 10:00 target both tests pass and ticks
                        // come every 10 minutes.
                        if ((target > 0 && target < planned2hours && notScannedInWindow) || (cleanUpTarget > 0 && cleanUpTarget < planned2hours && notCleanedUpInWindow))
                        {
                            _delay = 30 * 60 * 1000;
                            _period = 30 * 60 * 1000;
                        }
                        if ((target > 0 && target < planned1hour && notScannedInWindow) || (cleanUpTarget > 0 && cleanUpTarget < planned1hour && notCleanedUpInWindow))
                        {
                            _delay = 10 * 60 * 1000;
                            _period = 10 * 60 * 1000;
                        }
                    }
                }
                // Change restarts the countdown: the next tick comes after _delay, then every
                // _period.
                _timer?.Change(_delay, _period);
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "ScanScheduler");
            }
        }

        public void CheckSchedule()
        {
            if (!ScanSetup.EnableScheduledScans)
            {
                Log.Info(_logCat, $"Schedule: Skipping. EnableAutomaticScan false. Nothing to do.");
                return;
            }

            ScanSetup.ScheduledScans.ForEach(scan =>
            {
                if (scan == null) return;
                if (!scan.Enabled) 
                {
                    Log.Info(_logCat, $"Schedule: Skipping. EnableAutomaticScan false for global scan {scan.ScanType}");
                    return;
                }

                // Each scan type is checked in its own try, so a failure in one does not stop the
                // other.
                try
                {
                    ScheduleSettingCheck(scan, ScanSetup.PerformMissedScans, ScanSetup.AppInstallTimeUtcEstimate);
                }
                catch (Exception ex)
                {
                    Log.Exception(_logCat, ex, $"Schedule: Error occured processing {scan.ScanType}");
                }

            });
        }

        private void ScheduleSettingCheck(ScanScheduleSetting scan, bool performMissedScans, long appInstallTime)
        {

            if (scan.ScanType == ScheduleScanType.FullSystemScan)
            {
                this.SingleScanCheck(scan, performMissedScans, FullSystemScanTargets, ScanSetup.LastScheduledAntivirusScanStartedUtc, appInstallTime);
            }
            else if (scan.ScanType == ScheduleScanType.CleanUpScan)
            {
                this.SingleScanCheck(scan, performMissedScans, CleanUpScanTargets, ScanSetup.LastScheduledCleanUpScanStartedUtc, appInstallTime);
            }
        }

        private void SingleScanCheck(ScanScheduleSetting scan, bool performMissedScans, ScheduledScanTarget scanTarget, long lastScheduledScanStartedUtc, long appInstallTime)
        {
            // All comparisons below happen in local time; the stored last-start and install
            // timestamps are UTC and converted here.
            var current = scanTarget.CurrentTargetLocalTime.ToDateTime(DateTimeKind.Local);
            var previous = scanTarget.PreviousTargetLocalTime.ToDateTime(DateTimeKind.Local);

            var lastScheduledScanStartedLocal = lastScheduledScanStartedUtc.ToDateTime(DateTimeKind.Utc).ToLocalTime();
            var appInstallTimeLocal = appInstallTime.ToDateTime(DateTimeKind.Utc).ToLocalTime();

            // The last scheduled start cut to its hour: a start at 14:05 becomes 14:00, so it
            // compares equal to a 14:00 target.
            var todayScantime = lastScheduledScanStartedLocal.SetTime(lastScheduledScanStartedLocal.Hour, 0, 0);

            // The flags mean: the target has passed; it passed under an hour ago; it passed
            // earlier today; or the previous cycle's target fell after the last scan hour with the
            // app installed before it. todayTimeHasPassed means the last scan already covers the
            // current target.
            bool datePassedThreshold = current <= ScanSetup.CurrentLocalTime;
            bool dateInThresholdWindow = datePassedThreshold && current.AddHours(1) > ScanSetup.CurrentLocalTime;
            bool dateWasInThresholdTimeWindow = datePassedThreshold && !dateInThresholdWindow && current.Date == ScanSetup.CurrentLocalTime.Date;
            bool appInstallDateWasInThresholdTimeWindow = !dateInThresholdWindow && previous > todayScantime && appInstallTimeLocal < previous;
            bool todayTimeHasPassed = todayScantime >= current;

            Log.Info(_logCat,
                $"CheckSchedule: scanType={scan.ScanType} performMissedScans={performMissedScans} " +
                $"scan.Period={scan.Period} scan.Day={scan.Day} scan.Hour={scan.Hour} " +
                $"current={current} previous={previous} appInstallTimeLocal={appInstallTimeLocal} todayScantime={todayScantime} " +
                $"currentLocalTime={ScanSetup.CurrentLocalTime} " +
                $"datePassedThreshold={datePassedThreshold} dateInThresholdWindow={dateInThresholdWindow} " +
                $"dateWasInThresholdTimeWindow={dateWasInThresholdTimeWindow} " +
                $"appInstallDateWasInThresholdTimeWindow={appInstallDateWasInThresholdTimeWindow} " +
                $"todayTimeHasPassed={todayTimeHasPassed}"
            );

            var dateMissedScan = dateWasInThresholdTimeWindow || appInstallDateWasInThresholdTimeWindow;

            // Example: target 14:00, last scan yesterday at 14:05. At 14:30 it fires on time; at
            // 16:30 the same day it fires only if PerformMissedScans is on, with scanMissed true
            // because a previous start exists.
            if ((!todayTimeHasPassed && dateInThresholdWindow) ||
                (!todayTimeHasPassed && dateMissedScan && performMissedScans))
                OnScanDue(scan.ScanType, dateMissedScan && lastScheduledScanStartedUtc > 0, scanTarget);
        }

        private ScheduledScanTarget CalculateScanTargets(ScanScheduleSetting scanSettings, long lastPerformedScanUtc, ScheduleScanType scanType)
        {
            if (scanSettings == null || !ScanSetup.EnableScheduledScans)
            {
                return ScheduledScanTarget.ScanDisabled(scanType);
            }

            var now = ScanSetup.CurrentLocalTime;

            var dayOfWk = scanSettings.Period == ScheduledPeriod.Day
                ? now.DayOfWeek
                : MapTelderelDayOfWeek(scanSettings.Day);

            bool wasMonth;
            // GetNextDay yields a date for that weekday and sets wasMonth, which selects the
            // longer offset in each case below; the hour comes from the setting.
            DateTime dateTime = now.GetNextDay(dayOfWk, true, out wasMonth).SetTime(scanSettings.Hour, null, null);

            if (lastPerformedScanUtc > 0)
            {
                DateTime lastScanTime = lastPerformedScanUtc.ToDateTime(DateTimeKind.Utc);
                DateTime lastScanTimeLocal = lastScanTime.ToLocalTime();

                TimeSpan dateDifference = ScanSetup.CurrentLocalTime - lastScanTimeLocal;
                // Whole weeks since the last scheduled start; integer division drops the
                // remainder, so 13 days counts as one week.
                int weekCount = dateDifference.Days / 7;

                int cycleCount;
                switch (scanSettings.Period)
                {
                    case ScheduledPeriod.FourWeeks:
                        // Pushes the target forward by the cycle length minus the elapsed weeks,
                        // never backwards. Example: four weeks, wasMonth false, last scan 10 days
                        // ago gives weekCount 1 and 21 − 7 = 14 days added; after 30 days
                        // weekCount is 4 and the offset clamps to 0.
                        cycleCount = Math.Max(0, (wasMonth ? 28 : 21) - weekCount * 7);
                        break;
                    case ScheduledPeriod.ThreeWeeks:
                        cycleCount = Math.Max(0, (wasMonth ? 21 : 14) - weekCount * 7);
                        break;
                    case ScheduledPeriod.TwoWeeks:
                        cycleCount = Math.Max(0, (wasMonth ? 14 : 7) - weekCount * 7);
                        break;
                    case ScheduledPeriod.Week:
                        // Weekly and daily schedules skip ahead one cycle only when wasMonth is
                        // set and the last scan already happened at or after the candidate time.
                        cycleCount = wasMonth && (lastScanTimeLocal >= dateTime) ? 7 : 0;
                        break;
                    default:
                        cycleCount = wasMonth && (lastScanTimeLocal >= dateTime) ? 1 : 0;
                        break;
                }
                dateTime = dateTime.AddDays(cycleCount);
            }

            var target = dateTime.ToUnixTimestamp();

            int scanGraceCycleDays;
            switch (scanSettings.Period)
            {
                case ScheduledPeriod.FourWeeks:
                    scanGraceCycleDays = 28;
                    break;
                case ScheduledPeriod.ThreeWeeks:
                    scanGraceCycleDays = 21;
                    break;
                case ScheduledPeriod.TwoWeeks:
                    scanGraceCycleDays = 14;
                    break;
                case ScheduledPeriod.Week:
                    scanGraceCycleDays = 7;
                    break;
                default:
                    scanGraceCycleDays = 1;
                    break;
            }
            // The previous and future targets sit one whole cycle either side of the current one;
            // for a weekly Monday 10:00 target they are the Mondays before and after at 10:00.
            var pastTarget = dateTime.AddDays(0 - scanGraceCycleDays).ToUnixTimestamp();
            var futureTarget = dateTime.AddDays(scanGraceCycleDays).ToUnixTimestamp();

            var msg = new ScheduledScanTarget
            {
                ScanType = scanType,
                PreviousTargetLocalTime = pastTarget,
                CurrentTargetLocalTime = target,
                FutureTargetLocalTime = futureTarget
            };

            return msg;
        }

        /// <summary>
        /// Convert from the scheduled day of week to .Net DayOfWeek
        /// </summary>
        private DayOfWeek MapTelderelDayOfWeek(ScheduledDayOfWeek netDayOfWeek)
        {
            // The value is shifted by one: 0 becomes DayOfWeek 1, and 6 becomes 7, which lies
            // outside DayOfWeek and wraps to Sunday.
            int number = ((int)netDayOfWeek) + 1;
            return number > 6 ? DayOfWeek.Sunday : (DayOfWeek)number;
        }

        protected virtual void OnScanDue(ScheduleScanType scanType, bool scanMissed, ScheduledScanTarget target)
        {
            // With no subscribers a due scan raises nothing; subclasses can override this to
            // intercept it.
            ScanDue?.Invoke(scanType, scanMissed, target);
        }
    }
}
