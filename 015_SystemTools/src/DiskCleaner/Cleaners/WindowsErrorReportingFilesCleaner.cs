/*
 * Finds files with the Lang.Dmp extension in dump folders, then every file under the Windows Error
 * Reporting archive, in two consecutive worker phases that share the _files and _directories
 * queues. The first phase seeds _files from ExplicitDumpFiles and _directories from
 * GetDumpFolders, which uses fixed paths and, above XP, registry values. StartWorkerDumps lists
 * only the top-level files of each folder, and ProcessDumps reports as found only those whose
 * extension matches Lang.Dmp. After both queues are cleared, the second phase seeds the child
 * folders of the report archive under LocalAppData and under ProgramData on the home drive.
 * StartWorkerReports walks these recursively and reports every writable non-reparse file as found.
 * No age threshold is applied.
 */
#nullable disable
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using Ipc.Protos.JunkCleaner;
using Microsoft.Win32;
using SystemTools.Common;
using Utilizr;
using Utilizr.Async;
using Utilizr.Extensions;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Win.Extensions;
using Utilizr.Win.FileSystem;
using Utilizr.Win.Util;
using Utilizr.Win32.Kernel32.Structs;

namespace SystemTools.DiskCleaner.Cleaners;

public class WindowsErrorReportingFilesCleaner : AbstractDiskCleaner
{
    #region Fields

    #region Enviorment Variable
    /// <summary>
    /// These are expanded once during type initialisation, so later changes to the process
    /// environment are not seen.
    /// </summary>
    private static readonly string _envVarWinDir = System.Environment.ExpandEnvironmentVariables(ea.fz.dB());
    private static readonly string _envVarSystemRoot = System.Environment.ExpandEnvironmentVariables(ea.fz.db());
    private static readonly string _envVarAllUsersProfile = System.Environment.ExpandEnvironmentVariables(ea.fz.dC());
    #endregion
    /// <summary>
    /// This path is combined with LocalAppData or with ProgramData on the home drive in
    /// StartScanWork.
    /// </summary>
    private const string WER_DIRECTORY = @"Microsoft\Windows\WER\ReportArchive";
    private const string PROGRAM_DATA_DIRECTORY = "ProgramData";

    private readonly ConcurrentQueue<string> _files;
    private readonly ConcurrentQueue<string> _directories;

    #endregion

    #region Properties

    /// <summary>
    /// The list is rebuilt on every read. It holds at most one path, and only if that file exists
    /// at the time of the read.
    /// </summary>
    private IEnumerable<string> ExplicitDumpFiles
    {
        get
        {
            var list = new List<string>();
            var memoryDmp = new FileInfo(Path.Combine(_envVarWinDir, ea.fz.DV()));
            if (memoryDmp.Exists)
                list.Add(memoryDmp.FullName);

            return list;
        }
    }

    public override JunkCleanerType CleanerType { get; } = JunkCleanerType.WindowsErrorReportingFiles;

    #endregion

    #region Constructs

    public WindowsErrorReportingFilesCleaner()
    {
        _files = new ConcurrentQueue<string>();
        _directories = new ConcurrentQueue<string>();
    }

    #endregion

    #region Helper Methods

    /// <summary>
    /// Collects candidate folders without checking that they exist; QueueChildFiles later skips
    /// missing ones. If an exception occurs, it is logged and the folders gathered so far are still
    /// returned. A registry failure therefore does not lose the fixed entries added before it.
    /// </summary>
    private static IList<string> GetDumpFolders(JunkCleanerUser userContext)
    {
        var directories = new List<string>();
        try
        {
            directories.Add(Path.Combine(_envVarSystemRoot, ea.fz.Dv()));
            directories.Add(Path.Combine(userContext.LocalAppData, ea.fz.DW()));

            if (Platform.IsXPOrLower)
            {
                directories.Add(Path.Combine(_envVarAllUsersProfile, ea.fz.Dw()));
            }
            else
            {
                directories.AddRange(ApplicationSpecificLocations(userContext.UserSid));
            }
        }
        catch (Exception ex)
        {
            Log.Exception($"{DiskCleanerManager.LogCat}{ea.fz.ab()}{JunkCleanerType.WindowsErrorReportingFiles}", ex, "Threw an exception");
        }
        return directories;
    }

    /// <summary>
    /// On a 64-bit OS, both the 64-bit view (regView32Bit false) and the 32-bit view are read,
    /// 64-bit first. On a 32-bit OS, only the 32-bit view is read. The results are concatenated
    /// without removing duplicates.
    /// </summary>
    private static IList<string> ApplicationSpecificLocations(string userSID)
    {
        var directories = new List<string>();

        if (Platform.Is64BitOS)
            directories.AddRange(ApplicationSpecificLocations(userSID, false));

        directories.AddRange(ApplicationSpecificLocations(userSID, true));

        return directories;
    }

