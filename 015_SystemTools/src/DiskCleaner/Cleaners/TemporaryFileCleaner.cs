/*
 * Finds temporary files older than DaysThreshold days in the user temp folder, the Windows Temp
 * folder, the LocalService and NetworkService temp folders and, on Windows 8 or later, the
 * INetCache folder. StartScanWork seeds a shared directory queue and hands StartWorker to
 * StartAndWaitOnWorkers, so several workers drain the same two concurrent queues. Expanding a
 * directory pushes its subfolders and files. Each file is measured and reported as scanned, then
 * reported as found only if it passes the age, reparse-point and write-access checks. Shared
 * totals change only under the base class locks, and this class deletes nothing itself.
 */
using Ipc.Protos.JunkCleaner;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Utilizr;
using Utilizr.Async;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Win;
using Utilizr.Win.Extensions;
using Utilizr.Win.FileSystem;
using Utilizr.Win32.Kernel32.Structs;

namespace SystemTools.DiskCleaner.Cleaners
{
    public class TemporaryFileCleaner : AbstractDiskCleaner
    {
        public override JunkCleanerType CleanerType { get; } = JunkCleanerType.TemporaryFiles;

        const string TempInternetEndpoint_Win8Plus = @"Microsoft\Windows\INetCache";
        private const string LocalService = @"ServiceProfiles\LocalService\AppData\Local\Temp";
        private const string NetworkService = @"ServiceProfiles\NetworkService\AppData\Local\Temp";

        /// <summary>
        /// Pending paths shared by all workers; they are filled only by AddDirs and QueueChildren
        /// and emptied only by StartWorker.
        /// </summary>
        private readonly ConcurrentQueue<string> _files;
        private readonly ConcurrentQueue<string> _directories;

        public TemporaryFileCleaner()
        {
            _files = new ConcurrentQueue<string>();
            _directories = new ConcurrentQueue<string>();
        }

        /// <summary>
        /// Path.Combine throws on a null WinDir or LocalAppData, so those must be set; a null or
        /// empty TemporaryFolder is tolerated and only logged below.
        /// </summary>
        private void AddDirs(JunkCleanerUser userContext)
        {
            var dirs = new List<string>()
            {
                userContext.TemporaryFolder,
                Path.Combine(userContext.WinDir, @"Temp"),
                Path.Combine(userContext.WinDir, LocalService),
                Path.Combine(userContext.WinDir, NetworkService)
            };

            string infoNetworkPath = null;
            // The INetCache path is added only on Windows 8 and later; on older systems it stays
            // null and the emptiness check skips it.
            if (Platform.IsWin8AndHigher)
                infoNetworkPath = Path.Combine(userContext.LocalAppData, TempInternetEndpoint_Win8Plus);

            if (!String.IsNullOrEmpty(infoNetworkPath))
                dirs.Add(infoNetworkPath);

            // The case-insensitive Distinct keeps a folder from being walked twice, e.g. when
            // TemporaryFolder is "C:\Windows\TEMP" and WinDir plus Temp is "C:\Windows\Temp".
            foreach (var dir in dirs.Distinct(StringComparer.OrdinalIgnoreCase))
            {
                if (String.IsNullOrEmpty(dir))
                    Log.Info(LogCat, $"Skipping Custom Temp file path for scan to clean for: {CleanerType}");
                else
                    _directories.Enqueue(dir);
            }
        }

        protected override void StartScanWork(JunkCleanerUser userContext, ItemScannedDelegate itemScanned, ItemFoundDelegate itemFound)
        {
            // The queue is seeded before any worker starts, because a worker that finds both
            // queues empty marks itself idle.
            AddDirs(userContext);

            StartAndWaitOnWorkers(userContext, itemScanned, itemFound, StartWorker);
        }

        /// <summary>
        /// Each pass expands at most one directory and processes at most one file, marking the
        /// worker busy for either. A worker that got nothing marks itself idle and sleeps one
        /// second before rechecking. The loop ends when StopWork is set or GetIsAnyWorkerUnfinished
        /// returns false.
        /// </summary>
        private void StartWorker(int index, ItemScannedDelegate itemScanned, ItemFoundDelegate itemFound)
        {
            while (!StopWork && GetIsAnyWorkerUnfinished())
            {
                bool hasQueuedChildren = _directories.TryDequeue(out var dir);

                if (hasQueuedChildren)
                {
                    SetWorkerState(index, false);
                    try
                    {
                        QueueChildren(dir);
                    }
                    catch (UnauthorizedAccessException uaex)
                    {
                        Log.Exception(LoggingLevel.Trace, LogCat, uaex);
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(LogCat, ex);
                    }
                }

                bool hasTempFile = _files.TryDequeue(out var file);

                if (hasTempFile)
                {
                    SetWorkerState(index, false);
                    try
                    {
                        ProcessFile(file, itemScanned, itemFound);
                    }
                    catch (UnauthorizedAccessException uaex)
                    {
                        Log.Exception(LoggingLevel.Trace, LogCat, uaex);
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(LogCat, ex);
                    }
                }

                // Idle is reported only when neither queue yielded an item on this pass, so a
                // worker that just queued children stays marked busy.
                if (!hasQueuedChildren && !hasTempFile)
                {
                    SetWorkerState(index, true);
                    Sleeper.Sleep(1 * 1000);
                }
            }
        }

