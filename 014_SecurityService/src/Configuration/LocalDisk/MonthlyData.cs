/*
 * Keeps monthly counters and time estimates for three protection features in a LiteDB document.
 * The blocked-item counters change under a lock shared by every instance and are saved as they
 * change, and the enabled flags are saved when they flip. HeartBeat adds one minute to either the
 * enabled or the disabled estimate of each feature according to those flags, and the percentage
 * properties derive ratios from each pair. ResetForNewMonth clears everything and sets the flags
 * afresh.
 */
using System;
using LiteDB;
using Utilizr.Logging;

namespace SecurityService.Configuration.LocalDisk
{
    /// <summary>
    /// To track monthly data on behalf of the client applications
    /// As the values are accumulated/incremented minutes will all be assumed to have an equal secondsElapsed number of Seconds
    /// </summary>
    internal class MonthlyData
    {
        [BsonId] public ObjectId MonthlyDataId { get; set; }
        /// <summary>
        /// Static, so one lock guards the counters of every MonthlyData instance; BsonIgnore keeps
        /// it out of the stored document.
        /// </summary>
        [BsonIgnore] private static readonly object UPDATE_LOCK = new();

        /// <summary>
        /// Private fields are stored under their BsonField names, so renaming a field keeps the
        /// stored document the same, but changing a name string does not.
        /// </summary>
        [BsonField("MalwareBlockedCount")] private long _malwareBlockedCount;
        [BsonField("WebShieldBlockedCount")] private long _webShieldBlockedCount;

        [BsonField("IsRealTimeEnabled")] private bool _isRealTimeEnabled;
        [BsonField("RealtimeEnabledMinutesEstimate")] private long _realtimeEnabledMinutesEstimate;
        [BsonField("RealtimeDisabledMinutesEstimate")] private long _realtimeDisabledMinutesEstimate;
        [BsonIgnore] public double RealTimeActivePercentageEstimate => CalculateEnabledEstimatePercentage(_realtimeEnabledMinutesEstimate, _realtimeDisabledMinutesEstimate);

        [BsonField("IsWebShieldEnabled")] private bool _isWebShieldEnabled;
        [BsonField("WebShieldEnabledMinutesEstimate")] private long _webShieldEnabledMinutesEstimate;
        [BsonField("WebShieldDisabledMinutesEstimate")] private long _webShieldDisabledMinutesEstimate;
        [BsonIgnore] public double WebShieldActivePercentageEstimate => CalculateEnabledEstimatePercentage(_webShieldEnabledMinutesEstimate, _webShieldDisabledMinutesEstimate);

        [BsonField("IsScheduledScanEnabled")] private bool _isScheduledScanEnabled;
        [BsonField("ScheduledScanEnabledMinutesEstimate")] private long _scheduledScanEnabledMinutesEstimate;
        [BsonField("ScheduledScanDisabledMinutesEstimate")] private long _scheduledScanDisabledMinutesEstimate;
        [BsonIgnore] public double ScheduledScansActivePercentageEstimate => CalculateEnabledEstimatePercentage(_scheduledScanEnabledMinutesEstimate, _scheduledScanDisabledMinutesEstimate);
        
        [BsonField] public long ScheduledAntivirusScanCount { get; set; }
        [BsonField] public long ScheduledCleanUpScanCount { get; set; }
        

        /// <summary>
        /// Returns the enabled share as a fraction from 0 to 1, not scaled to 100: 30 enabled and
        /// 10 disabled minutes give 30 / 40 = 0.75. With no minutes recorded it returns 0 instead
        /// of dividing by zero, and the cast to double avoids integer division, which would
        /// truncate every share below 1 to 0.
        /// </summary>
        private double CalculateEnabledEstimatePercentage(long enabledMinutes, long disabledMinutes)
        {
            var totalMinutes = enabledMinutes + disabledMinutes;
            
            if (totalMinutes < 1 )
            {
                return 0;
            }

            return enabledMinutes / (double)totalMinutes;
        }
        
        /// <summary>
        /// Saves synchronously and logs any failure, so a storage error is reported rather than
        /// thrown during shutdown.
        /// </summary>
        public void Shutdown()
        {
            try
            {
                LiteDbManager.Save(this);
            }
            catch (Exception e)
            {
                Log.Exception(e, "Failed to save monthly data on shutdown");
            }
        }

        /// <summary>
        /// Saves only when the flag actually changes, so repeated calls with the same state do
        /// nothing. The flag decides which estimate the next HeartBeat increments.
        /// </summary>
        public void UpdateRealTimeEnabledState(bool isEnabled)
        {
            if (_isRealTimeEnabled == isEnabled)
            {
                return;
            }
            
            Log.Info(nameof(MonthlyData), $"Set realtime enabled {isEnabled}");
            _isRealTimeEnabled = isEnabled;
            try
            {
                LiteDbManager.SaveAsync(this);
            }
            catch (Exception e)
            {
                Log.Exception(nameof(MonthlyData), e, ExceptionHandling.Nothing);
            }
        }

