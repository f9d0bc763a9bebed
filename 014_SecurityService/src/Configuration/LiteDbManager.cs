/*
 * Keeps one LiteDB database in the data directory, where each type's collection holds a single
 * record that GetSingle reads and Save or SaveAsync writes. Every access goes through OpenTable
 * under one static lock. If the database is closed, OpenTable drops the read-only file handles and
 * reopens it through Init, which retries with growing waits and restores the newest backup after
 * repeated failures. Afterwards, a database that started closed is closed again and both files are
 * reopened read-only with read sharing, so other openers can read them but not write. A successful
 * open also takes a backup and starts pruning old ones.
 */
using System.Diagnostics.CodeAnalysis;
using LiteDB;
using metric_geezer;
using Utilizr;
using Utilizr.Extensions;
using Utilizr.Info;
using Utilizr.Async;
using Utilizr.Logging;
using AppMetricSdk.Model;
using HelperClient;

namespace SecurityService.Configuration;

public static class LiteDbManager
{
    private const string _logCat = "state-manager";
    /// <summary>
    /// Guards _db and the lock handles. Monitor locks are reentrant, so LockDb calling Close, which
    /// locks again, does not deadlock on the same thread.
    /// </summary>
    static readonly object LOCK = new();
    /// <summary>
    /// Null means closed, and both Closed and AssertDb test it.
    /// </summary>
    private static LiteDatabase _db;
    /// <summary>
    /// Read-only handles on the two database files, held while _db is closed. They are opened with
    /// FileShare.Read so others may read but not write, and they are closed again before the
    /// database is reopened.
    /// </summary>
    static FileStream _lockConfig = null;
    static FileStream _lockConfigLog = null;

    /// <summary>
    /// Last exception from a failed Init attempt; AssertDb throws it when the database is still
    /// null after a reopen.
    /// </summary>
    private static Exception? _cachedInitError;

    static readonly string _configPath = Path.Combine(AppInfo.DataDirectory, "Config.db");
    static readonly string _configLogPath = Path.Combine(AppInfo.DataDirectory, "Config-log.db");

    private const string _dbFileName = "Config.db";
    private const string _dbLogFileName = "Config-log.db";
    private const string _backupsFolderName = "backups";
    /// <summary>
    /// Number of backups pruning keeps, and the count at which CreateBackup starts checking backup
    /// age.
    /// </summary>
    private const int _maxBackups = 3;

    private static bool Closed
    {
        get { return _db == null; }
    }
    /// <summary>
    /// Copies both database files into a new backups subfolder named by the current Unix timestamp,
    /// and copies nothing unless both files exist. With three or more dated backups, the copy is
    /// skipped while the oldest of them is under three days old: an oldest backup two days old
    /// blocks it, and one four days old lets it go ahead. Errors are logged and swallowed so a
    /// failed backup never fails Init.
    /// </summary>
    private static void CreateBackup()
    {
        try
        {
            if(!Directory.Exists(Path.Combine(AppInfo.DataDirectory, _backupsFolderName)))
            {
                Directory.CreateDirectory(Path.Combine(AppInfo.DataDirectory, _backupsFolderName));
            }
            if (!File.Exists(_configPath) || !File.Exists(_configLogPath))
            {
                return;
            }
            DateTime? latestBackupDate = BackupFileExtremityDate(false, out int backupCount);
            if(backupCount >= _maxBackups && latestBackupDate.HasValue)
            {
                if (latestBackupDate.Value.AddDays(3) > DateTime.UtcNow)
                {
                    return;
                }
            }
            string ts = DateTime.UtcNow.ToUnixTimestampString();
            string newPath = Path.Combine(AppInfo.DataDirectory, _backupsFolderName, ts);
            Directory.CreateDirectory(newPath);
            File.Copy(_configPath, Path.Combine(newPath, _dbFileName));
            File.Copy(_configLogPath, Path.Combine(newPath, _dbLogFileName));
            Log.Info(_logCat, $"Created new backup [{ts}].");
        }
        catch (Exception ex)
        {
            Log.Exception(ex);
        }
    }