    /// <summary>
    /// For each of three registry paths, opens the key with userSID and reads every subkey. It adds
    /// the value fetched with ea.fz.Dy() when that value is a non-empty string; the pattern match
    /// drops non-string values. Example: three subkeys, one lacking the value and one holding an
    /// empty string, add one folder.
    /// </summary>
    private static IList<string> ApplicationSpecificLocations(string userSID, bool regView32Bit)
    {
        var directories = new List<string>();

        var windowsPaths = new List<string>();
        windowsPaths.Add(ea.fz.DX());
        windowsPaths.Add(ea.fz.Dx());
        windowsPaths.Add(ea.fz.DY());
        foreach (string path in windowsPaths)
        {
            using RegistryKey? key = RegistryHelper.GetKeyFromPath(path, regView32Bit, userSID, false);
            // A null key is skipped, so one unavailable path does not stop the remaining ones from
            // being read.
            if (key == null)
                continue;

            string[] subKeys = key.GetSubKeyNames();
            foreach (string subkey in subKeys)
            {
                using RegistryKey? subkeyValue = key.OpenSubKey(subkey, false);
                if (subkeyValue?.GetValue(ea.fz.Dy()) is string temp
                    && !string.IsNullOrEmpty(temp))
                {
                    directories.Add(temp);
                }
            }
        }

        return directories;
    }
    #endregion

    #region Implementations

    /// <summary>
    /// The two phases run back to back, each through StartAndWaitOnWorkers with its own worker
    /// body.
    /// </summary>
    protected override void StartScanWork(JunkCleanerUser userContext, ItemScannedDelegate itemScanned, ItemFoundDelegate itemFound)
    {
        foreach (string item in ExplicitDumpFiles)
        {
            _files.Enqueue(item);
        }
        foreach (string item in GetDumpFolders(userContext))
        {
            _directories.Enqueue(item);
        }
        StartAndWaitOnWorkers(userContext, itemScanned, itemFound, StartWorkerDumps);
        // Clearing drops anything left over if the first phase ended early on StopWork. Dump
        // entries are therefore never handed to the report workers, whose rules differ.
        _files.Clear();
        _directories.Clear();
        // Only the immediate child folders of each archive are queued, and StartWorkerReports
        // descends from there. Files sitting directly in the archive folder itself are not queued.
        string probableReportLocation = Path.Combine(userContext.LocalAppData, WER_DIRECTORY);
        if (Directory.Exists(probableReportLocation))
        {
            IList<string> reportStorage = PathHelper.GetChildFolders(probableReportLocation, false);
            foreach (string item in reportStorage)
            {
                _directories.Enqueue(item);
            }
        }
        probableReportLocation = Path.Combine(userContext.HomeDrive, PROGRAM_DATA_DIRECTORY, WER_DIRECTORY);
        if (Directory.Exists(probableReportLocation))
        {
            IList<string> reportStorage = PathHelper.GetChildFolders(probableReportLocation, false);
            foreach (string item in reportStorage)
            {
                _directories.Enqueue(item);
            }
        }
        // The count is checked after both locations, so the second phase is skipped only when
        // neither archive yielded a child folder.
        if (_directories.Count == 0)
        {
            Log.Info(LogCat, "No Error Report folders found, {0}", probableReportLocation);
            return;
        }
        StartAndWaitOnWorkers(userContext, itemScanned, itemFound, StartWorkerReports);
    }