        /// <summary>
        /// Same pattern as the real-time setter, for the web shield flag.
        /// </summary>
        public void UpdateWebShieldEnabledState(bool isEnabled)
        {
            if (_isWebShieldEnabled == isEnabled)
            {
                return;
            }
            
            Log.Info(nameof(MonthlyData), $"Set webshield enabled {isEnabled}");
            _isWebShieldEnabled = isEnabled;
            try
            {
                LiteDbManager.SaveAsync(this);
            }
            catch (Exception e)
            {
                Log.Exception(nameof(MonthlyData), e, ExceptionHandling.Nothing);
            }
        }
        
        /// <summary>
        /// Same pattern as the real-time setter, for the scheduled scan flag.
        /// </summary>
        public void UpdateScheduledScanEnabledState(bool isEnabled)
        {
            if (_isScheduledScanEnabled == isEnabled)
            {
                return;
            }
            
            Log.Info(nameof(MonthlyData), $"Set scheduled scan enabled {isEnabled}");
            _isScheduledScanEnabled = isEnabled;
            try
            {
                LiteDbManager.SaveAsync(this);
            }
            catch (Exception e)
            {
                Log.Exception(nameof(MonthlyData), e, ExceptionHandling.Nothing);
            }
        }

        /// <summary>
        /// The increment is locked so concurrent callers do not lose counts; the save happens after
        /// the lock is released.
        /// </summary>
        public void IncreaseMalwareBlockedCounter()
        {
            lock (UPDATE_LOCK)
            {
                _malwareBlockedCount ++;
            }

            try
            {
                LiteDbManager.SaveAsync(this);
            }
            catch (Exception e)
            {
                Log.Exception(nameof(MonthlyData), e, "Failed to save monthly data");
            }
        }
        
        /// <summary>
        /// Read under the same lock used by the increment and the monthly reset.
        /// </summary>
        public long GetMalwareBlockedCounter()
        {
            lock (UPDATE_LOCK)
            {
                return _malwareBlockedCount;
            }
        }

        public void IncreaseWebShieldBlockedCounter()
        {
            lock (UPDATE_LOCK)
            {
                _webShieldBlockedCount ++;
            }

            try
            {
                LiteDbManager.SaveAsync(this);
            }
            catch (Exception e)
            {
                Log.Exception(nameof(MonthlyData), e, "Failed to save monthly data");
            }
        }
        
        public long GetWebShieldBlockedCounter()
        {
            lock (UPDATE_LOCK)
            {
                return _webShieldBlockedCount;
            }
        }

        /// <summary>
        /// Each call counts as one minute for every feature, going to the enabled or disabled
        /// estimate according to the current flag. For example, after three calls with real time on
        /// and one with it off, the real-time estimate is 0.75. It saves nothing itself, so these
        /// minutes are stored with the next save from another method or Shutdown.
        /// </summary>
        public void HeartBeat()
        {
            if (_isRealTimeEnabled)
            {
                _realtimeEnabledMinutesEstimate ++;
            }
            else
            {
                _realtimeDisabledMinutesEstimate ++;
            }
            
            if (_isWebShieldEnabled)
            {
                _webShieldEnabledMinutesEstimate ++;
            }
            else
            {
                _webShieldDisabledMinutesEstimate ++;
            }
            
            if (_isScheduledScanEnabled)
            {
                _scheduledScanEnabledMinutesEstimate ++;
            }
            else
            {
                _scheduledScanDisabledMinutesEstimate ++;
            }
        }

        /// <summary>
        /// Resets all data
        /// After this call, you should setup all parameters in exactly the same manner as you
        /// did (or would have) in your initial instantiation of the MonthlyData class
        /// </summary>
        public void ResetForNewMonth(bool isRealTimeEnabled, bool isWebShieldEnabled, bool isScheduledScanEnabled)
        {
            // Counters and estimates are zeroed under the lock so that a concurrent counter
            // increment lands either before the reset or after it. Nothing is saved here.
            Log.Info(nameof(MonthlyData), $"realtime:{isRealTimeEnabled} webShield:{isWebShieldEnabled} scheduledScan:{isScheduledScanEnabled}");
            
            lock (UPDATE_LOCK)
            {
                // Data required to track antivirus data 
                _malwareBlockedCount = 0;
                _webShieldBlockedCount = 0;
                
                ScheduledAntivirusScanCount = 0;
                ScheduledCleanUpScanCount = 0;
                
                // Data to estimate the time duration of present/enabled status
                // These may be thhe same or different from the 3 pillar status services states
                // But by definition, when a new month's data is set up, everything starts from zero
                _isRealTimeEnabled = isRealTimeEnabled;
                _realtimeDisabledMinutesEstimate = 0;
                _realtimeEnabledMinutesEstimate = 0;
                
                _isWebShieldEnabled = isWebShieldEnabled;
                _webShieldEnabledMinutesEstimate = 0;
                _webShieldDisabledMinutesEstimate = 0;

                _isScheduledScanEnabled = isScheduledScanEnabled;
                _scheduledScanEnabledMinutesEstimate = 0;
                _scheduledScanDisabledMinutesEstimate = 0;
            }
        }
    }
}
