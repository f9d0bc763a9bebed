using Utilizr.Globalisation;

namespace Ipc.Protos.Antivirus
{
    public static class OnDemandScanTypeEx
    {
        /// <summary>The scan's name as shown to the user, e.g. "quick scan" or "scheduled full scan".</summary>
        public static ITranslatable ToFriendlyString(this OnDemandScanType scanType, bool isScheduled)
        {
            if (scanType == OnDemandScanType.Quick)
                return isScheduled ? L._I("scheduled quick scan") : L._I("quick scan");

            if (scanType.IsCustomScan())
                return isScheduled ? L._I("scheduled custom scan") : L._I("custom scan");

            return isScheduled ? L._I("scheduled full scan") : L._I("full scan");
        }

        /// <summary>True for the scans of chosen paths, wherever they were started from.</summary>
        public static bool IsCustomScan(this OnDemandScanType scanType)
        {
            return scanType == OnDemandScanType.CustomUi
                || scanType == OnDemandScanType.CustomExplorerContextMenu
                || scanType == OnDemandScanType.CustomCommandLineArgs
                || scanType == OnDemandScanType.CustomFile;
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
