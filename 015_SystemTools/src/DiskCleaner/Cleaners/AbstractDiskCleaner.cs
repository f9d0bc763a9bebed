/*
 * Base for disk cleaners that scan in parallel worker tasks and then delete found items one at a
 * time. A subclass implements StartScanWork and can call StartAndWaitOnWorkers to run its
 * per-index work, while the loops poll the IsPaused and StopWork flags to pause or end early. Scan
 * and delete totals build up in instance properties and are passed to the callbacks. Paths that
 * fail to delete go into a process-wide cache, and FileHasWritePermissions checks that cache.
 */
using Ipc.Protos.JunkCleaner;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;
using SystemTools.DiskCleaner;

using Utilizr.Async;
using Utilizr.Logging;
using Utilizr.Win.FileSystem;
using Kernel32 = Utilizr.Win32.Kernel32;

namespace SystemTools.DiskCleaner.Cleaners {
    public abstract class AbstractDiskCleaner {

        /// <summary>
        /// The counts and bytes passed to these callbacks are running totals, not per-item values.
        /// </summary>
        public delegate void ItemScannedDelegate(JunkCleanerItem file, long cumulativeScannedCount, long cumulativeScannedBytes);
        public delegate void ItemFoundDelegate(JunkCleanerItem file, long cumulativeFoundCount, long cumulativeFoundBytes);
        public delegate void ItemDeletedDelegate(JunkCleanerItem file, bool successfullyDeleted, long cumulativeDeleteCount, long cumulativeDeleteBytes, long cumulativeDeleteFailureCount, long cumulativeDeleteFailureBytes, double progressPercent);

        /// <summary>
        /// Holds one flag per worker index, set to true once that worker reports it has finished.
        /// It is guarded by WORKER_STATE_LOCK and replaced on each StartAndWaitOnWorkers call.
        /// </summary>
        protected bool[] _workersComplete;

        protected readonly object WORKER_STATE_LOCK = new object();
        protected readonly object ITEM_SCANNED_LOCK = new object();
        protected readonly object ITEM_FOUND_LOCK = new object();
        /// <summary>
        /// This is static, so the bad-file cache and its lock are shared by every cleaner instance
        /// for the life of the process.
        /// </summary>
        protected static readonly object BAD_FILE_LOCK;

        public abstract JunkCleanerType CleanerType { get; }
        public virtual int DaysThreshold { get; protected set; } = 10;
        public bool IsPaused {
            get;
            set;
        }

        /// <summary>
        /// Callers set this, and StartAndWaitOnWorkers sets it on failure. The delete loop checks
        /// it before each file and stops without reporting the remaining files.
        /// </summary>
        public bool StopWork {
            get;
            set;
        }

        protected string LogCat {
            get {
                return $"{DiskCleanerManager.LogCat}/{CleanerType}";
            }
        }

        /// <summary>
        /// No method here resets these totals, so they keep growing if the same instance scans or
        /// cleans more than once.
        /// </summary>
        public long ItemScannedCount {
            get;
            protected set;
        }

        public long ItemScannedByteCount { get;
            protected set;
        }

        public long ItemsFoundCount {
            get;
            protected set;
        }

        public long ItemsFoundByteCount {
            get;
            protected set;
        }

        public long ItemsDeletedCount {
            get;
            protected set;
        }

        public long ItemsDeletedByteCount {
            get;
            protected set;
        }

        public long ItemsDeletedFailedCount {
            get;
            protected set;
        }

        public long ItemsDeletedFailedByteCount {
            get;
            protected set;
        }

        public void StartScan(JunkCleanerUser userContext, ItemScannedDelegate itemScanned, ItemFoundDelegate itemFound) {
            StartScanWork(userContext, itemScanned, itemFound);
        }

        /// <summary>
        /// Returns true while any worker is still unfinished.
        /// </summary>
        protected bool GetIsAnyWorkerUnfinished() {
            lock (WORKER_STATE_LOCK) {
                // With zero workers the array is empty and this returns false.
                return _workersComplete.Any(p => !p);
            }
        }

        protected void SetWorkerState(int index, bool isFinished) {
            lock (WORKER_STATE_LOCK) {
                _workersComplete[index] = isFinished;
            }
        }

