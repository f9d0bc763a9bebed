/*
 * Finds old .db files under the Explorer cache folder of the current user and of every other
 * profile folder on the same drive. StartScanWork seeds a concurrent directory queue and runs
 * StartWorker through StartAndWaitOnWorkers. The workers share that queue and a file queue,
 * expanding directories into their subfolders and files and passing each file to ProcessFile. A
 * file counts as scanned as soon as its size is read, and as found only if it is a .db file older
 * than DaysThreshold days, not a reparse point and writable. Totals change only inside the base
 * class locks.
 */
using Ipc.Protos.JunkCleaner;
using System;
using System.Collections.Concurrent;
using System.IO;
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
    public class ThumbnailCleaner : AbstractDiskCleaner
    {
        public override JunkCleanerType CleanerType { get; } = JunkCleanerType.Thumbnails;

        const string ThumbnailFolder = "microsoft\\windows\\explorer";

        /// <summary>
        /// Shared by all workers: directories come from StartScanWork and QueueChildren, files only
        /// from QueueChildren.
        /// </summary>
        private readonly ConcurrentQueue<string> _files;
        private readonly ConcurrentQueue<string> _directories;

        public ThumbnailCleaner()
        {
            _files = new ConcurrentQueue<string>();
            _directories = new ConcurrentQueue<string>();
        }

        /// <summary>
        /// Builds the list of Explorer folders to walk, then blocks in StartAndWaitOnWorkers until
        /// the workers finish.
        /// </summary>
        protected override void StartScanWork(JunkCleanerUser userContext, ItemScannedDelegate itemScanned, ItemFoundDelegate itemFound)
        {
            try
            {
                // The profile root comes from the drive of LocalAppData, e.g.
                // "C:\Users\name\AppData\Local" gives "C:\" and so "C:\Users"; only profiles on
                // that drive are visited.
                foreach (var dir in Directory.GetDirectories(Path.GetPathRoot(userContext.LocalAppData) + "Users"))
                {
                    var thumbpath = Path.Combine(dir, "AppData", "Local", @"Microsoft\Windows\Explorer");
                    // The current user's folder is skipped here, using a lowercase comparison,
                    // because the finally block adds it; this keeps it from being queued twice.
                    if (Directory.Exists(thumbpath) && Path.Combine(userContext.LocalAppData,
                            @"Microsoft\Windows\Explorer").ToLower() != thumbpath.ToLower())
                    {
                        _directories.Enqueue(thumbpath);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex);
            }
            finally
            {
                // Because this sits in finally, the current user's folder is queued even when
                // listing the other profiles throws, e.g. when access to Users is denied.
                _directories.Enqueue(Path.Combine(userContext.LocalAppData, @"Microsoft\Windows\Explorer"));
            }

            // Workers start only once the queue holds at least the current user's folder.
            StartAndWaitOnWorkers(userContext, itemScanned, itemFound, StartWorker);
        }

        /// <summary>
        /// Each pass expands at most one directory and processes at most one file, marking the
        /// worker busy for either. With both queues empty it marks itself idle and sleeps one
        /// second. The loop ends when StopWork is set or GetIsAnyWorkerUnfinished returns false.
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

                bool hasThumb = _files.TryDequeue(out var file);

                if (hasThumb)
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

                // Idle is reported only when neither queue yielded an item on this pass.
                if (!hasQueuedChildren && !hasThumb)
                {
                    SetWorkerState(index, true);
                    Sleeper.Sleep(1 * 1000);
                }
            }
        }

        /// <summary>
        /// Directory.GetDirectories and Directory.GetFiles return only immediate children, so
        /// deeper levels are reached as workers dequeue the queued subfolders. The two listings
        /// have separate try blocks, so a failure listing subfolders still lets the files be
        /// queued.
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
                var dirs = Directory.GetDirectories(directory);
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
                var files = Directory.GetFiles(directory);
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
        /// Each non-null file that opens is counted as scanned before any filter, so the scanned
        /// totals also include files that are not .db.
        /// </summary>
        private void ProcessFile(string file, ItemScannedDelegate itemScanned, ItemFoundDelegate itemFound)
        {
            if (StopWork)
            {
                Log.Info(LogCat, "StopWork is true for {type}, {file}, StopWork = {s}", CleanerType, file, StopWork);
                return;
            }

            WaitUntilResumed();

            // A null path is logged and skipped before OpenPath is called.
            if (file == null)
            {
                Log.Info(LogCat, "Thumbnail file was null for {type}", CleanerType);
                return;
            }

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

                // The counter, the byte total and the callback run as one step under the lock, so
                // each itemScanned call sees totals that include its own file.
                lock (ITEM_SCANNED_LOCK)
                {
                    ItemScannedCount += 1;
                    ItemScannedByteCount += ji_file.Bytes;
                    itemScanned(ji_file, ItemScannedCount, ItemScannedByteCount);
                }

                // The extension test is case-insensitive through ToUpperInvariant, so "cache.db"
                // and "CACHE.DB" both pass while "cache.dbx" does not.
                if (!searchResults.cFileName.ToUpperInvariant().EndsWith(".DB"))
                {
                    Log.Debug(LogCat, "{file} is not a thump file for type {type}", file, CleanerType);
                    return;
                }

                // A file is kept only if its last write time plus DaysThreshold days is not after
                // now. With DaysThreshold 30, a file written 40 days ago passes and one written 5
                // days ago is skipped.
                if (searchResults.ftLastWriteTime.ToDateTime().AddDays(DaysThreshold) > DateTime.UtcNow)
                {
                    Log.Debug(LogCat, "{file} does not meet {cutoff} day age requirement for type {type}",
                        file, DaysThreshold, CleanerType);
                    return;
                }

                if ((searchResults.dwFileAttributes & Win32FindDataAttrs.FILE_ATTRIBUTE_REPARSE_POINT) == Win32FindDataAttrs.FILE_ATTRIBUTE_REPARSE_POINT)
                {
                    Log.Debug(LogCat, $"Skipping reparse point folder {file} for {CleanerType}");
                    return;
                }

                if (!FileHasWritePermissions(file))
                {
                    Log.Debug(LogCat, $"Skipping file with no write access {file} for {CleanerType}");
                    return;
                }

                // Only files that passed all four checks are added to the found totals, under
                // their own lock.
                lock (ITEM_FOUND_LOCK)
                {
                    ItemsFoundCount += 1;
                    ItemsFoundByteCount += ji_file.Bytes;
                    itemFound(ji_file, ItemsFoundCount, ItemsFoundByteCount);
                }
            }
            catch (Exception ex)
            {
                // Errors from OpenPath or from the checks are logged here and do not stop the
                // worker loop.
                Log.Exception(LogCat, ex);
            }
            finally
            {
                PathHelper.OpenPathFinished(findFile);
            }
        }
    }
}
