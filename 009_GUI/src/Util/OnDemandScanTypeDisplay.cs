using Ipc.Protos.Antivirus;
using Utilizr.Globalisation;

namespace GUI
{
    /// <summary>
    /// How the GUI names a scan type in the scan page and the inbox.
    /// </summary>
    internal static class OnDemandScanTypeDisplay
    {
        /// <summary>
        /// The short name ignores whether the scan was scheduled.
        /// </summary>
        public static ITranslatable ToFriendlyShortName(this OnDemandScanType scanType)
        {
            if (scanType == OnDemandScanType.Quick)
                return L._I("Quick scan");

            // Any type that is neither Quick nor custom, including values added later, is named a
            // full scan.
            return scanType.IsCustomScan() ? L._I("Custom scan") : L._I("Full scan");
        }

        public static ITranslatable ScanTypeName(this OnDemandScanType scanType, bool isScheduled)
        {
            if (scanType == OnDemandScanType.Quick)
                return isScheduled ? L._I("Scheduled quick scan") : L._I("Quick scan");

            if (scanType.IsCustomScan())
                return isScheduled ? L._I("Scheduled custom scan") : L._I("Custom scan");

            return isScheduled ? L._I("Scheduled full scan") : L._I("Full scan");
        }

        public static ITranslatable InboxTitleNameComplete(this OnDemandScanType scanType, bool isScheduled)
        {
            // The arguments are a lambda, so the inner scan name is translated again on each read
            // and follows language changes.
            return L._I("{0} complete", () => L.Args(scanType.ScanTypeName(isScheduled).Translation));
        }

        public static ITranslatable InboxTitleNameStopped(this OnDemandScanType scanType, bool isScheduled)
        {
            return L._I("{0} stopped", () => L.Args(scanType.ScanTypeName(isScheduled).Translation));
        }
    }
}
