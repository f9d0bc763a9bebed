/*
 * Backs the scan-schedule settings screen. It loads the saved schedule and missed-scan preferences
 * from ServiceState.UserPreferences, exposes them for binding, and sends every change back to the
 * service over IPC. The two toggles reach SaveSettings through their setters, which first send a
 * metric. Each ScanScheduleItem reaches it through its ScheduleInvalidated event. SaveSettings
 * sends all three schedules in one request: it reads the full-system and clean-up items by list
 * position and adds a fixed, disabled antivirus entry. A locale change re-raises the translated
 * text properties and asks each item to refresh its own wording.
 */
using GUI.Model;
using GUI.Util;
using GUI.ViewModel.Navigation;
using Ipc.Protos.SSApp;
using metric_geezer;
using AppMetricSdk.Model;
using Utilizr;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GUI.ViewModel.Settings
{
    public class ScanScheduleViewModel : ParentViewModel
    {
        /// <summary>
        /// Holds 24 labels, "00:00" through "23:00", so the list index equals the hour; for
        /// example, index 7 is "07:00".
        /// </summary>
        public List<string> RepeatHours { get; } = Enumerable.Range(0, 24).Select(i => $"{i.ToString("00")}:00").ToList();

        public bool PerformMissedScans
        {
            get => _performMissedScans;
            set
            {
                // Setting the same value again does nothing, so it sends no metric and no IPC
                // save.
                if (_performMissedScans == value) return;

                var action = value ? "on" : "off";
                // The metric goes out before the field changes, so the last state argument still
                // holds the previous value; turning the switch on reports new "on" and old "off".
                MetricGeezer.Send(p => p.OnSettingChange(
                    "switch",
                    action,
                    "scanSchedule.missedScans",
                    value ? "on" : "off",
                    _performMissedScans ? "on" : "off", null));

                _performMissedScans = value;
                OnPropertyChanged(nameof(PerformMissedScans));
                SaveSettings();
            }
        }

        public bool RunScheduledScansEnabled
        {
            get => _enableScheduledScans;
            set
            {
                if (_enableScheduledScans == value) return;

                var action = value ? "on" : "off";
                MetricGeezer.Send(p => p.OnSettingChange(
                    "switch",
                    action,
                    "scanSchedule.runScheduledScans",
                    value ? "on" : "off",
                    _enableScheduledScans ? "on" : "off", null));

                _enableScheduledScans = value;
                OnPropertyChanged(nameof(RunScheduledScansEnabled));
                // The narration string contains the on/off wording, so it is re-raised whenever
                // this toggle changes.
                OnPropertyChanged(nameof(RunScheduledScansToggleNarration));
                SaveSettings();
            }
        }

        /// <summary>
        /// The order matters: SaveSettings treats index 0 as the full-system schedule and index 1
        /// as the clean-up schedule.
        /// </summary>
        public List<ScanScheduleItem> ScanScheduleItems { get; } = new List<ScanScheduleItem>
        {
            new ScanScheduleItem
            {
                ScanType = ScheduleScanType.FullSystemScan,
                Description = L._I(k._965722a35ea4aa15.k._925931b973ba9bd6)
            },
            new ScanScheduleItem
            {
                ScanType = ScheduleScanType.CleanUpScan,
                Description = L._I(k._965722a35ea4aa15.k._38dbf43e87a0147a)
            },
        };

        public ITranslatable ScanSchedules { get; } = L._I(k._965722a35ea4aa15.k._4dba322d541244ab);

        /// <summary>
        /// The constructor always overwrites both initial values.
        /// </summary>
        private bool _performMissedScans = true;
        private bool _enableScheduledScans = true;

        public ITranslatable SubTitle { get; } = L._I(k._965722a35ea4aa15.k._c4f15bd0a5318a82);
        public ITranslatable Description { get; } = L._I(k._965722a35ea4aa15.k._04999fa3a1353594);
        public ITranslatable On { get; } = L._I(k._965722a35ea4aa15.k._fe9c0b75a9bc2f0e);
        public ITranslatable At { get; } = L._I(k._965722a35ea4aa15.k._2e95a60f3fc62547);
        public ITranslatable MissedScansSubTitle { get; } = L._I(k._965722a35ea4aa15.k._488157355fde76ef);
        public ITranslatable MissedScansDescription { get; } = L._I(k._965722a35ea4aa15.k._93f27cd7638ec369);
        public ITranslatable MissedScansOptionImmediate { get; } = L._I(k._965722a35ea4aa15.k._48c8a0779cb30c43);
        public ITranslatable MissedScansOptionDelayed { get; } = L._I(k._965722a35ea4aa15.k._b40fa76ed6f85813);

        /// <summary>
        /// Loads saved preferences into the items. The initial scheduled-scans state is assigned
        /// to the field directly, so loading does not send a metric or call SaveSettings.
        /// </summary>
        public ScanScheduleViewModel()
        {
            // Scheduled scans count as enabled only when a saved schedule exists and holds at
            // least one entry; otherwise the toggle starts off, whatever IsEnabled says.
            if (ServiceState.UserPreferences?.ScanSchedule != null &&
                ServiceState.UserPreferences.ScanSchedule.ScheduledScans.Count > 0)
            {
                _enableScheduledScans = ServiceState.UserPreferences.ScanSchedule.IsEnabled;
            }
            else
            {
                _enableScheduledScans = false;
            }

            // When preferences are missing this gives false, not the field's initial true.
            _performMissedScans = ServiceState.UserPreferences?.PerformMissedScans ?? false;
            ScanScheduleItems.ForEach(x =>
            {
                // An item with no matching saved entry keeps the values it was created with.
                var scanSchedulesSetting = ServiceState.UserPreferences?.ScanSchedule?.ScheduledScans?
                    .FirstOrDefault(p => p.ScanType == x.ScanType);

                if (scanSchedulesSetting != null)
                {
                    x.Enabled = scanSchedulesSetting.EnableScan;
                    // Day and Period are cast to int here and cast back in
                    // ScanScheduleItemToScanSchedulesSetting, so the item's numbers must stay
                    // valid values of those enums.
                    x.RepeatDay = (int)scanSchedulesSetting.Day;
                    x.RepeatHour = scanSchedulesSetting.Hour;
                    x.RepeatWeeks = (int)scanSchedulesSetting.Period;
                }

                // The handler is attached after the saved values are assigned, so loading them
                // does not trigger a save.
                x.ScheduleInvalidated += Item_Invalidated;
            });

            L.LocaleChanged += (s, e) =>
            {
                // These are raised so that bindings re-read their translations in the new locale.
                OnPropertyChanged("RepeatDay");
                OnPropertyChanged("RepeatWeek");
                OnPropertyChanged(nameof(Description));
                OnPropertyChanged(nameof(On));
                OnPropertyChanged(nameof(MissedScansDescription));
                OnPropertyChanged(nameof(MissedScansSubTitle));
                OnPropertyChanged(nameof(MissedScansOptionDelayed));
                OnPropertyChanged(nameof(MissedScansOptionImmediate));
                OnPropertyChanged(nameof(RunScheduledScansToggleNarration));
                ScanScheduleItems.ForEach(p => p.InvalidateLocale());
            };
        }

        private void Item_Invalidated(object sender, EventArgs e)
        {
            SaveSettings();
        }

        /// <summary>
        /// Joins three parts: the translated schedule title, a constant from the key table, and the
        /// translated on/off wording for the current toggle state.
        /// </summary>
        public string RunScheduledScansToggleNarration => $"{ScanSchedules.Translation}{k._965722a35ea4aa15.k._b8e7c37bc2da3189}{ToggleOnOffWording(RunScheduledScansEnabled)}";

        private ITranslatable ToggleOnOffWording(bool state)
        {
            if (!state) return L._I(k._965722a35ea4aa15.k._052dfffc15fd1aea); //OFF
            return L._I(k._965722a35ea4aa15.k._888b3449fbafbcac); //ON
        }

        /// <summary>
        /// Errors from dispatching the call and from the async request are each logged and
        /// swallowed, so a failed save leaves the UI showing the new values with no retry.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                IpcClients.Invoke<SSApp.SSAppClient>(async ssAppClient =>
                {
                    try
                    {
                        // The antivirus schedule cannot be edited here; every save sends it
                        // disabled, on a four-week period, on Monday at hour 0.
                        var avScanSchedule = new ScanScheduleItem
                        {
                            ScanType = ScheduleScanType.AntivirusScan,
                            Description = L._I(k._965722a35ea4aa15.k._effcc64ddfcadc9d),
                            Enabled = false,
                            RepeatWeeks = (int)ScheduledPeriod.FourWeeks,
                            RepeatDay = (int)ScheduledDayOfWeek.Monday,
                            RepeatHour = 0
                        };
                        var fsScanSchedule = ScanScheduleItems[0];
                        var ptScanSchedule = ScanScheduleItems[1];
                        // RunScheduledScans is sent as true only when the master toggle is on and
                        // at least one item is enabled; with the toggle on and both items disabled
                        // it sends false.
                        var schedulerRunning = ScanScheduleItems.Any(x => x.Enabled == true);
                        await ssAppClient.SetScanSchedulesAsync(new SetScanSchedulesRequest
                        {
                            RunScheduledScans = RunScheduledScansEnabled && schedulerRunning,
                            RunMissedScans = _performMissedScans,
                            AvScanSchedule = ScanScheduleItemToScanSchedulesSetting(ScheduleScanType.AntivirusScan, avScanSchedule),
                            FsScanSchedule = ScanScheduleItemToScanSchedulesSetting(ScheduleScanType.FullSystemScan, fsScanSchedule),
                            OptScanSchedule = ScanScheduleItemToScanSchedulesSetting(ScheduleScanType.CleanUpScan, ptScanSchedule)
                        });
                    }
                    catch (Exception e)
                    {
                        Log.Exception(LogCat, e, @"SetSchedules");
                    }
                });
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e, @"SaveSettings");
            }
        }

        /// <summary>
        /// The scan type comes from the parameter, not from the item, so the caller decides which
        /// slot the item fills.
        /// </summary>
        private ScanSchedulesSetting ScanScheduleItemToScanSchedulesSetting(ScheduleScanType type, ScanScheduleItem item)
        {
            return new ScanSchedulesSetting
            {
                ScanType = type,
                EnableScan = item.Enabled,
                Day = (ScheduledDayOfWeek)item.RepeatDay,
                Hour = item.RepeatHour,
                Period = (ScheduledPeriod)item.RepeatWeeks
            };
        }
    }
}
