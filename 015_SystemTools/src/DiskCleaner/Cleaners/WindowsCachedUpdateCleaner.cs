/*
 * Scans a set of folders under the Windows directory, plus one under the home drive on Windows 10
 * and later, and reports files that are old enough to remove. StartScanWork fills the shared
 * _directories queue and then hands control to StartAndWaitOnWorkers, which runs
 * StartWorkerSoftwareDistribution as the worker body. Each worker drains _directories through
 * QueueChildrenSoftwareDistribution, which puts child folders back on _directories and child files
 * on _files. It drains _files through ProcessFileSoftwareDistribution, which reports every file as
 * scanned but only old, writable, non-reparse files as found. Anything newer than DaysThreshold
 * days stops the descent or the cleaning.
 */
#nullable disable
using System;
using System.Collections.Concurrent;
using System.IO;
using Ipc.Protos.JunkCleaner;
using Utilizr.Async;
using Utilizr.Extensions;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Win.Extensions;
using Utilizr.Win.FileSystem;
using Utilizr.Win32.Kernel32.Structs;

namespace SystemTools.DiskCleaner.Cleaners;

public class WindowsCachedUpdateCleaner : AbstractDiskCleaner
{
    #region Fields

    private const string CACHED_DIR = "SoftwareDistribution";
    private const string WinUpdateLogs = @"Logs\WindowsUpdate";
    private const string WinSysRestoreLogs = @"Logs\CBS";
    private const string WinDismountSysLogs = @"Logs\DISM";
    private const string WinUpdateStorage_Win10 = @"$Windows.~BT";
    private const string TempDeliveryOptimisationCache = @"ServiceProfiles\NetworkService\AppData\Local\Microsoft\Windows\DeliveryOptimization\Cache";

    /// <summary>
    /// Both queues are filled and drained at the same time by every worker. ConcurrentQueue lets
    /// Enqueue and TryDequeue run across threads without extra locking.
    /// </summary>
    private readonly ConcurrentQueue<string> _files;
    private readonly ConcurrentQueue<string> _directories;

    #endregion

    #region Properties

    public override JunkCleanerType CleanerType { get; } = JunkCleanerType.WindowsCachedUpdates;

    #endregion

    #region Constructs

    public WindowsCachedUpdateCleaner()
    {
        _files = new ConcurrentQueue<string>();
        _directories = new ConcurrentQueue<string>();
    }

    #endregion

    #region Implementations

    protected override void StartScanWork(JunkCleanerUser userContext, ItemScannedDelegate itemScanned, ItemFoundDelegate itemFound)
    {
        // Each root is WinDir joined by Path.Combine with a value from ea.fz. These roots are
        // queued without an existence check, so a missing root is left for the workers to handle.
        string regularPath = Path.Combine(userContext.WinDir, ea.fz.DR());
        _directories.Enqueue(regularPath);

        string logs = Path.Combine(userContext.WinDir, ea.fz.Dr());
        _directories.Enqueue(logs);

        string winSysRestoreLogs = Path.Combine(userContext.WinDir, ea.fz.DS());
        _directories.Enqueue(winSysRestoreLogs);

        string winDismountSysLogs = Path.Combine(userContext.WinDir, ea.fz.Ds());
        _directories.Enqueue(winDismountSysLogs);

        string deliveryOptimisationCache = Path.Combine(userContext.WinDir, ea.fz.DT());
        _directories.Enqueue(deliveryOptimisationCache);

        // This root is built from HomeDrive rather than WinDir. The OS-version test comes first,
        // so older systems skip the Directory.Exists call through short-circuit evaluation.
        string winUpdateStorage_Win10 = Path.Combine(userContext.HomeDrive, ea.fz.Dt());
        // Only queued when the folder is present.
        if ((Platform.IsWin10AndHigher) && (Directory.Exists(winUpdateStorage_Win10)))
            _directories.Enqueue(winUpdateStorage_Win10);


        // The queue is seeded before this call so that workers find work on their first pass.
        StartAndWaitOnWorkers(userContext, itemScanned, itemFound, StartWorkerSoftwareDistribution);
    }

