/*
 * Holds eight settable running totals: a count and a byte size for each of scanned, found, deleted
 * and failed-delete items. It has no logic or validation of its own.
 */
namespace SystemTools.DiskCleaner {
    public class DiskCleanerRunningTotalsInfo {
        public long Scanned {
            get;
            set;
        }

        public long ScannedBytes {
            get;
            set;
        }

        public long Found {
            get;
            set;
        }

        public long FoundBytes {
            get;
            set;
        }

        public long Deleted {
            get;
            set;
        }

        public long DeletedBytes {
            get;
            set;
        }

        public long DeleteFailed {
            get;
            set;
        }

        public long DeleteFailedBytes {
            get;
            set;
        }
    }
}