    /// <summary>
    /// Scans backup folders whose names parse as Unix timestamps, counting them and returning the
    /// newest date when getLatest is set, otherwise the oldest. Folders with other names are
    /// neither counted nor compared. Returns null when none parse or listing fails, as when the
    /// backups folder is absent; backupCount then holds whatever was counted before the failure.
    /// </summary>
    private static DateTime? BackupFileExtremityDate(bool getLatest, out int backupCount)
    {
        backupCount = 0;
        DateTime? extremityDate = null;
        try
        {
            string[] paths = Directory.GetDirectories(Path.Combine(AppInfo.DataDirectory, _backupsFolderName));
            if (paths.Length == 0)
            {
                return null;
            }
            foreach (string path in paths)
            {
                if (long.TryParse(Path.GetFileName(path), out long ts))
                {
                    backupCount++;
                    DateTime potentialNew = ts.ToDateTime(DateTimeKind.Utc);
                    if (getLatest)
                    {
                        // Seeding with MinValue here, and MaxValue in the other branch, makes the
                        // first parsed folder always win its comparison.
                        extremityDate = (extremityDate ?? DateTime.MinValue) < potentialNew ? potentialNew : extremityDate;
                    }
                    else
                    {
                        extremityDate = (extremityDate ?? DateTime.MaxValue) > potentialNew ? potentialNew : extremityDate;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Log.Exception(ex);
        }
        return extremityDate;
    }

    /// <summary>
    /// Deletes at most one folder per call, the oldest dated one, and only when the folder count
    /// exceeds three; that count includes folders with non-numeric names. It runs on the thread
    /// pool and catches its own errors, so Init can discard the task.
    /// </summary>
    private static async Task PruneBackupFilesAsync()
    {
        await Task.Run(() =>
        {
            try
            {
                if (Directory.GetDirectories(Path.Combine(AppInfo.DataDirectory, _backupsFolderName)).Length <= _maxBackups)
                {
                    return;
                }
                DateTime? oldestBackupDate = BackupFileExtremityDate(false, out int backupCount);
                if (oldestBackupDate == null)
                {
                    return;
                }
                // Deletion is recursive because each backup folder holds copies of both database
                // files.
                Directory.Delete(Path.Combine(AppInfo.DataDirectory, _backupsFolderName, $"{oldestBackupDate.Value.ToUnixTimestamp()}"), recursive: true);
                Log.Info(_logCat, $"Removed stale backup [{oldestBackupDate.Value.ToUnixTimestampString()}].");
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
        });
    }

    /// <summary>
    /// Opens the database, and returns at once when it is already open. After the fifth failed
    /// attempt it copies the newest backup's two files over the live ones, deletes that backup
    /// folder and starts counting again. It throws once no dated backup remains or a restore copy
    /// fails.
    /// </summary>
    private static void Init()
    {
        // These mapper settings are global and set on every call: enums are stored as integers,
        // and fields and non-public members are included in mapping.
        BsonMapper.Global.EnumAsInteger = true;
        BsonMapper.Global.IncludeFields = true;
        BsonMapper.Global.IncludeNonPublic = true;
        Log.Debug(_logCat, "Init() called...");
        if (_db != null)
        {
            Log.Info(_logCat, "Already initialised.");
            return;
        }
        int tries = 0;
        int sleep = 1000;
        while (true)
        {
            tries++;
            try
            {
                _db = new LiteDatabase(_configPath);
                Log.Debug(_logCat, "Initialised.");
                // The backup is taken only after a successful open, so it is only ever a copy of
                // files LiteDB could open.
                CreateBackup();
                // Pruning is not awaited; it runs alongside the caller and its task is discarded.
                _ = PruneBackupFilesAsync();
            }
            catch (Exception ex)
            {
                // Kept so AssertDb can rethrow the real cause if _db is still null when a caller
                // needs it.
                _cachedInitError = ex;
                string? lockingProcesses = null;
                Log.Exception(_logCat, ex, $"Init() failed: Attempt {tries}/5; processes with file open: [{lockingProcesses ?? "none"}].");
                Sleeper.Sleep(sleep);
                // Doubling gives waits of 1, 2, 4, 8 and 16 seconds across the five attempts.
                sleep *= 2;
                // If restoring keeps failing, the loop starts over at one try without reaching
                // this branch, so each extra round waits another 16 s; it only ends once opening
                // works, a restore copy fails, or no backup is left.
                if(tries >= 5) // 5 is max
                {
                    // Newest dated backup; its folder name is rebuilt from this date below.
                    DateTime? latestBackup = BackupFileExtremityDate(true, out int backupCount);
                    if(!latestBackup.HasValue)
                    {
                        MetricGeezer.Send(p => p.OnInternalFeatureError(Feature.SecurityService, ErrorLevel.Critical, 0, null));
                        throw new Exception("Failed to access config file and no backups to restore from.");
                    }
                    try
                    {
                        string backupPath = Path.Combine(AppInfo.DataDirectory, _backupsFolderName, latestBackup.Value.ToUnixTimestampString());
                        string latestBackupConfigPath = Path.Combine(backupPath, _dbFileName);
                        string latestBackupConfigLogPath = Path.Combine(backupPath, _dbLogFileName);
                        File.Copy(latestBackupConfigPath, _configPath, overwrite: true);
                        File.Copy(latestBackupConfigLogPath, _configLogPath, overwrite: true);
                        tries = 0;
                        sleep = 1000;
                        Dictionary<string, object> props = new Dictionary<string, object>
                        {
                            { "BackupCount", backupCount }
                        };
                        MetricGeezer.Send(p => p.OnInternalFeatureError(Feature.LiteDb, ErrorLevel.Critical, 0, props));
                        // Removing the used backup means a further failure restores the next
                        // newest one, and the loop ends when none are left.
                        Directory.Delete(backupPath, recursive: true);
                    }
                    catch (Exception restoreEx)
                    {
                        Log.Exception(restoreEx);
                        // A failed restore ends Init. UnlockDbInternal only logs it, and AssertDb
                        // then throws the cached open error.
                        throw;
                    }
                }
                continue;
            }
            break;
        }
    }

    /// <summary>
    /// Runs Save on the thread pool with locking left on.
    /// </summary>
    public static Task SaveAsync<T>( T obj)
    {
        return Task.Run(() => Save(obj));
    }

    /// <summary>
    /// Each type is treated as one record in a collection named after the type. An empty collection
    /// gets an insert; otherwise the stored document matching obj's id is updated. With allowLock
    /// false, a database this call had to open is left open afterwards.
    /// </summary>
    public static void Save<T>(T obj, bool allowLock = true)
    {
        OpenTable<T>(dbAction: db =>
        {
            if (db.Count() < 1)
            {
                db.Insert(obj);
            }
            else
            {
                db.Update(obj);
            }
        }, allowLock);
    }

    /// <summary>
    /// Returns the type's only stored record, or a new T when the collection is empty. With more
    /// than one record, SingleOrDefault throws and the first record is returned instead; if that
    /// fallback also fails, its exception is rethrown.
    /// </summary>
    public static T GetSingle<T>(bool allowLock = true)
        where T : new()
    {
        T item = default;
        OpenTable<T>(dbAction: db =>
        {
            try
            {
                item = db.FindAll().SingleOrDefault();
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex, $"Couldn't find one and only one {typeof(T).Name}, falling back to first if possible, otherwise throw");
                try
                {
                    item = db.FindAll().FirstOrDefault();
                }
                catch (Exception ex1)
                {
                    Log.Exception(_logCat, ex1);
                    throw;
                }
            }
        }, allowLock);
        return item ?? new T();
    }

    /// <summary>
    /// Runs dbAction on the collection named after T while holding LOCK.
    /// </summary>
    private static void OpenTable<T>(Action<ILiteCollection<T>> dbAction, bool allowLock)
    {
        lock (LOCK)
        {
            // Captured before reopening, so only a database this call opened is closed and locked
            // again afterwards; one left open by an earlier call with allowLock false stays open.
            bool startedClosed = Closed;
            if (Closed)
            {
                // The read-only handles refuse write access, which opening the database in Init
                // needs, so they are dropped before the reopen.
                UnlockDbInternal();
            }
            // If Init failed, UnlockDbInternal only logged it; this throws the cached error
            // instead.
            AssertDb();
            try
            {
                ILiteCollection<T>? table = _db.GetCollection<T>(typeof(T).Name);
                dbAction(table);
            }
            finally
            {
                // Placed in finally so the files are relocked even when dbAction throws.
                if (startedClosed && allowLock)
                {
                    LockDb();
                }
            }
        }
    }

    /// <summary>
    /// Tells the compiler that _db is non-null when this returns, so callers use it without null
    /// checks.
    /// </summary>
    [MemberNotNull(nameof(_db))]
    private static void AssertDb()
    {
        if (_db == null)
        {
            throw _cachedInitError ?? new Exception("LiteDB has not been initialized.");
        }
    }

    /// <summary>
    /// Closes the db without taking locks there, then takes the read-only locks here once the db
    /// is closed.
    /// </summary>
    private static void LockDb()
    {
        Close(keepLocked: false);
        // Close swallows dispose errors and then leaves _db set, so this check skips taking
        // handles when the database could not be cleared.
        if (Closed)
        {
            try
            {
                if (File.Exists(_configPath))
                {
                    _lockConfig = new FileStream(_configPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                if (File.Exists(_configLogPath))
                {
                    _lockConfigLog = new FileStream(_configLogPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex);
            }
        }
    }

    /// <summary>
    /// Releases the read-only handles and reopens the database; does nothing when it is already
    /// open.
    /// </summary>
    public static void UnlockDb()
    {
        lock (LOCK)
        {
            if (Closed)
            {
                UnlockDbInternal();
            }
        }
    }

    /// <summary>
    /// Called with LOCK held. Handle-close errors and Init errors are both logged rather than
    /// thrown, leaving _db null on failure for AssertDb to report.
    /// </summary>
    private static void UnlockDbInternal()
    {
        try
        {
            if (_lockConfig != null)
            {
                _lockConfig.Close();
                _lockConfig = null;
            }
            if (_lockConfigLog != null)
            {
                _lockConfigLog.Close();
                _lockConfigLog = null;
            }
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex);
        }
        try
        {
            Init();
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex);
        }
    }

    /// <summary>
    /// Disposes the database under LOCK, then by default takes read-only shared handles on both
    /// files so others cannot write them while it is closed. LockDb passes false and takes the
    /// handles itself, only after confirming the database is closed.
    /// </summary>
    public static void Close(bool keepLocked = true)
    {
        Log.Debug(_logCat, $"DbManager.Close() called, keepLocked: {keepLocked}");
        lock (LOCK)
        {
            try
            {
                if (_db != null)
                {
                    _db.Dispose();
                    _db = null!;
                }
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex);
            }
        }
        if (!keepLocked)
        {
            return;
        }
        try
        {
            if (File.Exists(_configPath))
            {
                _lockConfig = new FileStream(_configPath, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            if (File.Exists(_configLogPath))
            {
                _lockConfigLog = new FileStream(_configLogPath, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
        }
        catch (Exception ex)
        {
            Log.Exception(ex);
        }
    }
}
