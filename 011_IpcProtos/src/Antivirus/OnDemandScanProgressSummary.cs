using Ipc.Protos.Inbox;

namespace Ipc.Protos.Antivirus
{
    public sealed partial class OnDemandScanProgressSummary
    {
        public bool HasMalware => MalwareCount > 0;

        public bool HasPua => PuaCount > 0;

        public bool HasMalwareOrPua => HasMalware || HasPua;

        public long MalwareAndPuaCount => (long)MalwareCount + PuaCount;

        /// <summary>Seconds from start to completion; 0 while either time is missing.</summary>
        public long ScanDurationSeconds => StartedUtc > 0 && CompletedUtc > StartedUtc ? CompletedUtc - StartedUtc : 0;

        /// <summary>
        /// The inbox entry kind of a finished or stopped scan: scheduled or not, stopped or complete,
        /// and which scan. A custom file scan, or a custom scan given only files, counts as a file
        /// scan; any other custom scan as a folder scan.
        /// </summary>
        public InboxMessageType ToInboxViewId()
        {
            bool stopped = ScanStatus == OnDemandScanStatus.Stopped;
            bool scheduled = IsScheduledScan;
            var options = InitialScanRequest?.ExtraOptions;
            bool customFile = ScanType == OnDemandScanType.CustomFile
                || (options != null && options.Files.Count > 0 && options.Folders.Count == 0);

            if (ScanType == OnDemandScanType.Quick)
            {
                return scheduled
                    ? (stopped ? InboxMessageType.OnDemandScanStoppedScheduledQuick : InboxMessageType.OnDemandScanCompleteScheduledQuick)
                    : (stopped ? InboxMessageType.OnDemandScanStoppedQuick : InboxMessageType.OnDemandScanCompleteQuick);
            }

            if (ScanType.IsCustomScan())
            {
                if (customFile)
                {
                    return scheduled
                        ? (stopped ? InboxMessageType.OnDemandScanStoppedScheduledCustomFile : InboxMessageType.OnDemandScanCompleteScheduledCustomFile)
                        : (stopped ? InboxMessageType.OnDemandScanStoppedCustomFile : InboxMessageType.OnDemandScanCompleteCustomFile);
                }

                return scheduled
                    ? (stopped ? InboxMessageType.OnDemandScanStoppedScheduledCustomFolder : InboxMessageType.OnDemandScanCompleteScheduledCustomFolder)
                    : (stopped ? InboxMessageType.OnDemandScanStoppedCustomFolder : InboxMessageType.OnDemandScanCompleteCustomFolder);
            }

            return scheduled
                ? (stopped ? InboxMessageType.OnDemandScanStoppedScheduledSystem : InboxMessageType.OnDemandScanCompleteScheduledSystem)
                : (stopped ? InboxMessageType.OnDemandScanStoppedSystem : InboxMessageType.OnDemandScanCompleteSystem);
        }
    }
}