        /// <summary>
        /// Returns without queuing anything once StopWork is set, and waits in WaitUntilResumed
        /// before listing. Subfolders and files are listed in separate try blocks, so an access
        /// error on one listing still lets the other be queued.
        /// </summary>
        private void QueueChildren(string directory)
        {
            if (StopWork)
            {
                Log.Info(LogCat, "StopWork is true for {type}, StopWork = {s}", CleanerType, StopWork);
                return;
            }

            WaitUntilResumed();

            try
            {
                var dirs = PathHelper.GetChildFolders(directory, false);
                foreach (var dir in dirs)
                {
                    _directories.Enqueue(dir);
                }
            }
            catch (UnauthorizedAccessException uaex)
            {
                Log.Exception(LoggingLevel.Trace, LogCat, uaex);
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex);
            }

            try
            {
                var files = PathHelper.GetChildFiles(directory, false);
                foreach (var file in files)
                {
                    _files.Enqueue(file);
                }
            }
            catch (UnauthorizedAccessException uaex)
            {
                Log.Exception(LoggingLevel.Trace, LogCat, uaex);
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex);
            }
        }

        /// <summary>
        /// Each file that gets past the StopWork check and opens is counted as scanned before any
        /// filter, so the scanned totals are never below the found totals.
        /// </summary>
        private void ProcessFile(string file, ItemScannedDelegate itemScanned, ItemFoundDelegate itemFound)
        {
            if (StopWork)
            {
                Log.Info(LogCat, "StopWork is true for {type}, {file}, StopWork = {s}", CleanerType, file, StopWork);
                return;
            }

            WaitUntilResumed();

            // Starts as -1 so the finally block passes a defined value to OpenPathFinished even if
            // OpenPath throws.
            IntPtr findFile = new IntPtr(-1);

            try
            {
                var searchResults = PathHelper.OpenPath(file, out findFile);

                var ji_file = new JunkCleanerItem
                {
                    FilePath = file,
                    Bytes = Utilizr.Win32.Kernel32.Structs.Win32FindDataHelper.GetSize(searchResults),
                    CleanerType = CleanerType,
                    Represents = 1
                };

                // The count, the byte total and the callback run together under the lock, so each
                // itemScanned call sees totals that include its own file.
                lock (ITEM_SCANNED_LOCK)
                {
                    ItemScannedCount += 1;
                    ItemScannedByteCount += ji_file.Bytes;
                    itemScanned(ji_file, ItemScannedCount, ItemScannedByteCount);
                }

                // A file is kept only if its last write time plus DaysThreshold days is not later
                // than now. With DaysThreshold 7, a file written 3 days ago gives a point 4 days
                // ahead and is skipped, while one written 10 days ago passes.
                if (searchResults.ftLastWriteTime.ToDateTime().AddDays(DaysThreshold) > DateTime.UtcNow)
                {
                    Log.Debug(LogCat, "{file} does not meet {cutoff} day age requirement for type {type}",
                        file, DaysThreshold, CleanerType);
                    return;
                }

                // Files carrying the reparse-point attribute are left out of the found set.
                if ((searchResults.dwFileAttributes & Win32FindDataAttrs.FILE_ATTRIBUTE_REPARSE_POINT) == Win32FindDataAttrs.FILE_ATTRIBUTE_REPARSE_POINT)
                {
                    Log.Debug(LogCat, $"Skipping reparse point folder {file} for {CleanerType}");
                    return;
                }

                // Only files that pass FileHasWritePermissions reach the found totals.
                if (!FileHasWritePermissions(file))
                {
                    Log.Debug(LogCat, $"Skipping file with no write access {file} for {CleanerType}");
                    return;
                }

                lock (ITEM_FOUND_LOCK)
                {
                    ItemsFoundCount += 1;
                    ItemsFoundByteCount += ji_file.Bytes;
                    itemFound(ji_file, ItemsFoundCount, ItemsFoundByteCount);
                }
            }
            catch (Exception ex)
            {
                // Errors from opening or checking a file are logged here, so they do not reach the
                // catch blocks in StartWorker.
                Log.Exception(LogCat, ex);
            }
            finally
            {
                PathHelper.OpenPathFinished(findFile);
            }
        }
    }
}
