/*
 * A scheduled scan entry stored with LiteDB. It records whether the schedule is on, which scan
 * type it is for, and when it runs by period, weekday and hour.
 */
using System.Diagnostics;
using Ipc.Protos.SSApp;
using LiteDB;

namespace SecurityService.Configuration.LocalDisk;

[DebuggerDisplay("ScanType={ScanType}, Period={Period}, Day={Day}, Hour={Hour}, Enabled={Enabled}")]
public class ScanScheduleSetting
{
    [BsonField]
    public bool Enabled { get; set; }

    [BsonField]
    public ScheduleScanType ScanType { get; set; }

    [BsonField]
    public ScheduledPeriod Period { get; set; }

    [BsonField]
    public ScheduledDayOfWeek Day { get; set; }

    [BsonField]
    public int Hour { get; set; }

    /// <summary>
    /// Compares Period, Hour, Day and Enabled but not ScanType, so schedules for different scan
    /// types can match. A null argument returns false, because each lifted comparison against null
    /// is false.
    /// </summary>
    public bool HasMatchingTarget(ScanScheduleSetting otherInstance)
    {
        return otherInstance?.Period == Period
               && otherInstance?.Hour == Hour
               && otherInstance?.Day == Day
               && otherInstance?.Enabled == Enabled;
    }
}
