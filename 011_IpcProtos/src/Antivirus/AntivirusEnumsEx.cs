namespace Ipc.Protos.Antivirus
{
    public static class OnDemandScanTypeEx
    {
        /// <summary>True for the scans of chosen paths, wherever they were started from.</summary>
        public static bool IsCustomScan(this OnDemandScanType scanType)
        {
            return scanType == OnDemandScanType.CustomUi
                || scanType == OnDemandScanType.CustomExplorerContextMenu
                || scanType == OnDemandScanType.CustomCommandLineArgs;
        }
    }

    public static class DefinitionsUpdatePeriodEx
    {
        /// <summary>
        /// The period in milliseconds: five minutes, one hour, or the number of hours the value
        /// stands for from ThreeHours on.
        /// </summary>
        public static int ToMilliseconds(this DefinitionsUpdatePeriod period)
        {
            return period switch
            {
                DefinitionsUpdatePeriod.FiveMinutes => 5 * 60 * 1000,
                DefinitionsUpdatePeriod.OneHour => 60 * 60 * 1000,
                _ => (int)period * 60 * 60 * 1000,
            };
        }
    }
}
