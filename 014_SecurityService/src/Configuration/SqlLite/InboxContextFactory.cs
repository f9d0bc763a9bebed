/*
 * Builds InboxContext instances with backup and recovery around them. Each CreateSafeInstance call
 * first makes a daily backup of the inbox files and trims old backups, then constructs the
 * context, where migrations may fail. After three failures in a row it restores the newest backup
 * and starts over. Each restore consumes its backup folder, so repeated failures walk back through
 * older backups until none remain; then the error is sent as a critical metric and rethrown.
 */
using metric_geezer;
using Utilizr.Extensions;
using Utilizr.Logging;

namespace SecurityService.Configuration.SqlLite
{
    public class InboxContextFactory
    {
        public static InboxContext CreateSafeInstance()
        {
            int retries = 0;
            // Makes backup and pruning run once per call, not on each retry. BackupPruneChecks
            // logs its own errors, so the flag is always set after it returns.
            bool didBackupPrune = false;
            while (true)
            {
                try
                {
                    if (!didBackupPrune)
                    {
                        BackupPruneChecks();
                        didBackupPrune = true;
                    }
                    return new InboxContext();
                }
                catch (Exception ex)
                {
                    retries++;
                    Log.Exception("InboxDb", ex);
                    // The first and second failures go straight to another attempt, and the third
                    // triggers a restore; the sequence is fail, fail, fail, restore, then up to
                    // three more attempts.
                    if (retries < 3)
                    {
                        continue;
                    }
                    if (RestoreInboxBackup())
                    {
                        retries = 0;
                        continue;
                    }
                    MetricGeezer.Send(p => p.OnInternalFeatureError(Feature.SecurityService, ErrorLevel.Critical, 0, null));
                    throw;
                }
            }
        }

        /// <summary>
        /// Backups are folders named by Unix timestamp, picked by sorting names in descending
        /// string order. A new one is made when the newest is more than a day (86400 s) old or its
        /// name does not parse. With now at 1,000,000 the cutoff is 913,600, so a newest backup at
        /// 950,000 blocks a new one. Nothing happens when there is no inbox.db file.
        /// </summary>
        private static void BackupPruneChecks()
        {
            try
            {
                if (!File.Exists(InboxContext.InboxDbPath))
                {
                    return;
                }
                if (!Directory.Exists(InboxContext.InboxDbBackPath))
                {
                    Directory.CreateDirectory(InboxContext.InboxDbBackPath);
                }
                var paths = Directory
                    .GetDirectories(InboxContext.InboxDbBackPath)
                    .OrderByDescending(p => p);
                var mostRecentBackup = paths.FirstOrDefault();
                long mostRecentBackupTimestamp = 0;
                if(!string.IsNullOrEmpty(mostRecentBackup))
                {
                    if (long.TryParse(Path.GetFileName(mostRecentBackup), out long ts))
                    {
                        mostRecentBackupTimestamp = ts;
                    }
                }
                if (DateTime.UtcNow.AddDays(-1).ToUnixTimestamp() > mostRecentBackupTimestamp)
                {
                    string newBackPath = Path.Combine(InboxContext.InboxDbBackPath, DateTime.UtcNow.ToUnixTimestampString());
                    Directory.CreateDirectory(newBackPath);
                    // The WAL and shared-memory files are copied too, when present, so committed
                    // changes not yet written into the main file go with it.
                    string[] files = new string[] { InboxContext.InboxDbFileName, InboxContext.InboxDbWriteAheadLogFileName, InboxContext.InboxDbSharedMemoryFileName };
                    foreach (var file in files)
                    {
                        string sourceFilePath = Path.Combine(InboxContext.InboxDbFolder, file);
                        if (!File.Exists(sourceFilePath))
                        {
                            continue;
                        }
                        string backupFilePath = Path.Combine(newBackPath, file);
                        File.Copy(sourceFilePath, backupFilePath);
                    }
                    Log.Info("InboxDb", $"Data backup generated at '{newBackPath}'.");
                }
                // remove all except the three latest
                foreach(var p in paths.Skip(3))
                {
                    try
                    {
                        // paths re-sorts the listing taken before the new backup was made, so that
                        // backup is never deleted here, and up to four folders can remain until
                        // the next call.
                        Directory.Delete(p, recursive: true);
                        Log.Info("InboxDb", $"Removed old backup '{p}'.");
                    }
                    catch (Exception ex)
                    {
                        // A folder that fails to delete is logged, and the remaining folders are
                        // still tried.
                        Log.Exception("InboxDb", ex, $"Unable to remove old backups '{p}'.");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Exception("InboxDb", ex);
            }
        }

        /// <summary>
        /// Restores from the newest backup folder by name. Returns false when there is none, when
        /// it lacks inbox.db, or when anything throws, including a missing backups folder.
        /// </summary>
        private static bool RestoreInboxBackup()
        {
            try
            {
                var backupPathLatest = Directory
                    .GetDirectories(InboxContext.InboxDbBackPath)
                    .OrderByDescending(p => p)
                    .FirstOrDefault();
                if (backupPathLatest == null)
                {
                    return false;
                }
                string backupFileMain = Path.Combine(backupPathLatest, InboxContext.InboxDbFileName);
                if (!File.Exists(backupFileMain))
                {
                    return false;
                }
                // The live WAL and shared-memory files are removed first so SQLite does not apply
                // them to the restored main file; deleting a file that does not exist does not
                // throw.
                File.Delete(Path.Combine(InboxContext.InboxDbFolder, InboxContext.InboxDbWriteAheadLogFileName));
                File.Delete(Path.Combine(InboxContext.InboxDbFolder, InboxContext.InboxDbSharedMemoryFileName));
                foreach (string filePath in Directory.EnumerateFiles(backupPathLatest))
                {
                    string fileName = Path.GetFileName(filePath);
                    string destFilePath = Path.Combine(InboxContext.InboxDbFolder, fileName);
                    File.Copy(filePath, destFilePath, overwrite: true);
                }
                // The used backup is removed so a later restore falls back to the next older one.
                Directory.Delete(backupPathLatest, recursive: true);
                Log.Info("InboxDb", $"Restored backup from {backupFileMain}");
                return true;
            }
            catch (Exception ex)
            {
                Log.Exception("InboxDb", ex);
                return false;
            }
        }
    }
}
