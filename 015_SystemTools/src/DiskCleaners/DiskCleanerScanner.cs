/*
 * Runs one scan request through a fixed set of five cleaners and keeps every item they find, so a
 * later removal can delete chosen categories from that same list. Scanning and removal each run on
 * a thread-pool task, and the cleaners run one after another. Each cleaner's totals are read back
 * from its properties after its work returns. Found items pass through a thread-safe collection
 * shared by both phases.
 */
using Ipc.Protos.JunkCleaner;
using SystemTools.DiskCleaner.Cleaners;
using System.Collections.Concurrent;
using SystemTools.DiskCleaner;
using Utilizr.Logging;

namespace SystemTools.DiskCleaners {
    public class DiskCleanerScanner {

        public string ScannerId {
            get;
        }

        public DiskCleanerScanner(StartJunkCleanerRequest request) {
            ScannerId = request.ScannerId;
            _userContext = request.UserContext;
            _files = new BlockingCollection<JunkCleanerItem>();
            // Each scanner builds new cleaner instances, so their counters start from zero for
            // this scanner. The list order is the order in which the cleaners scan and clean.
            _cleaners = new List<AbstractDiskCleaner> {
                new WindowsCachedUpdateCleaner(),
                new TemporaryFileCleaner(),
                new WindowsErrorReportingFilesCleaner(),
                new ThumbnailCleaner(),
                new WindowsLogsCleaner(),
            };
        }

        public Task<JunkCleanerScanSummary> StartScan(AbstractDiskCleaner.ItemScannedDelegate itemScanned, AbstractDiskCleaner.ItemFoundDelegate itemFound) {
            return Task.Run(() => {
                return _StartScan(itemScanned, itemFound);
            });
        }

        JunkCleanerScanSummary _StartScan(AbstractDiskCleaner.ItemScannedDelegate itemScanned, AbstractDiskCleaner.ItemFoundDelegate itemFound) {
            DateTime scanStartTime = DateTime.UtcNow;
            JunkCleanerScanSummary summary = new JunkCleanerScanSummary();

            foreach(AbstractDiskCleaner cleaner in _cleaners) {
                try {
                    DateTime startTime = DateTime.UtcNow;

                    // Every found item is stored for the removal phase before it is forwarded to
                    // the caller's callback.
                    cleaner.StartScan(_userContext, itemScanned, (JunkCleanerItem file, long cumulativeCount, long cumulativeBytes) => {
                        _files.Add(file);
                        itemFound(file, cumulativeCount, cumulativeBytes);
                    });

                    // Totals are read from the cleaner only after its scan returns. If the scan
                    // throws, the catch skips adding its totals and the loop moves on to the next
                    // cleaner.
                    summary.ScannedCount += cleaner.ItemScannedCount;
                    summary.ScannedBytes += cleaner.ItemScannedByteCount;
                    summary.FoundCount += cleaner.ItemsFoundCount;
                    summary.FoundBytes += cleaner.ItemsFoundByteCount;
                    summary.IndividualScannersSummary.Add(new JunkCleanerScannerSummary {
                        ScannerType = cleaner.CleanerType,
                        ScannedCount = cleaner.ItemScannedCount,
                        ScannedBytes = cleaner.ItemScannedByteCount,
                        FoundCount = cleaner.ItemsFoundCount,
                        FoundBytes = cleaner.ItemsFoundByteCount
                    });

                    Log.Info(DiskCleanerManager.LogCat, $"{cleaner.CleanerType} Scan | Duration: {(DateTime.UtcNow - startTime).TotalSeconds:0.00},  Scanned: {cleaner.ItemScannedCount} files, {cleaner.ItemScannedByteCount} bytes,  Found: {cleaner.ItemsFoundCount} files, {cleaner.ItemsFoundByteCount} bytes \n Total {summary.ScannedCount} scanned {summary.ScannedBytes} scanned bytes, {summary.FoundCount} junk {summary.FoundBytes} junk bytes");

                } catch (Exception ex) {
                    Log.Exception(ex);
                }
            }

            // Convert.ToUInt64 rounds the elapsed seconds to the nearest whole number, so 12.6 s
            // is recorded as 13.
            summary.ScanDurationSeconds = Convert.ToUInt64((DateTime.UtcNow - scanStartTime).TotalSeconds);

            return summary;
        }

