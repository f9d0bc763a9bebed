/*
 * Downloads, unpacks and installs an application update package in place, then starts a fresh copy
 * of the current executable and signals the service to shut down. Update runs a fixed sequence:
 * restore point, working folders named after the version, download, extraction, licence refresh,
 * release of service protection through a named mutex, file swap with per-file backups, registry
 * version values, optional removal of an older antivirus engine, then success report and relaunch.
 * Before a replaced file is moved, a transaction for it is added to the shared update state and
 * persisted, so RollbackFailedUpdate (also used by Repair) can restore backups after a failure or
 * crash. Progress goes out through UpdateStatusChanged. An exception inside the main try block
 * sets the reprotect mutex, finishes the update with error and is rethrown.
 */
using System.Diagnostics;
using System.IO.Compression;
using System.Security.Cryptography;
using AntivirusLibrary;
using Microsoft.Win32;
using SecurityService.Configuration;
using SecurityService.Configuration.LocalDisk;
using SecurityService.Util;
using DorveNia.Api.Requests;
using Utilizr;
using Utilizr.Async;
using Utilizr.Extensions;
using Utilizr.FileSystem;
using Utilizr.Globalisation;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Network;
using Utilizr.Util;
using Utilizr.Win;
using Utilizr.Win.FileSystem;
using Utilizr.Win.Util;

namespace SecurityService.Update;

internal class V6AppUpdater : IUpdateHandler
{
    /// <summary>
    /// Log category shared by every entry this class writes, including those from the static
    /// methods.
    /// </summary>
    private const string _logCat = "v7app-update-handler";
    private const string _backupDirName = "prev";

    /// <summary>
    /// Shared application state; the update record inside it holds the working directory and the
    /// transaction list that rollback replays.
    /// </summary>
    private readonly AppState _appState;

    public V6AppUpdater(AppState appState)
    {
        _appState = appState;
    }

    public Task UpdateAsync(Version currentAppVersion,
                                   VersionItem newVersion,
                                   bool isUserInitiated,
                                   bool isRepair,
                                   UpdateInfo newVersionUpdateData)
    {
        // Exceptions thrown by Update surface through the returned Task rather than at the call
        // site.
        return Task.Run(() => { Update(currentAppVersion, newVersion, isUserInitiated, isRepair, newVersionUpdateData); });
    }

    public void Update(Version currentAppVersion,
                              VersionItem newVersion,
                              bool isUserInitiated,
                              bool isRepair,
                              UpdateInfo newVersionUpdateData)
    {
        // Runs on both the success and failure paths. Set pairs with the Reset done at the start
        // of the try block, and Finish records the outcome in the shared update state.
        void done(bool error)
        {
            Log.Info(_logCat, $"{nameof(V6AppUpdater)} done, error {error}");
            ServiceMutex.AppUpdating.Set();
            _appState.Updates.Finish(error);
        }

        Log.Info(_logCat, "Update starting");

        // These checks run before the try block, so a failure here skips done, the protection
        // reset and the restore point.
        if (string.IsNullOrEmpty(newVersion.Version)) {
            throw new UpdateException(L._I("Version was empty. Have you set up your service on the server?"));
        }

        if (string.IsNullOrEmpty(newVersion.Url)) {
            throw new UpdateException(L._I("Download URL was empty. Have you set up your service on the server?"));
        }

        // Restore point failures are logged inside and never stop the update.
        CreateSystemRestorePoint(isUserInitiated, currentAppVersion, newVersion);

        try {
            Log.Info(_logCat, $"Update mutex reset");
            ServiceMutex.AppUpdating.Reset();
            _appState.Updates.Start();

            // Create update dir
            string versionName = newVersion.Version.Replace(".", "_");
            // Example: version "2.5.1" gives a folder "2_5_1" under the updates directory, holding
            // product-install.zip, an "update" extraction folder and a "prev" backup folder.
            string updateParentDir = Path.Combine(AppInfo.UpdatesDirectory, versionName);

            string updateWorkingDirZip = Path.Combine(updateParentDir, "product-install.zip");
            string updateWorkingDirExtrDir = Path.Combine(updateParentDir, "update");
            string backupDir = Path.Combine(updateParentDir, "prev");

            // The working directory is persisted before any file is touched, so the stored state
            // still points at this folder if the process dies mid-update.
            _appState.Updates.WorkingDirectory = updateParentDir;
            LiteDbManager.Save(_appState.Updates);

            // Wait blocks until the VPN provider is ready; a failure arrives wrapped in an
            // AggregateException and goes to the outer catch.
            _appState.VpnServiceProvider.PrepareForSoftwareUpdate().Wait();

            // Recreate working dirs
            RecreateDir(updateWorkingDirExtrDir);
            // The extraction and backup folders are wiped so leftovers from an earlier attempt
            // cannot mix with this one. The zip is kept, so a complete earlier download can be
            // reused.
            RecreateDir(backupDir);

            DownloadUpdatePackage(newVersion, updateWorkingDirZip, isUserInitiated);
            ExtractUpdates(updateWorkingDirZip, updateWorkingDirExtrDir, isUserInitiated);
            
            try
            {
                // A licence refresh failure is only logged and does not stop the update.
                _appState.UpdateAvLicence(true, false, false);
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex, Extensions.BN);
            }

            // Becomes true only if Set returns without throwing; otherwise the update aborts
            // before any installed file is changed.
            bool opMutexHeld = false;

            try
            {
                Log.Info(_logCat, $"Setting protect service mutex");
                ServiceMutex.UnprotectService.Set();
                Log.Info(_logCat, $"Done protecting service");
                opMutexHeld = true;
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex, Extensions.BN);
            }

