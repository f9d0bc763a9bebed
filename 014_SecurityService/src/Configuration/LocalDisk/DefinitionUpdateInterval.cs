/*
 * Intervals between definition updates, where each value is a number of hours: Daily is 24 and
 * Weekly is 24 × 7 = 168. Never is zero.
 */
namespace SecurityService.Configuration.LocalDisk
{
    public enum DefinitionUpdateInterval
    {
        Never   = 0,
        Hourly  = 1,
        TwoHourly = 2,
        FourHourly = 4,
        EightHourly = 8,
        TwelveHourly = 12,
        Daily   = 24,
        Weekly  = 24 * 7,
    }
}