        internal Task<JunkCleanerRemovalSummary> RemoveDetections(List<JunkCleanerType> categoriesToDelete, AbstractDiskCleaner.ItemDeletedDelegate itemDeleted) {
            return Task.Run(() => {
                return _RemoveDetections(categoriesToDelete, itemDeleted);
            });
        }

        JunkCleanerRemovalSummary _RemoveDetections(List<JunkCleanerType> categoriesToDelete, AbstractDiskCleaner.ItemDeletedDelegate itemDeleted) {
            Dictionary<JunkCleanerType, JunkCleanerRemovalSummary> dict = new Dictionary<JunkCleanerType, JunkCleanerRemovalSummary>();

            // Only items whose category was requested are kept. fileTotal is their combined count
            // across all requested categories and is the base for overall progress.
            List<JunkCleanerItem> filesToClean = _files.Where(p => categoriesToDelete.Contains(p.CleanerType)).ToList();
            double fileTotal = filesToClean.Count;

            // A requested category with no matching items gets no summary entry and is not
            // cleaned.
            foreach(var cleaner in _cleaners.Where(p => categoriesToDelete.Contains(p.CleanerType))) {
                try {
                    // This query is lazy, so the cleaner enumerates it again.
                    var files = filesToClean.Where(p => p.CleanerType == cleaner.CleanerType);

                    if(!files.Any()) {
                        continue;
                    }

                    dict[cleaner.CleanerType] = new JunkCleanerRemovalSummary();

                    cleaner.StartClean(_userContext, files, (JunkCleanerItem file, bool successfullyDeleted, long cumulativeDeleteCount, long cumulativeDeleteBytes, long cumulativeDeleteFailureCount, long cumulativeDeleteFailureBytes, double progressPercentageCategory) => {

                        // The cleaner's values are cumulative, so each entry is overwritten rather
                        // than added to.
                        dict[cleaner.CleanerType].RemovedCount = cumulativeDeleteCount;
                        dict[cleaner.CleanerType].RemovedBytes = cumulativeDeleteBytes;
                        dict[cleaner.CleanerType].RemovedFailureCount = cumulativeDeleteFailureCount;
                        dict[cleaner.CleanerType].RemovedFailureBytes = cumulativeDeleteFailureBytes;

                        // Overall progress counts the items finished so far across all categories.
                        // With 3 items in one category and 2 in the next, the first item of the
                        // second category reports (3 + 1) / 5 = 0.8.
                        double progressPercentageAll = (dict.Values.Sum(p => p.RemovedCount) + dict.Values.Sum(p => p.RemovedFailureCount)) / fileTotal;

                        // The counts and bytes passed on are this category's totals, while the
                        // progress value covers all requested items.
                        itemDeleted(file, successfullyDeleted, cumulativeDeleteCount, cumulativeDeleteBytes, cumulativeDeleteFailureCount, cumulativeDeleteFailureBytes, progressPercentageAll);
                    });

                } catch (Exception ex) {
                    // A failing cleaner keeps whatever totals it reported before the failure, and
                    // the remaining categories still run.
                    Log.Exception(DiskCleanerManager.LogCat, ex);
                }
            }

            // The summary adds up the per-category entries. With nothing to delete, the dictionary
            // is empty and every total is zero.
            return new JunkCleanerRemovalSummary {
                RemovedCount = dict.Values.Sum(p => p.RemovedCount),
                RemovedBytes = dict.Values.Sum(p => p.RemovedBytes),
                RemovedFailureCount = dict.Values.Sum(p => p.RemovedFailureCount),
                RemovedFailureBytes = dict.Values.Sum(p => p.RemovedFailureBytes)
            };
        }

        private readonly List<AbstractDiskCleaner> _cleaners;
        private readonly JunkCleanerUser _userContext;
        /// <summary>
        /// BlockingCollection accepts adds from several threads at once, which matters when a
        /// cleaner reports finds from parallel workers.
        /// </summary>
        private readonly BlockingCollection<JunkCleanerItem> _files;
    }
}
