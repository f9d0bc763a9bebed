/*
 * Scans a fixed set of Windows and user log folders for old log-type files and reports them as
 * cleanable. AddDirs seeds a shared directory queue, then several StartWorker loops drain it.
 * QueueChildren turns each directory into queued subfolders and files, and ProcessFile examines
 * each file. Every file that opens is reported through itemScanned. Only files that match a name
 * pattern, are old enough, are not reparse points and pass FileHasWritePermissions go on to
 * itemFound. Counters are updated under the base class locks because the workers run in parallel.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ipc.Protos.JunkCleaner;
using SystemTools.DiskCleaner;
using Utilizr.Async;
using Utilizr.Logging;
using Utilizr.Win.Extensions;
using Utilizr.Win.FileSystem;
using Utilizr.Win32.Kernel32.Structs;

namespace SystemTools.DiskCleaner.Cleaners
{
    public class WindowsLogsCleaner : AbstractDiskCleaner
    {
        public override JunkCleanerType CleanerType { get; } = JunkCleanerType.WindowsLogs;

        private const string MicrosoftDir = "Microsoft";
        private const string MicrosoftNet = "Microsoft.NET";
        private const string Panther = "Panther";
        private const string SecurityLogs = "Security\\Logs";
        private const string Logs = "Logs";
        private const string WinInf = "INF";
        /// <summary>
        /// Work queues shared by all workers: QueueChildren fills them and StartWorker drains them,
        /// so they must be concurrent.
        /// </summary>
        private readonly ConcurrentQueue<string> _files;
        private readonly ConcurrentQueue<string> _directories;
        /// <summary>
        /// Directories whose subfolders are never listed. AddDirs fills this before the workers
        /// start, and after that it is only read.
        /// </summary>
        private readonly List<string> _nonRecursives;
        /// <summary>
        /// Set by AddDirs. ProcessFile accepts .etl files only when their full path starts with
        /// this folder.
        /// </summary>
        private string _windowsLogLocation;

        public WindowsLogsCleaner()
        {
            _files = [];
            _directories = [];
            _nonRecursives = [];
        }

        protected override void StartScanWork(
            JunkCleanerUser userContext,
            ItemScannedDelegate itemScanned,
            ItemFoundDelegate itemFound)
        {
            // The queues and the non-recursive list must be filled before the workers start,
            // because a worker that finds both queues empty marks itself idle.
            AddDirs(userContext);

            StartAndWaitOnWorkers(userContext, itemScanned, itemFound, StartWorker);
        }

        private void AddDirs(JunkCleanerUser userContext)
        {
            _windowsLogLocation = Path.Combine(
                userContext.WinDir, FileAttributeConstants.LogFilesPathFromWinDir);

            // Several entries may resolve to the same folder. Distinct below collapses these
            // case-insensitively, so each folder is queued once.
            List<string> paths =
            [
                userContext.WinDir,
                Path.Combine(userContext.LocalAppData, FileAttributeConstants.LocalAppDataDebugPath),
                Path.Combine(userContext.WinDir, FileAttributeConstants.DebugPath),
                Path.Combine(userContext.WinDir, FileAttributeConstants.PantherPath),
                Path.Combine(userContext.WinDir, FileAttributeConstants.SecurityLogsPath),
                _windowsLogLocation,
                Path.Combine(userContext.WinDir, FileAttributeConstants.InfPath)
            ];

            // Only the direct files of these three folders are examined. If WinDir were not listed
            // here, every subfolder of it would be queued in turn.
            _nonRecursives.Add(userContext.WinDir);
            _nonRecursives.Add(Path.Combine(userContext.WinDir, FileAttributeConstants.SecurityLogsPath));
            _nonRecursives.Add(Path.Combine(userContext.WinDir, FileAttributeConstants.InfPath));

            var uniqueDirs = paths.Distinct(StringComparer.OrdinalIgnoreCase);
            foreach (var dir in uniqueDirs)
            {
                // A null or empty entry, for example when userContext.WinDir is empty, is logged
                // and dropped rather than queued.
                if (string.IsNullOrEmpty(dir))
                {
                    Log.Info(LogCat, "Skipping null or empty WindowsLogsCleaner directory [{0}]", CleanerType);
                    continue;
                }

                _directories.Enqueue(dir);
            }
        }

        private void StartWorker(
            int index,
            ItemScannedDelegate itemScanned,
            ItemFoundDelegate itemFound)
        {
            // Each pass takes at most one directory and one file. A worker keeps polling while
            // GetIsAnyWorkerUnfinished reports true, because another worker's QueueChildren may
            // still add work.
            while (!StopWork && GetIsAnyWorkerUnfinished())
            {
                if (_directories.TryDequeue(out string directory))
                {
                    // Marks this worker busy before it handles the item, so the others do not
                    // treat the scan as finished.
                    SetWorkerState(index, false);

                    try
                    {
                        QueueChildren(directory);
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        Log.Exception(LoggingLevel.Debug, LogCat, ex, $"");
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(LogCat, ex, $"");
                    }
                }

                if (_files.TryDequeue(out string file))
                {
                    SetWorkerState(index, false);

                    try
                    {
                        ProcessFile(file, itemScanned, itemFound);
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        Log.Exception(LoggingLevel.Debug, LogCat, ex, $"");
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(LogCat, ex, $"");
                    }
                }

                // Both out values are null when both queues were empty. The worker then flags
                // itself idle and sleeps one second before polling again.
                if (string.IsNullOrEmpty(directory) && string.IsNullOrEmpty(file))
                {
                    SetWorkerState(index, true);
                    Sleeper.Sleep(1 * 1000);
                }
            }
        }

        private void QueueChildren(string directory)
        {
            // Once StopWork is set, the directory is dropped without being listed.
            if (StopWork)
            {
                Log.Info(LogCat, "Pausing [{0}] because StopWork({1})", CleanerType, StopWork);
                return;
            }

            WaitUntilResumed();

            // The subfolder listing has its own try block, so a failure there still lets this
            // directory's files be queued below.
            if (!_nonRecursives.Contains(directory))
            {
                try
                {
                    // Each child is queued rather than walked here, so deeper levels are handled
                    // when a worker later dequeues that child.
                    var directories = PathHelper.GetChildFolders(directory, false);
                    foreach (var child in directories)
                    {
                        _directories.Enqueue(child);
                    }
                }
                catch (UnauthorizedAccessException ex)
                {
                    Log.Exception(LoggingLevel.Debug, LogCat, ex, $"");
                }
                catch (Exception ex)
                {
                    Log.Exception(LogCat, ex, $"");
                }
            }
            try
            {
                var files = PathHelper.GetChildFiles(directory, false);
                foreach (var file in files)
                {
                    _files.Enqueue(file);
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Exception(LoggingLevel.Debug, LogCat, ex, $"");
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, $"");
            }
        }

        private void ProcessFile(
            string file,
            ItemScannedDelegate itemScanned,
            ItemFoundDelegate itemFound)
        {
            if (StopWork)
            {
                Log.Info(LogCat, "Pausing [{0}] Worker({1}) because StopWork({2})", CleanerType, nameof(StartWorker), StopWork);
                return;
            }

            WaitUntilResumed();

            // Starts as -1, the Win32 invalid handle value, so the finally block has a value to
            // pass even if OpenPath throws.
            var findHandle = new nint(-1);
            try
            {
                var findData = PathHelper.OpenPath(file, out findHandle);

                JunkCleanerItem item = new()
                {
                    FilePath = file,
                    Bytes = Win32FindDataHelper.GetSize(findData),
                    CleanerType = CleanerType,
                    Represents = 1
                };

                // Every file that opens is counted as scanned, including ones rejected below. The
                // running totals are passed to the callback inside the lock, so each call sees
                // matching count and byte numbers.
                lock (ITEM_SCANNED_LOCK)
                {
                    ItemScannedCount++;
                    ItemScannedByteCount += item.Bytes;
                    itemScanned(item, ItemScannedCount, ItemScannedByteCount);
                }

                // The name is upper-cased once before it is compared with the constants, so its
                // case does not matter. .etl files count only inside _windowsLogLocation, while
                // the .log and timeline database rules apply in every queued folder.
                string cFileNameUpper = findData.cFileName.ToUpperInvariant();
                bool fileNameMatchesCleanablePatterns =
                    cFileNameUpper.EndsWith(FileAttributeConstants.LogExtension) ||
                    (
                        cFileNameUpper.EndsWith(FileAttributeConstants.EtlExtension) &&
                        file.StartsWith(_windowsLogLocation)
                    ) ||
                    (
                        cFileNameUpper.StartsWith(FileAttributeConstants.SetupActPrefix) &&
                        cFileNameUpper.EndsWith(FileAttributeConstants.LogExtension)
                    ) ||
                    (
                        cFileNameUpper.StartsWith(FileAttributeConstants.SetupErrPrefix) &&
                        cFileNameUpper.EndsWith(FileAttributeConstants.LogExtension)
                    ) ||
                    (
                        cFileNameUpper.Equals(FileAttributeConstants.TimelineDbFileName)
                    ) ||
                    (
                        cFileNameUpper.Equals(FileAttributeConstants.TimelineDbWalFileName)
                    );

                if (!fileNameMatchesCleanablePatterns)
                {
                    Log.Debug(LogCat, "Ignoring file because file doesn't match clean criteria, {1} - {0}", file, CleanerType);
                    return;
                }

                // The age comes from the last write time. With DaysThreshold 7, a file written 3
                // days ago gives a threshold 4 days in the future and is skipped. A file written
                // 10 days ago gives a threshold 3 days in the past and goes on to the next checks.
                var lastAccessfileTime = findData.ftLastWriteTime.ToDateTime();
                var diffThreshold = lastAccessfileTime.AddDays(DaysThreshold);
                if (diffThreshold > DateTime.UtcNow)
                {
                    Log.Debug(LogCat, "Ignoring file becuase it is not older than {1} days, {0} - {2}", file, DaysThreshold, CleanerType);
                    return;
                }

                // 1024 is the reparse point attribute flag (0x400), and such entries are skipped.
                if ((findData.dwFileAttributes & 1024) == 1024)
                {
                    Log.Debug(LogCat, $"Ignoring file becuase it is a junction point/reparse point, {file} - {CleanerType}");
                    return;
                }

                // Files that fail the permission check stay out of the found totals, though they
                // were already counted as scanned.
                if (!FileHasWritePermissions(file))
                {
                    Log.Debug(LogCat, $"Ignoring [{file}] because LockedFilesCache reports no permission, [{CleanerType}]");
                    return;
                }

                // Only files that pass every check reach itemFound. Its count and bytes are
                // updated under ITEM_FOUND_LOCK, which is separate from the scanned lock.
                lock (ITEM_FOUND_LOCK)
                {
                    ItemsFoundCount++;
                    ItemsFoundByteCount += item.Bytes;
                    itemFound(item, ItemsFoundCount, ItemsFoundByteCount);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, $"");
            }
            finally
            {
                // Runs on every exit path, including the early returns above, so the handle from
                // OpenPath is released.
                PathHelper.OpenPathFinished(findHandle);
            }
        }
    }
}