        /// <summary>
        /// Runs threadedWork once per userContext.ThreadCount, passing each run its index, and
        /// blocks until all runs have ended. For a ThreadCount of 4, the runs get indices 0 to 3
        /// and the flag array has four slots.
        /// </summary>
        protected void StartAndWaitOnWorkers(JunkCleanerUser userContext, ItemScannedDelegate itemScanned, ItemFoundDelegate itemFound, Action<int, ItemScannedDelegate, ItemFoundDelegate> threadedWork) {
            _workersComplete = new bool[userContext.ThreadCount];

            var tasks = new Task[userContext.ThreadCount];
            for (var i = 0; i < userContext.ThreadCount; i++) {
                try {
                    // A for-loop variable is shared across iterations, so the lambda needs this
                    // copy. Capturing i directly could give several tasks the same index or an
                    // out-of-range one.
                    int loopLocal = i;
                    tasks[loopLocal] = Task.Run(() => threadedWork(loopLocal, itemScanned, itemFound));
                } catch (Exception ex) {
                    Log.Exception(LogCat, ex, "Exception starting thread");
                    StopWork = true;
                    throw;
                }
            }

            try {
                // If any task faults, WaitAll throws an AggregateException after all tasks have
                // ended. StopWork is then set and the exception is rethrown to the caller.
                Task.WaitAll(tasks);
            } catch (Exception ex) {
                Log.Exception(LogCat, ex, "Exception waiting on threads");
                StopWork = true;
                throw;
            }
        }

        public void StartClean(JunkCleanerUser userContext, IEnumerable<JunkCleanerItem> files, ItemDeletedDelegate itemDeleted) {
            StartCleanWork(userContext, files, itemDeleted);
        }

        /// <summary>
        /// Deletes the given items in order and reports each one, whether it succeeded or failed,
        /// through itemDeleted. Each report carries the running totals and this call's progress
        /// fraction.
        /// </summary>
        protected virtual void StartCleanWork(JunkCleanerUser userContext, IEnumerable<JunkCleanerItem> files, ItemDeletedDelegate itemDeleted) {
            try {
                // The sequence is counted once up front and then enumerated again by the loop.
                int fileTotal = files.Count();
                double progressCount = 0;

                foreach (var file in files) {
                    bool successfullyDeleted = false;
                    try {
                        if (StopWork) {
                            break;
                        }

                        // Blocks in 500 ms sleeps while paused. StopWork is not checked again
                        // until the next item.
                        while (IsPaused) {
                            Sleeper.Sleep(500);
                        }

                        string filePath = PathHelper.UncFullPath(file.FilePath);

                        // DeleteFileW returns zero on failure, so the Win32 error is turned into
                        // an exception and handled by the failure branch.
                        if (Kernel32.Kernel32.DeleteFileW(filePath) == 0) {
                            throw new Win32Exception(Marshal.GetLastWin32Error(), "DeleteFileW Failed: " + filePath);
                        }

                        ItemsDeletedCount++;
                        ItemsDeletedByteCount += file.Bytes;
                        successfullyDeleted = true;

                    } catch (Exception ex) {
                        // Any failure, including one from path conversion, is counted as a failed
                        // delete and its path is cached as bad.
                        Log.Exception(LogCat, ex);

                        ItemsDeletedFailedCount++;
                        ItemsDeletedFailedByteCount += file.Bytes;

                        // Caching the path here makes later FileHasWritePermissions calls for it
                        // return false without touching the disk.
                        AddBadFile(file.FilePath);
                    }

                    // Progress counts both successes and failures: with 4 files, the third file
                    // reports 3 / 4 = 0.75.
                    progressCount++;
                    // This callback sits outside the per-item try, so an exception it throws ends
                    // the whole run through the outer catch.
                    itemDeleted(file, successfullyDeleted, ItemsDeletedCount, ItemsDeletedByteCount, ItemsDeletedFailedCount, ItemsDeletedFailedByteCount, progressCount / fileTotal);
                }
            }
            catch (Exception ex) {
                Log.Exception(LogCat, ex);
            }
        }

        protected void WaitUntilResumed() {
            while (IsPaused) {
                Sleeper.Sleep(500);
            }
        }

        private static readonly HashSet<string> _badFilesCached;
        protected abstract void StartScanWork(JunkCleanerUser userContext, ItemScannedDelegate itemScanned, ItemFoundDelegate itemFound);

        /// <summary>
        /// Reports whether a file can be opened for read-write, returning false at once for paths
        /// already in the bad-file cache. The stream is opened and disposed straight away, only as
        /// a probe.
        /// </summary>
        protected bool FileHasWritePermissions(string filePath) {
            try {
                lock (BAD_FILE_LOCK) {
                    if (_badFilesCached.Contains(filePath)) {
                        return false;
                    }
                }

                FileStream fs = new FileStream(PathHelper.UncFullPath(filePath), FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                fs.Dispose();

                return true;
            } catch (PathTooLongException) {
                return true;
            } catch (Exception ex) when (ex is UnauthorizedAccessException or FileNotFoundException or SecurityException) {
                return false;

            } catch (Exception ex) {
                Log.Exception(LoggingLevel.DEBUG, ex, $"Determined {filePath} to not have write permissions based on unknown exception type");
                return false;
            }
        }

        private static void AddBadFile(string filePath) {
            lock (BAD_FILE_LOCK) {
                _badFilesCached.Add(filePath);
            }
        }

        /// <summary>
        /// Sets up the shared lock and cache before any instance or static member is used.
        /// </summary>
        static AbstractDiskCleaner() {
            BAD_FILE_LOCK = new object();
            _badFilesCached = new HashSet<string>();
        }
    }
}
