/*
 * Keeps a process-wide registry of scanners keyed by scanner ID, so a scan started by one request
 * can be cleaned by a later one. StartDiskScan registers a new scanner under a lock and then runs
 * it outside the lock. CleanScanDetections takes the scanner out of the registry and runs its
 * removal.
 */
using SystemTools.DiskCleaner.Cleaners;
using SystemTools.DiskCleaners;
using Ipc.Protos.JunkCleaner;
using SystemTools.Cleaners;
using Utilizr.Logging;

namespace SystemTools.DiskCleaner {
    public class DiskCleanerManager {

        public static string LogCat { get; } = LogCategories.CATEGORY_WINDOWS_DISK_CLEANING;

        public Task<JunkCleanerScanSummary> StartDiskScan(StartJunkCleanerRequest request, AbstractDiskCleaner.ItemScannedDelegate itemScanned, AbstractDiskCleaner.ItemFoundDelegate itemFound) {
            DiskCleanerScanner? scanner;

            lock (STATE_LOCK) {
                // A scanner ID that is already registered is rejected, whether that scanner is
                // still scanning or waiting to be cleaned.
                if (_scanners.ContainsKey(request.ScannerId)) {
                    throw new InvalidOperationException("scanner already started - " + request.ScannerId);
                }
                scanner = new DiskCleanerScanner(request);
                _scanners[request.ScannerId] = scanner;
            }

            // The scan runs outside the lock, so other requests are not blocked while it works.
            return scanner.StartScan(itemScanned, itemFound);
        }

        public Task<JunkCleanerRemovalSummary> CleanScanDetections(RemoveScanDetectionsRequest request, AbstractDiskCleaner.ItemDeletedDelegate itemDeleted) {
            DiskCleanerScanner? scanner;
            lock (STATE_LOCK) {
                if (!_scanners.TryGetValue(request.ScannerId, out scanner)) {
                    throw new InvalidOperationException("Scanner not found - " + request.ScannerId + ". Please rescan before for junk clean deletion.");
                }

                try {
                    // The scanner is unregistered under the same lock, before removal begins, so
                    // each scan's detections can be cleaned only once and any later clean asks for
                    // a rescan.
                    _scanners.Remove(request.ScannerId);
                } catch (Exception ex) {
                    Log.Exception(ex);
                }
            }

            return scanner.RemoveDetections(request.DeleteCategories.ToList(), itemDeleted);
        }

        /// <summary>
        /// These are static, so every manager instance shares the same registry and lock.
        /// </summary>
        private static readonly Dictionary<string, DiskCleanerScanner> _scanners = new Dictionary<string, DiskCleanerScanner>();
        private static readonly object STATE_LOCK = new object();
    }
}