    /// <summary>
    /// Each pass takes at most one directory and one file, so expanding folders and processing
    /// files interleave. A worker marks itself busy with SetWorkerState(index, false) whenever it
    /// dequeues something. It marks itself idle only on a pass where both queues were empty. The
    /// loop keeps polling while GetIsAnyWorkerUnfinished is true, because a busy worker may still
    /// enqueue children.
    /// </summary>
    private void StartWorkerSoftwareDistribution(int index, ItemScannedDelegate itemScanned, ItemFoundDelegate itemFound)
    {
        // Threads sleep at the end of this loop
        while (!StopWork && GetIsAnyWorkerUnfinished())
        {
            if (_directories.TryDequeue(out var directory))
            {
                SetWorkerState(index, false);

                // This outer catch guards the loop, so one failing path cannot end this worker's
                // thread of work.
                try
                {
                    QueueChildrenSoftwareDistribution(directory, itemScanned);
                }
                catch (UnauthorizedAccessException uEx)
                {
                    Log.Exception(LoggingLevel.Minimal, LogCat, uEx, "Threw an exception");
                }
                catch (Exception ex)
                {
                    Log.Exception(LogCat, ex, "Threw an exception");
                }
            }

            if (_files.TryDequeue(out var file))
            {
                SetWorkerState(index, false);

                try
                {
                    ProcessFileSoftwareDistribution(file, itemScanned, itemFound);
                }
                catch (UnauthorizedAccessException uEx)
                {
                    Log.Exception(LoggingLevel.Minimal, LogCat, uEx, "Threw an exception");
                }
                catch (Exception ex)
                {
                    Log.Exception(LogCat, ex, "Threw an exception");
                }
            }
            // directory and file stay null when TryDequeue fails, so this branch runs only on a
            // pass that found nothing in either queue.
            if (String.IsNullOrEmpty(directory) && String.IsNullOrEmpty(file))
            {
                SetWorkerState(index, true);
                // Sleep only to yield a bit to other workers in the meantime
                Sleeper.Sleep(1000);
            }
        }
    }

    /// <summary>
    /// Expands one directory. If it is newer than DaysThreshold, it is reported once as a scanned
    /// item covering all its children, and nothing under it is queued. If it is a reparse point, it
    /// is skipped. Otherwise its child folders go to _directories and its child files to _files.
    /// </summary>
    private void QueueChildrenSoftwareDistribution(string directory, ItemScannedDelegate itemScanned)
    {
        if (StopWork)
        {
            Log.Info(LogCat, "Stop working, finishing up {0} cleaner, {1}", CleanerType, StopWork);
            return;
        }
        WaitUntilResumed();

        // -1 is the Win32 invalid handle value, so the finally block passes a defined value to
        // OpenPathFinished even when OpenPath throws before setting hFind.
        var hFind = new IntPtr(-1);
        try
        {
            WIN32_FIND_DATAW findData = PathHelper.OpenPath(directory, out hFind);
            DateTime created = findData.ftCreationTime.ToDateTime();

            // Example: if DaysThreshold is 365, a folder created 100 days ago gives a date 265
            // days in the future, which is later than now, so the folder is kept. One created 400
            // days ago gives a date 35 days in the past, so it is expanded. Folders are judged by
            // creation time; files are judged by last write time.
            if (created.AddDays(DaysThreshold) > DateTime.UtcNow)
            {
                // The totals and the callback share ITEM_SCANNED_LOCK, so the running totals
                // passed to itemScanned follow the order of the calls across workers. A kept
                // folder adds all its descendants at once through CalculateChildren, and
                // Represents carries their count.
                lock (ITEM_SCANNED_LOCK)
                {
                    long foundCount, foundBytes;
                    PathHelper.CalculateChildren(directory, out foundCount, out foundBytes);
                    ItemScannedCount += foundCount;
                    ItemScannedByteCount += foundBytes;

                    var itemFound = new JunkCleanerItem
                    {
                        FilePath = directory,
                        Bytes = foundBytes,
                        Represents = foundCount,
                        CleanerType = CleanerType,
                    };

                    itemScanned.Invoke(itemFound, ItemScannedCount, ItemScannedByteCount);
                }

                Log.Debug(LogCat, "Need to keep folder, {0}, it is newer than current threshold (a year), {1}, CleanerType  {2}", directory, DaysThreshold, CleanerType);
                // Returning inside the try still runs the finally block, but it skips the
                // child-file loop below, so no file of a kept folder reaches _files.
                return;
            }

            // Reparse points such as junctions and symbolic links are not followed, so the walk
            // never continues through a link into another part of the file system.
            if ((findData.dwFileAttributes & (int)FileAttributes.ReparsePoint) == (int)FileAttributes.ReparsePoint)
            {
                Log.Debug(LogCat, "{0} is a Reparse Point, it will not be cleaned in {1} Cleaner", directory, CleanerType);
                return;
            }

            foreach (string? item in PathHelper.GetChildFolders(directory, false))
                _directories.Enqueue(item);
        }
        catch (UnauthorizedAccessException uEx)
        {
            Log.Exception(LoggingLevel.Minimal, LogCat, uEx, "Threw an exception");
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex, "Threw an exception");
        }
        finally
        {
            PathHelper.OpenPathFinished(hFind);
        }