    /// <summary>
    /// Queues the immediate subfolders of one directory and silently skips a directory that no
    /// longer exists. Only the report phase calls it, and that is what makes the report walk
    /// recursive.
    /// </summary>
    private void QueueChildFolders(string directory)
    {
        if (StopWork)
        {
            Log.Info(LogCat, "Stop working, finishing up {0} cleaner, {1}", CleanerType, StopWork);
            return;
        }
        WaitUntilResumed();

        try
        {
            var dirInfo = new DirectoryInfo(directory);
            if (!dirInfo.Exists)
                return;

            foreach (string item in PathHelper.GetChildFolders(directory, false))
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
    }

    /// <summary>
    /// Queues the immediate files of one directory, with the same stop and existence checks as
    /// QueueChildFolders. The dump phase calls only this method for each folder, so subfolders of
    /// dump folders are never visited.
    /// </summary>
    private void QueueChildFiles(string directory)
    {
        if (StopWork)
        {
            Log.Info(LogCat, "Stop working, finishing up {0} cleaner, {1}", CleanerType, StopWork);
            return;
        }
        WaitUntilResumed();

        try
        {
            var dirInfo = new DirectoryInfo(directory);
            if (!dirInfo.Exists)
                return;

            foreach (string item in PathHelper.GetChildFiles(directory, false))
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
    /// Each pass takes at most one directory and one file. The worker is marked busy whenever it
    /// dequeued something and idle only when both queues were empty. Directories are only listed
    /// for files and never expanded, so _directories only shrinks during this phase.
    /// </summary>
    private void StartWorkerDumps(int index, ItemScannedDelegate itemScanned, ItemFoundDelegate itemFound)
    {
        // Threads sleep at the end of this loop
        while (!StopWork && GetIsAnyWorkerUnfinished())
        {
            if (_directories.TryDequeue(out var directory))
            {
                SetWorkerState(index, false);

                try
                {
                    QueueChildFiles(directory);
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
                    ProcessDumps(file, itemScanned, itemFound);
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
            // directory and file are null after a failed TryDequeue, so the worker is marked idle
            // only on a pass with no work.
            if (string.IsNullOrEmpty(directory) && string.IsNullOrEmpty(file))
            {
                SetWorkerState(index, true);
                // Sleep only to yield a bit to other workers in the meantime
                Sleeper.Sleep(1000);
            }
        }
    }

    /// <summary>
    /// Every file is first counted as scanned, so the scanned totals include files that do not
    /// match. A file is found only if its extension matches Lang.Dmp ignoring case, it is not a
    /// reparse point and it has write permission.
    /// </summary>
    private void ProcessDumps(string file, ItemScannedDelegate itemScanned, ItemFoundDelegate itemFound)
    {
        if (StopWork)
        {
            Log.Info(LogCat, "Stop working, finishing up {0} cleaner, {1}", CleanerType, StopWork);
            return;
        }
        WaitUntilResumed();

        if (file == null)
        {
            Log.Info(LogCat, "File name is null or empty, nothing to process, CleanerType {0}", CleanerType);
            return;
        }
        // -1 is the Win32 invalid handle value, so OpenPathFinished gets a defined handle even if
        // OpenPath throws.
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
            lock (ITEM_SCANNED_LOCK)
            {
                ItemScannedCount++;
                ItemScannedByteCount += item.Bytes;
                itemScanned.Invoke(item, ItemScannedCount, ItemScannedByteCount);
            }

            // A non-matching file returns here silently, without the Debug log that the other
            // rejections write.
            if (!Lang.Dmp.Equals(findData.GetExtension(), StringComparison.OrdinalIgnoreCase))
                return;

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
            // The totals and the callback share ITEM_FOUND_LOCK, so each itemFound call sees
            // totals that include exactly the found items reported before it.
            lock (ITEM_FOUND_LOCK)
            {
                ItemsFoundCount += 1;
                ItemsFoundByteCount += item.Bytes;
                itemFound.Invoke(item, ItemsFoundCount, ItemsFoundByteCount);
            }
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex, "Threw an exception");
        }
        finally
        {
            PathHelper.OpenPathFinished(hFind);
        }
    }

    /// <summary>
    /// Unlike StartWorkerDumps, each dequeued directory is expanded twice: its subfolders go back
    /// on _directories and its files on _files, so the whole tree under each archive folder is
    /// visited. The two calls have separate try blocks, so a failure while listing folders still
    /// lets the files be queued.
    /// </summary>
    private void StartWorkerReports(int index, ItemScannedDelegate itemScanned, ItemFoundDelegate itemFound)
    {
        // Threads sleep at the end of this loop
        while (!StopWork && GetIsAnyWorkerUnfinished())
        {
            if (_directories.TryDequeue(out var dir))
            {
                SetWorkerState(index, false);

                try
                {
                    QueueChildFolders(dir);
                }
                catch (UnauthorizedAccessException uEx)
                {
                    Log.Exception(LoggingLevel.Minimal, LogCat, uEx, "Threw an exception");
                }
                catch (Exception ex)
                {
                    Log.Exception(LogCat, ex, "Threw an exception");
                }

                try
                {
                    QueueChildFiles(dir);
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
                    ProcessReportFile(file, itemScanned, itemFound);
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
            if (string.IsNullOrEmpty(dir) && string.IsNullOrEmpty(file))
            {
                SetWorkerState(index, true);
                // Sleep only to yield a bit to other workers in the meantime
                Sleeper.Sleep(1000);
            }
        }
    }

    /// <summary>
    /// Report files have no extension or age filter: every file that is not a reparse point and
    /// passes FileHasWritePermissions is reported as found.
    /// </summary>
    private void ProcessReportFile(string file, ItemScannedDelegate itemScanned, ItemFoundDelegate itemFound)
    {
        if (StopWork)
        {
            Log.Info(LogCat, "Stop working, finishing up {0} cleaner, {1}", CleanerType, StopWork);
            return;
        }
        WaitUntilResumed();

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
            lock (ITEM_SCANNED_LOCK)
            {
                ItemScannedCount++;
                ItemScannedByteCount += item.Bytes;
                itemScanned.Invoke(item, ItemScannedCount, ItemScannedByteCount);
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
            lock (ITEM_FOUND_LOCK)
            {
                ItemsFoundCount += 1;
                ItemsFoundByteCount += item.Bytes;
                itemFound.Invoke(item, ItemsFoundCount, ItemsFoundByteCount);
            }

        }
        catch (UnauthorizedAccessException uEx)
        {
            // Access denial is logged at Minimal level, apart from other failures. Either way, the
            // file keeps any scanned count it already received.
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
    }

    #endregion
}