            if (!opMutexHeld)
            {
                throw new InvalidOperationException(L.@_("Cannot proceed with upgrade if service protect/release mutex is not held"));
            }
            
            string[] ignoreFiles = [];
            // ReplaceFiles compares these entries with the last name segment of each source
            // folder, case-insensitively. A folder in the package whose name equals this value is
            // skipped along with everything under it.
            string[] ignoreDirs = [QualeRaHelper.QualeRaInstallDirectory];

            // If this throws, the installed files have already been rolled back and the update
            // folder deleted; the exception then reaches the outer catch.
            ReplaceAppFiles(updateWorkingDirZip, updateWorkingDirExtrDir, backupDir, ignoreFiles, ignoreDirs, isUserInitiated);

            UpdateRegistryValues(newVersion.Version, isUserInitiated);

            RemoveUpdateFiles(updateParentDir, isUserInitiated);

            OnUpdateStatusChanged(isUserInitiated, 1, Ipc.Protos.SSApp.UpdateProgressStatus.CleaningUp);

            if (newVersionUpdateData != null)
            {
                Log.Info(_logCat, $"Update engine version: {newVersionUpdateData.QualeRaEngineVersion}");

                var newQualeRaEngVersion = newVersionUpdateData.QualeRaEngineVersion.ToVersionSafe();
                var currentQualeRaEngVersion = Brand.Config.Instance.AntivirusEngineVersion.ToVersionSafe();
                
                // Only a major-version increase removes the old engine. For example, a current
                // "3.9" with a new "4.0" uninstalls it, while "3.9" to "3.12" does not.
                if (newQualeRaEngVersion.Major > currentQualeRaEngVersion.Major)
                {
                    Log.Info(_logCat, "Uninstalling old engine");
                    QualeRaHelper.FlagAppUpdate(true);

                    try
                    {
                        // The IPC uninstall is tried first and the CLI uninstall only if it
                        // throws. UpdateBrokenInstallState runs either way. Any remaining failure
                        // is logged so the already applied update is not treated as failed.
                        try
                        {
                            try
                            {
                                QualeRaHelper.UninstallIpc(_appState.Antivirus.AvClient, true);
                            }
                            catch (Exception ex)
                            {
                                Log.Exception(_logCat, ex, $"Could not uninstall IPC, try uninstalling CLI");
                                bool? cliUninstallResult = null;
                                QualeRaHelper.UninstallCli(true, true, out cliUninstallResult);
                            }
                        }
                        finally
                        {
                            QualeRaRepairer.UpdateBrokenInstallState(true);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(_logCat, ex, "Could not uninstall old engine");
                    }
                }
            }
            
            // The update is marked finished before relaunching because Relaunch signals the
            // service to shut down.
            done(false);
            
            OnSuccessReportBeforeRelaunch(currentAppVersion.ToString(), newVersion.Version, isUserInitiated, isRepair);
            Relaunch(isUserInitiated, isRepair);
        }
        catch (Exception)
        {
            // Restores service protection that was released before the file swap; a failure here
            // is logged so the original exception can still be rethrown.
            try
            {
                Log.Info(_logCat, $"Resetting product protection");
                ServiceMutex.ReprotectService.Set();
                Log.Info(_logCat, $"Done resetting product protection");
            }
            catch (Exception ex1)
            {
                Log.Exception(_logCat, ex1, Extensions.BN);
            }

            done(true);
            // A bare rethrow keeps the original stack trace for the caller awaiting the Task.
            throw;
        }
    }

    /// <summary>
    /// Runs srtasks.exe to create a restore point described as "{brand}_{old}_to_{new}", for
    /// example "X_1.0_to_2.0". A nonzero exit code or failure text in the output throws, but the
    /// catch only logs it, so the update continues either way.
    /// </summary>
    private void CreateSystemRestorePoint(bool isUserInitiated, Version currentAppVersion, VersionItem updateAppVersion)
    {
        OnUpdateStatusChanged(isUserInitiated, 1, Ipc.Protos.SSApp.UpdateProgressStatus.CreatingSystemRestorePoint);

        var desc = L._("{0}_{1}_to_{2}", Brand.Config.Instance.BrandDisplayName, currentAppVersion, updateAppVersion.Version);

        try
        {
            Log.Info(_logCat, "Creating restore point...");
            var result = Shell.Exec("srtasks.exe", "-create", "-n_restorepointtype=MODIFY_SETTINGS", "-eventtype=BEGIN_SYSTEM_CHANGE", "-enablethreadlogging", "-note", "\"" + desc + "\"", "-logfile", "C:\\log.txt");
            if (result.ExitCode != 0)
            {
                throw new Exception("Restore point: " + result.ErrorOutput);
            }
            // srtasks has a bogus exit code so let's parse the output.
            if (result.Output?.Contains("srtasks failed to create restore point") ?? false)
            {
                throw new Exception("Restore point: " + result.Output);
            }
            Log.Info(_logCat, $"Restore point with comment {desc} created! Exit code {result.Output}");
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex, Extensions.BN);
        }
    }

    /// <summary>
    /// Unlike RecreateDir, this leaves an existing folder and its contents untouched.
    /// </summary>
    private void CreateDir(string dir)
    {
        if (Directory.Exists(dir))
        {
            return;
        }

        Log.Info(_logCat, $"Update creating dir {dir}");
        Directory.CreateDirectory(dir);
    }

    private void RecreateDir(string dir)
    {
        Log.Info(_logCat, $"Update creating dir {dir}");

        if (Directory.Exists(dir))
        {
            // Recursive delete removes any files left by a previous attempt.
            Directory.Delete(dir, true);
            Sleeper.Sleep(500);
        }

        Directory.CreateDirectory(dir);
    }

    private void DownloadUpdatePackage(VersionItem newVersion, string zipPath, bool isUserInitiated)
    {
        Log.Info(_logCat, $"Downloading package v{newVersion.Version}");

        OnUpdateStatusChanged(isUserInitiated, 0, Ipc.Protos.SSApp.UpdateProgressStatus.DownloadUpdatePackage);

        var pkgInfo = new FileInfo(zipPath);

        // Any non-empty existing zip is reused without checking its contents. If it is corrupt,
        // extraction fails and deletes it, so the next attempt downloads it again.
        if (pkgInfo.Exists && pkgInfo.Length > 0)
        {
            return;
        }

        // Wait blocks the worker thread until the download completes, and the callback forwards
        // the download percentage as progress.
        NetUtil.DownloadFileAsync(newVersion.Url, zipPath, (percent, read, size) =>
        {
            OnUpdateStatusChanged(isUserInitiated, percent, Ipc.Protos.SSApp.UpdateProgressStatus.DownloadUpdatePackage);
        }).Wait();
    }

    private void ExtractUpdates(string zipFile, string extractionDir, bool isUserInitiated)
    {
        Log.Info(_logCat, "Extracting update ");

        try
        {
            // Files that already exist in the extraction folder are overwritten, and each step
            // reports its percentage as progress.
            ZipFileEx.ExtractToDirectory(ZipFile.OpenRead(zipFile), extractionDir, true, null, (n, i, percentage) =>
            {
                OnUpdateStatusChanged(isUserInitiated, percentage, Ipc.Protos.SSApp.UpdateProgressStatus.ExtractingUpdatePackage);
            });
        }
        catch (Exception ex)
        {
            // The zip is deleted on any extraction failure so the next attempt downloads it again.
            // An InvalidDataException is reported as a likely incomplete download caused by low
            // disk space.
            File.Delete(zipFile);

            if (ex is InvalidDataException)
            {
                throw new UpdateException(L._I("Download failed. Insufficient disk space?"), ex);
            }
            else
            {
                throw new UpdateException(L._I("Could not unpack downloaded update."), ex);
            }
        }
    }

    private void ReplaceAppFiles(string zipFile, string extractionDir, string backupDir, string[]? ignoreFiles, string[]? ignoreDirs, bool isUserInitiated)
    {
        // This is the live list in the shared update state; ReplaceFileTransaction appends to it
        // and persists it for each file.
        var rollback = _appState.Updates.AppUpdateTransactions;

        try
        {
            Log.Info(_logCat, "Swapping old and new files ");
            OnUpdateStatusChanged(isUserInitiated, 1, Ipc.Protos.SSApp.UpdateProgressStatus.ReplacingAppFiles);
            var installDir = AppInfo.AppDirectory;
            ReplaceFiles(extractionDir, installDir, backupDir, rollback, ignoreFiles, ignoreDirs);

            // Test hooks: one marker file ends the process right after the swap, leaving the
            // persisted transactions for Repair; the other forces the rollback path by throwing.
            if (File.Exists(Files.UpdaterSimulatePowerFailurePath))
            {
                Log.Info(_logCat, $"{Files.UpdaterSimulatePowerFailureFileName} exists, killing this process");
                Environment.Exit(-1);
            }

            if (File.Exists(Files.UpdaterTriggerFileReplaceRollbackPath))
            {
                throw new UpdateException("Triggering replace rollack by throwing exception".WrapAsTranslatable());
            }
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex, $"Exception failure inside replace files");
            OnUpdateStatusChanged(isUserInitiated, 1, Ipc.Protos.SSApp.UpdateProgressStatus.RollingBack);
            // Replays every recorded transaction, then deletes the whole version folder that
            // contains the zip.
            RollbackFailedUpdate(zipFile);
            throw;
        }
    }
    
    /// <summary>
    /// Copies files before recursing into subfolders, mirroring the folder tree under both the
    /// destination and backup roots. The ignoreDirs check also runs on the top-level source folder
    /// itself.
    /// </summary>
    private void ReplaceFiles(string sourceDir,
                                     string destinationDir,
                                     string backupDir,
                                     List<UpdateTransaction> rollbackList,
                                     string[]? ignoreFiles = null,
                                     string[]? ignoreDirs = null)
    {
        var dirName = Path.GetFileName(sourceDir);

        if (ignoreDirs != null && ignoreDirs.Any(p => p.Equals(dirName, StringComparison.OrdinalIgnoreCase)))
        {
            Log.Info(_logCat, $"Ignoring directory {dirName}");
            return;
        }

        if (!Directory.Exists(destinationDir))
        {
            Directory.CreateDirectory(destinationDir);
        }

        foreach (var filePath in Directory.GetFiles(sourceDir))
        {
            var fileName = Path.GetFileName(filePath);
            
            if (ignoreFiles != null && ignoreFiles.Any(p => p.Equals(fileName, StringComparison.OrdinalIgnoreCase)))
            {
                Log.Info(_logCat, $"Ignoring directory {dirName}");
                continue;
            }
            
            var destinationFilePath = Path.Combine(destinationDir, fileName);

            // With a backup root and a rollback list, each replacement is recorded and the old
            // file kept; otherwise the destination is overwritten with nothing to restore.
            if (!string.IsNullOrEmpty(backupDir) && rollbackList != null)
            {
                var backupFilePath = Path.Combine(backupDir, fileName);
                ReplaceFileTransaction(filePath, destinationFilePath, backupFilePath, rollbackList);
            }
            else
            {
                ReplaceFile(filePath, destinationFilePath);
            }
        }

        foreach (var dir in Directory.GetDirectories(sourceDir))
        {
            var dest = Path.Combine(destinationDir, Path.GetFileName(dir));
            string? backup = null;
            if (!string.IsNullOrEmpty(backupDir))
            {
                backup = Path.Combine(backupDir, Path.GetFileName(dir));
                // Each subfolder gets a matching backup subfolder, so backup paths mirror install
                // paths.
                CreateDir(backup);
            }
            CreateDir(dest);
            ReplaceFiles(dir, dest, backup, rollbackList, ignoreFiles, ignoreDirs);
        }
    }

    private void ReplaceFileTransaction(string source, string destination, string backup, List<UpdateTransaction> rollbackList)
    {
        // The transaction is saved before the move, so a crash between the two still leaves a
        // record. Rollback skips any entry whose backup file is missing.
        rollbackList.Add(new UpdateTransaction(destination, backup));
        LiteDbManager.Save(_appState.Updates);

        // If the destination does not exist yet (a file new in this version), nothing is moved and
        // no backup is created.
        TryMoveFile(destination, backup);

        ReplaceFile(source, destination);
    }

    private void ReplaceFile(string source, string destination)
    {
        // The version is read only for the log line.
        var fileVersion = FileVersionInfo.GetVersionInfo(source).FileVersion;
        var logString = fileVersion != null ? $"Copying file {destination} v{fileVersion}" : $"Copying file {destination}";
        Log.Info(_logCat, logString);

        // The delete is needed because File.Copy without the overwrite flag throws when the
        // destination exists.
        if (File.Exists(destination))
        {
            var destVer = FileVersionInfo.GetVersionInfo(destination).FileVersion;
            var destInfo = destVer != null ? $"{destination} v{destVer}" : $"{destination}";
            Log.Info(_logCat, $"Deleting destination file {destInfo}");
            File.Delete(destination);
        }

        File.Copy(source, destination);
    }

    /// <summary>
    /// Moves the installed file to its backup path. If the move throws, the file is copied to the
    /// backup path and the original is renamed aside, so the new file can still be written to the
    /// original name.
    /// </summary>
    private void TryMoveFile(string source, string dest)
    {
        try
        {
            if (File.Exists(source))
            {
                File.Move(source, dest);
            }
        }
        catch (Exception)
        {
            // A locked file cannot be moved. Copy it and move the original to an alternative name.
            
            Log.Info(_logCat, $"Will handle locked file {source} manually");
            File.Copy(source, dest);
            RenameLockedFile(source);
        }
    }

    /// <summary>
    /// Example: "app.dll" renamed at Unix time 1234 becomes "app.dll.1234.old".
    /// </summary>
    private void RenameLockedFile(string file) => File.Move(file, $"{file}.{DateTime.UtcNow.ToUnixTimestamp()}.old");

    /// <summary>
    /// Replays transactions in the order they were recorded. Each entry with an existing backup has
    /// its current file renamed aside and the backup copied back. A failed entry is logged and the
    /// loop moves on to the next one.
    /// </summary>
    public void RollbackFailedUpdate(string? zipFile = null)
    {
        foreach (var action in _appState.Updates.AppUpdateTransactions)
        {
            Log.Info(_logCat, $"Rolling back {action.SourceFile}");

            try
            {
                if (!File.Exists(action.BackupFile))
                {
                    Log.Info(_logCat, $"Tried to restore backup file {action.BackupFile} but it doesn't exist! Will ignore ");
                    continue;
                }
                
                if (File.Exists(action.SourceFile))
                {
                    RenameLockedFile(action.SourceFile);
                }
                
                ReplaceFile(action.BackupFile, action.SourceFile);
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex, Extensions.BN);
            }
        }

        try
        {
            if (!string.IsNullOrEmpty(zipFile))
            {
                // Deletes downloaded update so that it will be downloaded next time
                Log.Info(_logCat, "Deleting update zip");
                // Path.GetDirectoryName of the zip is the version folder, so extracted files and
                // backups are deleted with it.
                Directory.Delete(Path.GetDirectoryName(zipFile), true);
            }
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex, Extensions.BN);
        }
    }

    /// <summary>
    /// Writes name, version and version-number values under the brand's machine software key.
    /// Example: "2.5.1" writes major "2" and minor "5". A string such as "2" makes the Version
    /// constructor throw, so nothing is written.
    /// </summary>
    private void UpdateRegistryValues(string version, bool isUserInitiated)
    {
        var brandName = Brand.Config.Instance.BrandName;

        if (string.IsNullOrEmpty(brandName))
        {
            Log.Error(_logCat, $"Config brand name is empty. Expected something like {Constants.BrandName}");
            return;
        }

        Version newVersion;

        try
        {
            newVersion = new Version(version);
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex, "Could not parse new version");
            return;
        }
        
        try
        {
            var path = Path.Combine($"{Constants.LmSoftwareRegistryRoot}", brandName);
            var key = RegistryHelper.GetKeyFromPath(path, true, Extensions.BN, true);
            // A second lookup with different arguments is tried when the first returns null.
            key ??= RegistryHelper.GetKeyFromPath(path, false, Extensions.BN, true);
            
            if (key is null)
            {
                Log.Error(_logCat, "Could not find reg path {0}", path);
                return;
            }

            OnUpdateStatusChanged(isUserInitiated, 1, Ipc.Protos.SSApp.UpdateProgressStatus.UpdatingRegistry);

            var entries = new (string Name, string Value, RegistryValueKind Type)[]
            {
                (Constants.RegKeyName, brandName, RegistryValueKind.String),
                (Constants.RegKeyVersion, version, RegistryValueKind.String),
                (Constants.RegKeyNumMajor, newVersion.Major.ToString(), RegistryValueKind.String),
                (Constants.RegKeyNumMinor, newVersion.Minor.ToString(), RegistryValueKind.String),
                (Constants.RegKeyShortMajor, newVersion.Major.ToString(), RegistryValueKind.String),
                (Constants.RegKeyShortMinor, newVersion.Minor.ToString(), RegistryValueKind.String),
                ("HelpURL", Brand.Config.HelpUrl, RegistryValueKind.String),
            };
            
            // Each value is set separately, so one failure does not skip the rest.
            foreach (var e in entries)
            {
                try
                {
                    key.SetValue(e.Name, e.Value, e.Type);
                }
                catch (Exception ex)
                {
                    Log.Exception(_logCat, ex, "Could not set {0} to {1}", e.Name, e.Value);
                }
            }
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex, Extensions.BN);
        }
    }

    private void RemoveUpdateFiles(string workingDirectory, bool isUserInitiated)
    {
    }
    
    /// <summary>
    /// Deletes the update folder recursively once no rollback is needed; a failure is only logged.
    /// </summary>
    public static void RemoveUpdateFiles(string workingDirectory)
    {
        // Update is done, no rollback
        Log.Info(_logCat, $"Deleting update folder {workingDirectory}");
        
        try
        {
            Directory.Delete(workingDirectory, true);
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex, "Could not delete update folder");
        }
    }

    /// <summary>
    /// Starts the current process executable with a flag chosen by who started the update, waits
    /// five seconds, signals the service to shut down and then waits for the started process to
    /// exit. A failure to start still reaches the shutdown signal, after the manual-reboot event is
    /// raised.
    /// </summary>
    private void Relaunch(bool isUserInitiated, bool isRepair)
    {
        Log.Info(_logCat, $"Relaunching");
        OnUpdateStatusChanged(isUserInitiated, 1, Ipc.Protos.SSApp.UpdateProgressStatus.Restarting);

        Process? process = null;

        try
        {
            var uiPath = Environment.ProcessPath;
            var argString = isUserInitiated ? "--draw-attention" : "--silent";
            
            Log.Info(_logCat, $"Starting UI at {uiPath} {argString}");
            OnUpdateStatusChanged(isUserInitiated, 1, Ipc.Protos.SSApp.UpdateProgressStatus.Restarting);

            process = Process.Start(new ProcessStartInfo()
            {
                FileName = uiPath,
                Arguments = argString,
            });
        
            Log.Info(_logCat, $"Started {uiPath} {argString}");
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex, "Could not start UI");
            OnUpdatedSuccessfullyManualReboot(isUserInitiated, isRepair);
        }

        Log.Info(_logCat, $"Waiting for UI to terminate by sleeping 5s");
        // Fixed pause before the shutdown signal; it does not check whether the UI has terminated.
        Sleeper.Sleep(5000);

        Log.Info(_logCat, $"Checking termination");
        
        try
        {
            ServiceMutex.ShutdownService.Set();

            if (process != null)
            {
                Log.Info(_logCat, $"Joining on process exit");
                // Blocks with no timeout until the started process exits.
                process.WaitForExit();
            }
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex, "Could not wait for termination");
            OnUpdatedSuccessfullyManualReboot(isUserInitiated, isRepair);
        }
    }
    
    /// <summary>
    /// Rolls back from the persisted transactions without a zip path, so the version folder is
    /// kept. The finally block always marks the update finished without error and sets the updating
    /// mutex, even when rollback throws.
    /// </summary>
    public static void Repair(AppState appState)
    {
        try
        {
            Log.Info(_logCat, "Attempting automatic repair");
            ServiceMutex.AppUpdating.Reset();

            var upd = new V6AppUpdater(appState);
            upd.RollbackFailedUpdate();
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex, "Repair failed");
            throw;
        }
        finally
        {
            appState.Updates.Finish(false);
            Log.Info(_logCat, "Repair done...");
            ServiceMutex.AppUpdating.Set();
        }
    }
    
    /// <summary>
    /// Raised through the protected virtual On* methods below; with no subscribers nothing happens.
    /// </summary>
    public event UpdateStatusHandler? UpdateStatusChanged;
    public event UpdateEventHandler? UpdatedSuccessfullyManualReboot;
    public event UpdateAnalyticsReportHandler? SuccessReportBeforeRelaunch;

    protected virtual void OnUpdateStatusChanged(bool isUserInitiated, double progress, Ipc.Protos.SSApp.UpdateProgressStatus status)
    {
        UpdateStatusChanged?.Invoke(isUserInitiated, progress, status);
    }
    
    protected virtual void OnUpdatedSuccessfullyManualReboot(bool isUserInitiated, bool isRepair)
    {
        UpdatedSuccessfullyManualReboot?.Invoke(isUserInitiated, isRepair);
    }
    
    protected virtual void OnSuccessReportBeforeRelaunch(string currentAppVersion, string newAppVersion, bool isUserInitiated, bool isRepair)
    {
        SuccessReportBeforeRelaunch?.Invoke(currentAppVersion, newAppVersion, isUserInitiated, isRepair);
    }
    
    /// <summary>
    /// Replaces a leading x86 Program Files prefix with the PROGRAMFILES variable, or the
    /// ProgramFiles folder if that is unset. Example: "C:\Program Files (x86)\App" becomes
    /// "C:\Program Files\App". Paths without the prefix are returned unchanged.
    /// </summary>
    public static string ConvertX86ToX64Path(string installDirectoryPathX86)
    {
        var programFilesX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
        var programFilesX64 = Environment.GetEnvironmentVariable("PROGRAMFILES") ?? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

        if (!string.IsNullOrEmpty(programFilesX86) && installDirectoryPathX86.StartsWith(programFilesX86, StringComparison.OrdinalIgnoreCase))
        {
            var relative = installDirectoryPathX86.Substring(programFilesX86.Length);
            installDirectoryPathX86 = programFilesX64 + relative;
        }

        return installDirectoryPathX86;
    }
    
    /// <summary>
    /// Reverse of ConvertX86ToX64Path; when there is no x86 Program Files folder the input is
    /// returned unchanged.
    /// </summary>
    public static string ConvertX64ToX86Path(string installDirectoryPathX64)
    {
        var programFilesX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
        var programFilesX64 = Environment.GetEnvironmentVariable("PROGRAMFILES") ?? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        
        if (string.IsNullOrEmpty(programFilesX86))
        {
            return installDirectoryPathX64;
        }
        
        if (installDirectoryPathX64.StartsWith(programFilesX64, StringComparison.OrdinalIgnoreCase))
        {
            var relative = installDirectoryPathX64.Substring(programFilesX64.Length);
            installDirectoryPathX64 = programFilesX86 + relative;
        }

        return installDirectoryPathX64;
    }
}