        // This second try also runs when the first one caught an exception, so the files of a
        // folder whose data could not be read are still queued. Only the early returns above skip
        // it.
        try
        {
            foreach (string? item in PathHelper.GetChildFiles(directory, false))
                _files.Enqueue(item);
        }
        catch (UnauthorizedAccessException uEx)
        {
            Log.Exception(LoggingLevel.Minimal, LogCat, uEx, "Threw an exception");
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex, "Threw an exception");
        }
    }

    /// <summary>
    /// Every file that reaches OpenPath is counted as scanned with its size. It is reported as
    /// found only if its last write is older than DaysThreshold days, it is not a reparse point and
    /// FileHasWritePermissions passes. Each rejection just logs and returns.
    /// </summary>
    private void ProcessFileSoftwareDistribution(string file, ItemScannedDelegate itemScanned, ItemFoundDelegate itemFound)
    {
        if (StopWork)
        {
            Log.Info(LogCat, "Stop working, finishing up {0} cleaner. User action? {1}, , StopWork {2}", CleanerType, false, StopWork);
            return;
        }
        WaitUntilResumed();
        if (file is null)
        {
            Log.Info(LogCat, "File name is null or empty, nothing to process, CleanerType {0}", CleanerType);
            return;
        }
        var hFind = new IntPtr(-1);
        try
        {
            WIN32_FIND_DATAW findData = PathHelper.OpenPath(file, out hFind);

            var item = new JunkCleanerItem
            {
                FilePath = file,
                Bytes = findData.GetSize(),
                CleanerType = CleanerType,
                Represents = 1
            };
            // Scanned totals rise before any filter runs, so the scanned count includes files that
            // are later kept.
            lock (ITEM_SCANNED_LOCK)
            {
                ItemScannedCount++;
                ItemScannedByteCount += item.Bytes;
                itemScanned.Invoke(item, ItemScannedCount, ItemScannedByteCount);
            }

            //	We need to keep any recently updated files, because the folder could contain
            //	Windows update files that are *still needed*.
            if (findData.ftLastWriteTime.ToDateTime().AddDays(DaysThreshold) > DateTime.UtcNow)
            {
                Log.Debug(LogCat, "Need to keep file, {0}, it is newer than current threshold (a year), {1}, CleanerType {2}", file, DaysThreshold, CleanerType);
                return;
            }

            if ((findData.dwFileAttributes & (int)FileAttributes.ReparsePoint) == (int)FileAttributes.ReparsePoint)
            {
                Log.Debug(LogCat, "{0} is a Reparse Point, it will not be cleand in {1} Cleaner", file, CleanerType);
                return;
            }
            if (!FileHasWritePermissions(file))
            {
                Log.Debug(LogCat, "{0} doesn't have write permissions, we don't wish to remove data that we cannot modify/write to, CleanerType {1}", file, CleanerType);
                return;
            }
            // Found totals use a lock separate from the scanned totals, so the two counters
            // advance independently.
            lock (ITEM_FOUND_LOCK)
            {
                ItemsFoundCount += 1;
                ItemsFoundByteCount += item.Bytes;
                itemFound.Invoke(item, ItemsFoundCount, ItemsFoundByteCount);
            }
        }
        catch (Exception ex)
        {
            // Any failure, access denial included, is logged here. The file then counts as scanned
            // only if it got past the scanned block.
            Log.Exception(LogCat, ex, "Threw an exception");
        }
        finally
        {
            PathHelper.OpenPathFinished(hFind);
        }
    }

    #endregion
}
