/*
 * Manages the antivirus engine's install, repair and uninstall by running a downloaded installer
 * executable and turning its exit codes into outcomes. DownloadAndInstall picks the installer for
 * the OS architecture. It reuses the persisted copy when its SHA-256 matches a remote checksum,
 * otherwise it downloads with retries, and then hands off to RunEngineInstaller.
 * RunEngineInstaller writes an INI config, removes legacy components and runs the installer up to
 * twice. Outcomes are persisted in Loadable<AvInstallState> (exit code, last success time,
 * broken-install and app-update flags), which IsQualeraInstalled and GetAvEngineRepairStatus read
 * back later. Repair allows one run at a time through REPAIR_LOCK and a ManualResetEvent that
 * status checks wait on, and a long-running task invokes a callback whenever a global event
 * requests engine removal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using AntivirusLibrary.Legacy;
using AntivirusLibrary.Logging;
using AntivirusLibrary.SelfProtection;
using MibeRex;
using MibeRex.Common;
using Brand;
using Ipc;
using Ipc.Protos.Antivirus;
using Utilizr;
using Utilizr.Async;
using Utilizr.Crypto;
using Utilizr.Extensions;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Network;
using Utilizr.Util;
using Utilizr.Win;
using Utilizr.Win.Extensions;
using Utilizr.Win.Threading;
using AvInstallState = AntivirusLibrary.QualeRaInstallState;

namespace AntivirusLibrary
{
    /// <summary>
    /// All members are static, so the persisted install state, the repair wait handle and the log
    /// caches are shared across every caller in the process.
    /// </summary>
    public static class QualeRaHelper
    {
        public const bool ALLOW_QUALERA_INSTALL = true;

        #region Settings

        private const string LOG_CAT = "AV-ENGINE";

        private static readonly object READ_WRITE_LOCK = new object();
        /// <summary>
        /// Makes the test-and-reset of _repairAvEngineWaitHandle in Repair atomic, so two
        /// concurrent callers cannot both see it signalled and both start a repair.
        /// </summary>
        private static readonly object REPAIR_LOCK = new object();

        private const string SERVICE_EXECUTABLE_NAME = "SecurityService";

        public const string QUALERA_INSTALLER_VERSION = "5.0.0.1";
        public const string QUALERA_DOWNLOAD_BASE_URL_PROTECTED_PROD = "https://install.vendor.example/windows/pwavsdk";
        /// <summary>
        /// Versioned download folder; each platform URL below appends an installer file name, and
        /// the checksum lookup appends ".checksum" to that full URL.
        /// </summary>
        private const string QUALERA_DOWNLOAD_BASE = QUALERA_DOWNLOAD_BASE_URL_PROTECTED_PROD + "/" + QUALERA_INSTALLER_VERSION;

        /// <summary>
        /// The last downloaded installer is kept in the app directory under this name. Every
        /// install, repair, uninstall and licence wipe runs this copy, not the file in the updates
        /// folder.
        /// </summary>
        public const string QUALERA_INSTALLER_NAME_PERSISTENT = "AvEngine.exe";

        public const string QUALERA_INSTALLER_NAME_X86 = "AVEngineX86.exe";
        public const string QUALERA_INSTALLER_NAME_X64 = "AVEngineX64.exe";
        public const string QUALERA_INSTALLER_NAME_ARM64 = "AVEngineArm64.exe";

        /// <summary>
        /// This and the next code are produced locally, never by the installer.
        /// ThrowEngineInstallExceptionOnFailureExitCode maps -1 to InstallerLaunchFailure, and -1
        /// is also the value RunEngineInstaller saves if no exit code was obtained. Repair saves -2
        /// when a failure is not a QualeRaInstallException.
        /// </summary>
        private const int QUALERA_TAV_CUSTOM_FAILED_TO_LAUNCH_INSTALLER = -1;
        private const int QUALERA_TAV_CUSTOM_UNKNOWN_ERROR = -2;

        /// <summary>
        /// Only 0 counts as plain success. IsSuccessExitCode also accepts the two restart-required
        /// codes unless told not to.
        /// </summary>
        private const int QUALERA_SETUP_PROCESS_SUCCESS = 000000; //success
        /// <summary>
        /// Not accepted by IsSuccessExitCode. IsQualeraInstalled still treats it as usable, whereas
        /// ThrowEngineInstallExceptionOnFailureExitCode throws Other for it.
        /// </summary>
        private const int QUALERA_SETUP_PROCESS_PARTIAL_SUCCESS = 100002; //partial success
        private const int QUALERA_SETUP_PROCESS_LOW_DISK_SPACE = 100003; //Low disk space detected on the system.
        private const int QUALERA_SETUP_PROCESS_RESTART_REQUIRED = 100005; //setup setupprocess finished with error (%u) reboot required
        /// <summary>
        /// RunEngineInstaller reacts to this code by retrying with /repair, provided the engine
        /// folder has files and /repair was not already in use.
        /// </summary>
        private const int QUALERA_SETUP_PROCESS_FAILED_SAME_VERSION = 100006; //same version

        /// <summary>
        /// Classified by IsErrorRebootRequiredExitCode and mapped to FailureAndRebootNeeded.
        /// Neither success check accepts it.
        /// </summary>
        private const int QUALERA_DRIVER_INSTALL_UNINSTALL_RESTART_REQUIRED = 101009; //driver install/uninstall primary error (0x%08X) reboot required

        /// <summary>
        /// Treated by IsSuccessRebootRequiredExitCode the same as 100005, so a reboot-pending
        /// uninstall counts as success for the uninstall retry loops and installer clean-up.
        /// </summary>
        public const int QUALERA_SETUP_UNINSTALL_RESTART_REQUIRED = 103003;

        /// <summary>
        /// Raised by Repair's installer callback after each installer run that returns an exit
        /// code, whatever that code is.
        /// </summary>
        public static event InstallerRanDelegate RepairAttempted;

        /// <summary>
        /// Raised by Repair when the exit code is 100005, 103003 or 101009.
        /// </summary>
        public static event InstallerRanDelegate RepairRebootNeeded;

        /// <summary>
        /// Raised by Repair only for exit code 0, because Repair calls IsSuccessExitCode with
        /// reboot-required codes excluded.
        /// </summary>
        public static event InstallerRanDelegate RepairedSuccessfully;

        /// <summary>
        /// Starts signalled, meaning no repair is running. Repair resets it while working and sets
        /// it again in its finally block; GetAvEngineRepairStatus polls it and then waits on it.
        /// </summary>
        private static ManualResetEvent _repairAvEngineWaitHandle = new ManualResetEvent(true);

        #endregion

        #region Properties

        public delegate void CheckingForUpdatesDelegate(DateTime checkedUtc);

        public delegate void DownloadedInstallerDelegate(TimeSpan downloadTime, bool didRetryDownload);

        public delegate void DownloadInstallProgressDelegate(DownloadInstallProgressState status, double statusProgress);

        public delegate void InstallerCallbackDelegate();

        /// <summary>
        /// lastSuccessfulInstall is the persisted Unix timestamp read before the run began.
        /// switchedToRepair is true when this run added /repair after a same-version exit code even
        /// though the caller did not ask for a repair.
        /// </summary>
        public delegate void InstallerRanDelegate(long lastSuccessfulInstall, TimeSpan installationTime, int exitCode, bool switchedToRepair, bool isDueToPostAppUpdate);

        public delegate void ReinstallDelegate();

        public delegate void RepairProgressDelegate(RepairAvEngineProgressState state, QualeRaInstallError error);

        public delegate void UpdaterProgressDelegate(UpdateStatus status);

        /// <summary>
        /// Stable location that DownloadAndInstall overwrites after each fresh download and
        /// CleanUpPersistentInstallerAfterUninstall deletes after a successful uninstall.
        /// </summary>
        public static string PersistentInstallerPath
        {
            get { return Path.Combine(AppInfo.AppDirectory, QUALERA_INSTALLER_NAME_PERSISTENT); }
        }

        /// <summary>
        /// where qualera-sdk-install is installed
        /// </summary>
        public static string QualeRaInstallDirectory => AppInfo.AppDirectory.TrimEnd(Path.DirectorySeparatorChar);
        public static string QualeRaDirectoryName { get; } = "SecurityService";
        /// <summary>
        /// The engine's own folder inside the install directory. Any file in it counts as the
        /// engine being present, as QualeraFilesInFolder shows.
        /// </summary>
        public static string QualeRaDirectory => Path.Combine(QualeRaInstallDirectory, QualeRaDirectoryName);

        public static string QualeRaLogDirectory => Path.Combine(QualeRaDirectory, "Logs");

        /// <summary>
        /// Lives under the expanded %PROGRAMDATA% folder, separate from QualeRaLogDirectory under
        /// the app directory.
        /// </summary>
        public static string QualeRaServiceLogDirectory => Path.Combine(Environment.ExpandEnvironmentVariables(@"%PROGRAMDATA%"), QualeRaDirectoryName, "Protected_Web_Antivirus", "Logs");

        /// <summary>
        /// These URL properties are computed once at type initialisation from the constants above,
        /// so they cannot change at runtime.
        /// </summary>
        public static string QualeRaEngineDownloadX86 { get; } = $"{QUALERA_DOWNLOAD_BASE}/{QUALERA_INSTALLER_NAME_X86}";

        public static string QualeRaEngineDownloadX64 { get; } = $"{QUALERA_DOWNLOAD_BASE}/{QUALERA_INSTALLER_NAME_X64}";
        public static string QualeRaEngineDownloadArm64 { get; } = $"{QUALERA_DOWNLOAD_BASE}/{QUALERA_INSTALLER_NAME_ARM64}";
        /// <summary>
        /// True only when the engine folder contains at least one file and the saved exit code is
        /// 0, 100005, 103003, 100002 or 100006. The first three come from IsSuccessExitCode with
        /// its default. Any exception reads as not installed.
        /// </summary>
        private static bool IsQualeraInstalled
        {
            get
            {
                try
                {
                    var qualeraFilesPresent = QualeraFilesInFolder;
                    var installerExitCode = Loadable<AvInstallState>.Instance.ExitCode;
                    var successfullyInstalledQualeRa = IsSuccessExitCode(installerExitCode) ||
                                                    installerExitCode == QUALERA_SETUP_PROCESS_PARTIAL_SUCCESS || // can still use protection
                                                    installerExitCode == QUALERA_SETUP_PROCESS_FAILED_SAME_VERSION; // can still use protection (same version already installed)
                    // Logs only when either input differs from the previous evaluation, so
                    // frequent polling does not flood the log. The first call always logs because
                    // both caches start as null.
                    if (!(_cachedExecutablesInFolder == qualeraFilesPresent && _cachedIsValidExitCode == successfullyInstalledQualeRa))
                    {
                        Log.Info(LOG_CAT, $"IsQualeraInstalled, Qualera files present: {qualeraFilesPresent}, Successfully installed: {successfullyInstalledQualeRa} (exit code {installerExitCode})");
                    }

                    _cachedExecutablesInFolder = qualeraFilesPresent;
                    _cachedIsValidExitCode = successfullyInstalledQualeRa;

                    return qualeraFilesPresent && successfullyInstalledQualeRa;
                }
                catch (Exception ex)
                {
                    Log.Exception(LOG_CAT, ex);
                    return false;
                }
            }
        }
        /// <summary>
        /// Updated only when SaveInstallerExitCodeWithTimestamp sees a success code, so after
        /// failed runs it still holds the time of the last successful one.
        /// </summary>
        public static long LastQualeRaEngineInstallerSuccessfullyExecutedUtc => Loadable<AvInstallState>.Instance.QualeRaInstallerRunUtc;

        /// <summary>
        /// Remember the last values reported by IsQualeraInstalled. They serve only to suppress
        /// repeated log lines and never affect the result.
        /// </summary>
        private static         bool? _cachedExecutablesInFolder;
        private static         bool? _cachedIsValidExitCode;

        /// <summary>
        /// Any file at all satisfies this check, not specific executables. A missing or empty
        /// folder gives false.
        /// </summary>
        private static bool QualeraFilesInFolder => Directory.Exists(QualeRaDirectory) &&
                                                 Directory.EnumerateFiles(QualeRaDirectory, "*").Any();
        /// <summary>
        /// Cleared by SaveInstallerExitCodeWithTimestamp whenever a success code is saved.
        /// </summary>
        private static bool IsQualeraRepairNeeded => Loadable<AvInstallState>.Instance.BrokenInstall;
        public  static bool AvEngineRemovedForAppUpdate => Loadable<AvInstallState>.Instance.AvEngineRemovedForAppUpdate;


        /// <summary>
        /// Each of these reads the disk and the persisted state on every access; nothing is cached
        /// except the log-suppression flags.
        /// </summary>
        public static bool IsQualeraInstalledAndRepairNeeded => IsQualeraInstalled && IsQualeraRepairNeeded;
        public static bool IsQualeraInstalledAndRepairNotNeeded => IsQualeraInstalled && !IsQualeraRepairNeeded;

        public static string LicenceFilePath => Path.Combine(AppInfo.AppDirectory, LicenceFileName);
        public static string LicenceFileName { get; } = "Avast.pwlic";

        #endregion

        #region Installer & Uninstaller

        /// <summary>
        /// Downloads the AV installer for the current platform (unless the persisted one already matches) and runs it.
        /// </summary>
        public static void DownloadAndInstall(string appVersion,
            DownloadInstallProgressDelegate progressCallback = null,
            DownloadedInstallerDelegate downloadedCallback = null,
            InstallerCallbackDelegate     beforeEngineInstallerStated     = null,
            InstallerRanDelegate          installerRanCallback = null,
            InstallerCallbackDelegate     installSwitchedToRepairCallback = null,
            int downloadRetryCount = 5, bool isRepairingEngine = false
            ,bool isPostAppUpdate = false)
        {
            Log.Info(LOG_CAT, $"DownloadAndInstall, OS architecture: {RuntimeInformation.OSArchitecture}");

            // The download lands in a per-version subfolder of the updates directory, for example
            // <updates>\<appVersion>\AVEngineX64.exe on an x64 machine. Any old file at that path
            // is deleted first.
            string fileName = FileNameForPlatform();
            string exeFolder  = Path.Combine(AppInfo.UpdatesDirectory, appVersion);
            string tempExecutablePath = Path.Combine(exeFolder, fileName);
            Log.Info(LOG_CAT, $"DownloadAndInstall, storing AV installer executable to: {tempExecutablePath}");

            // create it if needed
            if (!Directory.Exists(exeFolder)) Directory.CreateDirectory(exeFolder);

            // delete existing
            if (File.Exists(tempExecutablePath)) File.Delete(tempExecutablePath);
            // Per-chunk progress reports from the download go through this limiter. The explicit 0
            // and 1 reports around the download bypass it.
            RateLimiter progressRateLimiter = new RateLimiter(100);

            string url = UrlForPlatform();
            Log.Info(LOG_CAT, $"DownloadAndInstall, Downloading {fileName} ...");
            progressCallback?.Invoke(DownloadInstallProgressState.DownloadingEngine, 0);

            // The persisted installer is reused only if its SHA-256 string exactly equals the text
            // body served at "<url>.checksum". Any difference, including case or trailing
            // whitespace, forces a download.
            bool installerAlreadyMatchesDownload = false;
            // Any failure here (unreadable file, network error, missing checksum) leaves the flag
            // false, so the method falls back to downloading rather than aborting.
            try
            {
                if (File.Exists(PersistentInstallerPath))
                {
                    Log.Info(LOG_CAT, "DownloadAndInstall, installer exists on disk, verifying its checksum");
                    using FileStream persistentFileHandle = new FileStream(PersistentInstallerPath, FileMode.Open);
                    string            localChecksum           = Hash.SHA256(persistentFileHandle);
                    using HttpClient  client                  = new HttpClient();
                    using Stream      s                       = client.GetStreamAsync($"{url}.checksum").Result;
                    using StreamReader reader                  = new StreamReader(s);
                    string            databaseChecksum        = reader.ReadToEnd();
                    Log.Info(LOG_CAT, $"DownloadAndInstall, file installer present, local checksum: {localChecksum}, remote checksum: {databaseChecksum}");
                    installerAlreadyMatchesDownload = localChecksum == databaseChecksum;
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LOG_CAT, ex, "DownloadAndInstall, checking checksums failed, we will still continue it failed.");
            }

            // When the persisted copy matches, nothing is written to the temp path. The installer
            // still runs from PersistentInstallerPath.
            if (installerAlreadyMatchesDownload)
            {
                // installer already present
                progressCallback?.Invoke(DownloadInstallProgressState.DownloadingEngine, 1);
            }
            else
            {
                // download the file
                DateTime downloadSart = DateTime.UtcNow;
                bool     retriedDownload = false;
                int      attempt = 0;
                // attempt counts consecutive failures and is reset whenever a progress report
                // arrives, so a download that made progress gets a fresh budget. With
                // downloadRetryCount 5 the waits after failures are 1, 2, 3 and 4 seconds, and the
                // fifth consecutive failure rethrows.
                while (true)
                {
                    try
                    {
                        NetUtil.DownloadFileAsync(url, tempExecutablePath,
                            (progress, read, totalSize) =>
                            {
                                attempt = 0; //reset download retry count
                                progressRateLimiter.ExecuteActionDrop(() =>
                                {
                                    // A totalSize of 0 makes this double division yield infinity
                                    // or NaN rather than throw, and that value is passed to the
                                    // callback.
                                    double p = (double)read / totalSize;
                                    progressCallback?.Invoke(DownloadInstallProgressState.DownloadingEngine, p);
                                });
                            }).Wait(); //wait for the download to complete
                        progressCallback?.Invoke(DownloadInstallProgressState.DownloadingEngine, 1);

                        Log.Info(LOG_CAT, $"DownloadAndInstall, finished downloading {fileName}");
                        break;
                    }
                    catch (Exception ex)
                    {
                        // Once any attempt fails this stays true, even if a later attempt
                        // succeeds, and is reported to downloadedCallback.
                        retriedDownload = true;
                        // Connectivity is checked after every failure but only matters on the last
                        // attempt, where it decides between a NoInternet exception and rethrowing
                        // the original.
                        bool haveWorkingInternetConnection = NetworkHelper.HasWorkingInternetConnection();
                        Log.Info(LOG_CAT, $"DownloadAndInstall, have working internet connection {haveWorkingInternetConnection}, attempt {attempt} failed");
                        if (++attempt >= downloadRetryCount)
                        {
                            if (!haveWorkingInternetConnection)
                            {
                                throw new QualeRaInstallException(QualeRaInstallError.NoInternet, innerException: ex);
                            }

                            // Rethrows the original exception unchanged; coming through Task.Wait
                            // it is typically an AggregateException wrapping the download error.
                            throw;
                        }

                        Sleeper.Sleep(1000 * attempt);
                    }
                }

                if (downloadedCallback != null)
                {
                    // The elapsed time includes failed attempts and the back-off sleeps, since
                    // downloadSart is taken before the loop.
                    downloadedCallback.Invoke(DateTime.UtcNow - downloadSart, retriedDownload);
                }

                Log.Info(LOG_CAT, "DownloadAndInstall, copying the downloaded installer to the persistent location for reuse ...");
                // update the installer to the newly downloaded so future invocations use the new one
                File.Copy(tempExecutablePath, PersistentInstallerPath, true);

                Log.Info(LOG_CAT, "DownloadAndInstall, Persist installer");
            }

            // Installer failures propagate out of here, so the final Done progress report is made
            // only when installation did not throw.
            RunEngineInstaller(isRepairingEngine, progressCallback, beforeEngineInstallerStated, installerRanCallback, installSwitchedToRepairCallback, isPostAppUpdate);

            progressCallback?.Invoke(DownloadInstallProgressState.Done, 1);
        }

        /// <summary>
        /// Writes the installer config, tries to remove the legacy components and then runs the
        /// persisted installer at most twice. Every exit code is persisted, and the caller's
        /// callback sees it before it is converted into a QualeRaInstallException.
        /// </summary>
        private static void RunEngineInstaller(bool forceRepair = false
            ,DownloadInstallProgressDelegate progressCallback = null,
            InstallerCallbackDelegate        beforeEngineInstallerStated     = null,
            InstallerRanDelegate             installerRanCallback    = null,
            InstallerCallbackDelegate        switchedToRepairCallback = null,
            bool                             isPostAppUpdate = false)
        {
            string pwSdkDir            = AppInfo.AppDirectory;
            string pwSdkExecutable     = Path.Combine(pwSdkDir, Config.GuiExecutableName);
            // Despite the variable name, this is the INI file that GenerateIniConfig writes and
            // the installer receives through /cfg.
            string avAppExecutablePath = Path.Combine(pwSdkDir, "avast.config.ini");

            Log.Info(LOG_CAT, "RunEngineInstaller, creating the installer configuration file ...");
            GenerateIniConfig(avAppExecutablePath);

            Log.Info(LOG_CAT, "RunEngineInstaller, verifying installer configuration file ...");
            // Stops before any legacy uninstall or installer run if the config file was not
            // produced.
            if (!File.Exists(avAppExecutablePath))
            {
                throw new QualeRaInstallException(QualeRaInstallError.InstallerNotDownloaded, 
                    message: $"QualeRaHelper: installer {avAppExecutablePath} does not exist");
            }

            // We try to uninstall av and web shield (the 2 legacy solutions)
            try
            {
                // Both uninstallers share one try, so if the first throws the second is skipped.
                // Either way the failure is only logged and installation continues.
                SavapiUninstaller.Uninstall(progressCallback);
                WebshieldFilterUninstaller.Uninstall(progressCallback);
            } 
            catch (Exception ex)
            {
                Log.Exception(LOG_CAT, ex, "QualeRaHelper: RunEngineInstaller: Could not success run Av or Edge Shield uninstallation");
            }

            const int retryAttempts = 2;

            // forceRepairBool is the mutable copy that can flip to true after a same-version exit
            // code, so the next attempt adds /repair. forceRepair keeps the caller's value so
            // switchedToRepair can be computed.
            var forceRepairBool = forceRepair;
            var arguments = new List<string>()
            {
                $"/folder={QualeRaInstallDirectory}", //installation location
                "/silent",
                $"/cfg={avAppExecutablePath}",
                $"/debuglog={Path.Combine(AppInfo.LogDirectory, "avengine_install.log")}"
            };

            if (forceRepair) arguments.Add("/repair");

            if (progressCallback != null) progressCallback.Invoke(DownloadInstallProgressState.InstallingEngine, 1);

            // Read before the loop so the callback reports the previous successful install, not a
            // timestamp written by this run.
            var previousSuccessfulInstall = LastQualeRaEngineInstallerSuccessfullyExecutedUtc;
            for (int i = 0; i < retryAttempts; i++)
            {
                // The Contains check stops /repair from being added twice when the caller already
                // forced a repair.
                if (forceRepairBool && !arguments.Contains("/repair"))
                {
                    arguments.Add("/repair"); //repair av in cased the version has not changed but it is broken
                }

                // Stays -1 if beforeEngineInstallerStated or the installer launch throws before a
                // code is returned, and that -1 is what gets saved if this was the last attempt.
                int exitCode = -1;
                try
                {
                    beforeEngineInstallerStated?.Invoke();

                    var start = DateTime.UtcNow;
                    exitCode = RunBinaryWithLogging(QUALERA_INSTALLER_NAME_PERSISTENT, AppInfo.AppDirectory, arguments.ToArray());
                    // Saved before the callback and the classification below, so the persisted
                    // state reflects this run even if either of them throws.
                    SaveInstallerExitCodeWithTimestamp(exitCode);
                    var switchedToRepair = !forceRepair && forceRepairBool;
                    if (installerRanCallback != null) installerRanCallback.Invoke(previousSuccessfulInstall, DateTime.UtcNow - start, exitCode, switchedToRepair, isPostAppUpdate);
                    // Returns normally only for exit code 0; every other code, reboot-required
                    // ones included, throws into the catch below.
                    QualeRaHelper.ThrowEngineInstallExceptionOnFailureExitCode(exitCode);
                    break;
                }
                catch (Exception ex)
                {
                    var pwInstallEx = ex as QualeRaInstallException;
                    if (pwInstallEx != null)
                    {
                        // These three outcomes are rethrown at once without a second attempt.
                        if (pwInstallEx.Error == QualeRaInstallError.InstallerLaunchFailure) throw;
                        if (pwInstallEx.Error == QualeRaInstallError.FailureAndRebootNeeded) throw;
                        if (pwInstallEx.Error == QualeRaInstallError.SuccessButRebootNeeded) throw;
                        // For a same-version result, the method rethrows if /repair was already in
                        // use. Otherwise it switches to repair only when the engine folder holds
                        // files; with an empty folder the second attempt repeats the same
                        // arguments.
                        if (pwInstallEx.ExitCode == QUALERA_SETUP_PROCESS_FAILED_SAME_VERSION
                        )
                        {
                            if (forceRepairBool) throw;

                            if (QualeraFilesInFolder)
                            {
                                forceRepairBool = true;
                                if (switchedToRepairCallback != null) switchedToRepairCallback.Invoke();
                            }
                        }
                    }

                    // With two attempts, i = 0 gives retry true and the loop runs again; i = 1
                    // gives false, so the exit code is saved and the exception rethrown.
                    bool retry = i + 1 < retryAttempts;
                    Log.Exception(LOG_CAT, ex, $"Run installer attempt {i + 1} failed will retry ({retry})");
                    if (!retry)
                    {
                        SaveInstallerExitCodeWithTimestamp(exitCode); //Still consider it a fail and let the uninstaller run down the line
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// The checks run in a fixed order: -1, success-with-reboot (100005, 103003),
        /// failure-with-reboot (101009), same version, low disk, then any other non-zero code. Only
        /// 0 returns normally, and only 0 passes false to UpdateBrokenInstallState. Partial success
        /// (100002), for example, falls through to the catch-all Other.
        /// </summary>
        public static void ThrowEngineInstallExceptionOnFailureExitCode(int exitCode)
        {
            if (exitCode == QUALERA_TAV_CUSTOM_FAILED_TO_LAUNCH_INSTALLER)
            {
                Log.Info(LOG_CAT, "QualeRaHelper: Installer exit code: -1");
                throw new QualeRaInstallException(QualeRaInstallError.InstallerLaunchFailure, exitCode);
            }

            if (IsSuccessRebootRequiredExitCode(exitCode))
            {
                Log.Info(LOG_CAT, "QualeRaHelper: QUALERA_SETUP_PROCESS_RESTART_REQUIRED 100005");
                QualeRaRepairer.UpdateBrokenInstallState(true);
                throw new QualeRaInstallException(QualeRaInstallError.SuccessButRebootNeeded, exitCode);
            }

            if (IsErrorRebootRequiredExitCode(exitCode))
            {
                Log.Info(LOG_CAT, "QualeRaHelper: QUALERA_DRIVER_INSTALL_UNINSTALL_RESTART_REQUIRED 101009");
                QualeRaRepairer.UpdateBrokenInstallState(true);
                throw new QualeRaInstallException(QualeRaInstallError.FailureAndRebootNeeded, exitCode);
            }
            
            if (exitCode == QUALERA_SETUP_PROCESS_FAILED_SAME_VERSION)
            {
                // Reads IsQualeraInstalled here only for logging; that read can itself log if the
                // cached inputs changed.
                Log.Info(LOG_CAT, $"QualeRaHelper: Was already installed: {IsQualeraInstalled}");
                Log.Info(LOG_CAT, "QualeRaHelper: Exit code: 100006 \"Same version installed , repair required\"");
                throw new QualeRaInstallException(QualeRaInstallError.Other,
                    exitCode);
            }

            if (exitCode == QUALERA_SETUP_PROCESS_LOW_DISK_SPACE)
            {
                Log.Info(LOG_CAT, $"QualeRaHelper: Exit code: {QUALERA_SETUP_PROCESS_LOW_DISK_SPACE} low disk space");
                throw new QualeRaInstallException(QualeRaInstallError.NotEnoughDiskSpace,
                    exitCode);
            }

            if (exitCode != QUALERA_SETUP_PROCESS_SUCCESS)
            {
                Log.Info(LOG_CAT, $"QualeRaHelper: Exit code: {exitCode}");
                // something else went wrong
                throw new QualeRaInstallException(QualeRaInstallError.Other,
                    exitCode,
                    $"{QUALERA_INSTALLER_NAME_PERSISTENT} exit code: {exitCode}");
            }
            else
            {
                QualeRaRepairer.UpdateBrokenInstallState(false);
            }
        }

        /// <summary>
        /// Persists whether the engine was removed for an app update. The flag is cleared
        /// automatically when SaveInstallerExitCodeWithTimestamp records a success code. Save
        /// errors are logged and not rethrown.
        /// </summary>
        public static void FlagAppUpdate(bool appUpdateInProgress)
        {
            try
            {
                Loadable<AvInstallState>.Instance.AvEngineRemovedForAppUpdate = appUpdateInProgress;
                Loadable<AvInstallState>.SaveInstance();
            }
            catch (Exception ex)
            {
                Log.Exception(LOG_CAT, ex, $"SaveAvEngineRemovedForAppUpdate");
            }
        }

        /// <summary>
        /// Always stores the exit code. Only on a success code (0, 100005 or 103003) does it also
        /// clear the app-update flag, stamp the run time as a Unix timestamp and clear
        /// BrokenInstall. A failed save is only logged.
        /// </summary>
        private static void SaveInstallerExitCodeWithTimestamp(int exitCode)
        {
            try
            {
                Loadable<AvInstallState>.Instance.ExitCode = exitCode;

                if (IsSuccessExitCode(exitCode))
                {
                    Loadable<AvInstallState>.Instance.AvEngineRemovedForAppUpdate = false;
                    Loadable<AvInstallState>.Instance.QualeRaInstallerRunUtc = DateTime.UtcNow.ToUnixTimestamp();
                    Loadable<AvInstallState>.Instance.BrokenInstall = false;
                }

                Loadable<AvInstallState>.SaveInstance();
            }
            catch (Exception ex)
            {
                Log.Exception(LOG_CAT, ex, $"QualeRaHelper: SaveInstallerExitCodeWithTimestamp({exitCode}), (broken install: {Loadable<AvInstallState>.Instance.BrokenInstall})");
            }
        }

        /// <summary>
        /// Runs a forced repair install, with at most one repair at a time. A second caller returns
        /// immediately, and all failures are swallowed after their exit code is saved.
        /// </summary>
        public static void Repair(bool isDueToAppUpdate = false)
        {
            bool repairStarted = false;
            try
            {
                Log.Info(LOG_CAT, $"QualeRaHelper: RepairAvEngine {nameof(isDueToAppUpdate)}={isDueToAppUpdate}");

                lock (REPAIR_LOCK)
                {
                    // A zero-timeout check that does not block. False means the handle is reset,
                    // so another repair is still running.
                    if (!_repairAvEngineWaitHandle.SafeWaitOne(0))
                    {
                        Log.Info(LOG_CAT, "QualeRaHelper: RepairAvEngine attempt aborted, installation already in progress.");
                        return;
                    }

                    Log.Info(LOG_CAT, "QualeRaHelper: RepairAvEngine repair starting ");
                    _repairAvEngineWaitHandle.Reset();
                    // Only the caller that reset the handle sets it again in finally; a caller
                    // that aborted above leaves it alone.
                    repairStarted = true;
                }

                // The positional arguments are: no progress, download or pre-install callbacks;
                // the repair callback below; no switched-to-repair callback; 5 download retries;
                // isRepairingEngine true, so /repair is passed from the first attempt; then the
                // app-update flag.
                DownloadAndInstall(
                    Brand.SSAppVersion.VERSION_STRING,
                    null, null, null
                    , (lastSuccessfulInstallTimestampUtc, installationTime, exitCode, switchedToRepair, isDueToPostAppUpdate) =>
                    {
                        Log.Info(LOG_CAT, $"QualeRaHelper: RepairAvEngine installer finished, last successful install: {lastSuccessfulInstallTimestampUtc}, elapsed: {installationTime}, exit code: {exitCode}, {nameof(isDueToPostAppUpdate)}: {isDueToPostAppUpdate}");
                        RepairAttempted?.Invoke(lastSuccessfulInstallTimestampUtc, installationTime, exitCode, switchedToRepair, isDueToPostAppUpdate);
                        if (IsSuccessRebootRequiredExitCode(exitCode) || IsErrorRebootRequiredExitCode(exitCode))
                        {
                            Log.Info(LOG_CAT, $"QualeRaHelper: RepairAvEngine installer finished with reboot needed exit code: {exitCode}");
                            RepairRebootNeeded?.Invoke(lastSuccessfulInstallTimestampUtc, installationTime, exitCode, switchedToRepair, isDueToPostAppUpdate);
                        }

                        // Passing false excludes reboot-required codes, so 100005 and 103003 raise
                        // only RepairRebootNeeded, not RepairedSuccessfully.
                        if (IsSuccessExitCode(exitCode, false))
                        {
                            Log.Info(LOG_CAT, $"QualeRaHelper: RepairAvEngine installer finished with success exit code: {exitCode}");
                            RepairedSuccessfully?.Invoke(lastSuccessfulInstallTimestampUtc, installationTime, exitCode, switchedToRepair, isDueToPostAppUpdate);
                        }
                    },
                    null, 5, true, isDueToAppUpdate
                );
            }
            catch (Exception ex)
            {
                // Overwrites what RunEngineInstaller saved with the exception's exit code, or with
                // -2 when the exception is not a QualeRaInstallException, such as a raw download
                // error.
                Log.Exception(LOG_CAT, ex, $"QualeRaHelper: RepairAvEngine failed with {nameof(QualeRaInstallException)}");
                int? exitCode = null;
                if (ex is QualeRaInstallException qualeRaEx) exitCode = qualeRaEx.ExitCode;
                SaveInstallerExitCodeWithTimestamp(exitCode ?? QUALERA_TAV_CUSTOM_UNKNOWN_ERROR);
            }
            finally
            {
                if (repairStarted)
                {
                    Log.Info(LOG_CAT, "QualeRaHelper: RepairAvEngine repair done signal ");
                    _repairAvEngineWaitHandle.Set();
                }
            }
        }

        /// <summary>
        /// Reports RepairRunning once if a repair is in progress and then blocks until Repair
        /// signals the handle. It then re-runs the saved exit code through
        /// ThrowEngineInstallExceptionOnFailureExitCode, which repeats its broken-install updates,
        /// and reports RepairCheckFinished with NoError or the mapped error. Exceptions never leave
        /// this method.
        /// </summary>
        public static void GetAvEngineRepairStatus(RepairProgressDelegate progressDelegate)
        {
            try
            {
                if (!_repairAvEngineWaitHandle.SafeWaitOne(0))
                {
                    // Inform UI that the installation is in progress
                    progressDelegate?.Invoke(RepairAvEngineProgressState.RepairRunning, QualeRaInstallError.NoError);
                    Log.Info(LOG_CAT, $"QualeRaRepairer: repair already in progress - waiting till finish");
                    _repairAvEngineWaitHandle.SafeWaitOne();
                }

                int exitCode = Loadable<AvInstallState>.Instance.ExitCode;
                Log.Info(LOG_CAT, $"QualeRaRepairer: reading last saved installation {exitCode}");

                QualeRaHelper.ThrowEngineInstallExceptionOnFailureExitCode(exitCode);

                progressDelegate?.Invoke(RepairAvEngineProgressState.RepairCheckFinished, QualeRaInstallError.NoError);
            }
            catch (QualeRaInstallException ex)
            {
                Log.Exception(LOG_CAT, ex);
                progressDelegate?.Invoke(RepairAvEngineProgressState.RepairCheckFinished, ex.Error);
            }
            catch (Exception ex)
            {
                Log.Exception(LOG_CAT, ex);
                progressDelegate?.Invoke(RepairAvEngineProgressState.RepairCheckFinished, QualeRaInstallError.Other);
            }
        }

        /// <summary>
        /// Disables self-protection, then asks the engine over IPC to start its uninstaller. The
        /// returned value is used as a process id, and anything below 1 throws. It waits for that
        /// process and deletes the persisted installer only if the process's exit code counts as
        /// success.
        /// </summary>
        public static void UninstallIpc(AVClient avClient, bool retainSettings = true, bool keepCurrentEngineInstallerOnDisk = false)
        {
            SelfProtectionLib.DisableProtectionUntilReboot();
            using AvEngineControl avLocalControl = new AvEngineControl(avClient, AvLoggerFactory.GetLogger<AvEngineControl>());
            Log.Info(LOG_CAT, $"QualeRaHelper: Trying UninstallCli ...");
            var exitCode = avLocalControl.InvokeUninstall(retainSettings);
            if (exitCode < 1)
            {
                throw new Exception("Uninstall process failed to begin");
            }
            else
            {
                Log.Info(LOG_CAT, $"QualeRaHelper: UninstallCli, waiting for process {exitCode} to exit ...");
                // The wait result is the uninstaller's exit code, so 0, 100005 or 103003 lets the
                // clean-up delete the persisted installer.
                var processWaitExitCode = ProcessEx.SafeWaitForExit((uint)exitCode);
                Log.Info(LOG_CAT, $"QualeRaHelper: UninstallCli, process {exitCode} exited with exit code: {processWaitExitCode}");
                CleanUpPersistentInstallerAfterUninstall(processWaitExitCode, keepCurrentEngineInstallerOnDisk);
            }
        }

        /// <summary>
        /// Returns 0 without touching self-protection, leaving the out value null, when the engine
        /// folder is missing or empty. Otherwise it runs the persisted installer in uninstall mode
        /// up to 3 times, stopping at the first success code, and returns the last exit code.
        /// </summary>
        public static int UninstallCli(bool keepEngineDataAfterUninstall, bool keepCurrentAvEngineInstallerOnDisk, out bool? successfullyDisabledSelfProtection)
        {
            successfullyDisabledSelfProtection = null;
            if (!  QualeraFilesInFolder)
            {
                Log.Info(LOG_CAT, "Data missing no uninstall is needed");
                return 0;
            }

            successfullyDisabledSelfProtection = SelfProtectionLib.DisableProtectionUntilReboot();
            int exitCode = 0;
            for (int i = 0; i < 3; i++)
            {
                Log.Info(LOG_CAT, $"QualeRaHelper: Trying UninstallCli ... attempt: {i + 1}");
                List<string> uninstallArgs1 = new List<string>()
                {
                    keepEngineDataAfterUninstall ? "/dataremove=0" : "/dataremove=1",
                    "/silent",
                    $"/folder={QualeRaInstallDirectory}",
                    $"/debuglog={Path.Combine(AppInfo.LogDirectory, "avengine_uninstall.log")}",
                };

                exitCode = RunBinaryWithLogging(QUALERA_INSTALLER_NAME_PERSISTENT, AppInfo.AppDirectory, uninstallArgs1.ToArray());
                if (QualeRaHelper.IsSuccessExitCode(exitCode)) break;
            }

            CleanUpPersistentInstallerAfterUninstall(exitCode, keepCurrentAvEngineInstallerOnDisk);
            return exitCode;
        }

        /// <summary>
        /// Same pattern as UninstallCli but with /licwipe. It returns 0 when there are no engine
        /// files, otherwise the exit code of the first successful run or of the third failed one.
        /// </summary>
        public static int WipeLicence()
        {
            if (!QualeraFilesInFolder)
            {
                Log.Info(LOG_CAT, "Data missing no licence wipe is needed ");
                return 0;
            }

            int exitCode = -1;
            for (int i = 0; i < 3; i++)
            {
                Log.Info(LOG_CAT, $"QualeRaHelper: Trying WipeLicence ... attempt: {i + 1}");
                List<string> args = new List<string>()
                {
                    "/licwipe",
                    "/silent",
                    $"/folder={QualeRaInstallDirectory}",
                    $"/debuglog={Path.Combine(AppInfo.LogDirectory, "avengine_licwipe.log")}"
                };

                exitCode = RunBinaryWithLogging(QUALERA_INSTALLER_NAME_PERSISTENT, AppInfo.AppDirectory, args.ToArray());

                if (QualeRaHelper.IsSuccessExitCode(exitCode)) break;
            }

            return exitCode;
        }

        /// <summary>
        /// Deletes the persisted installer only after a successful uninstall (reboot-required codes
        /// count) when the caller did not ask to keep it. Once it is gone, the next
        /// DownloadAndInstall skips the checksum comparison and downloads fresh. Delete errors are
        /// only logged.
        /// </summary>
        private static void CleanUpPersistentInstallerAfterUninstall(int exitCode, bool keepCurrentEngineInstallerOnDisk)
        {
            if (QualeRaHelper.IsSuccessExitCode(exitCode) && !keepCurrentEngineInstallerOnDisk)
            {
                try
                {
                    if (File.Exists(PersistentInstallerPath))
                    {
                        File.Delete(PersistentInstallerPath);
                        Log.Info(LOG_CAT, $"QualeRaHelper: CleanUpPersistentInstallerAfterUninstall, Deleted persistent installer {PersistentInstallerPath}");
                    }
                }
                catch (Exception ex)
                {
                    Log.Exception(LOG_CAT, ex);
                }
            }
        }

        /// <summary>
        /// Throws ArgumentException for an empty name or folder. It then runs the executable
        /// through Shell.Exec, logs its stdout and stderr when non-empty, and returns the raw exit
        /// code for the caller to classify.
        /// </summary>
        private static int RunBinaryWithLogging(string exeName, string exeFolder, params string[] args)
        {
            if (string.IsNullOrEmpty(exeName)) throw new ArgumentException($"{nameof(exeName)} must be defined");
            if (string.IsNullOrEmpty(exeFolder)) throw new ArgumentException($"{nameof(exeFolder)} must be defined");

            string exePath = Path.Combine(exeFolder, exeName);
            Log.Info(LOG_CAT,$"RunBinaryWithLogging, Running {exeName} {string.Join(@" ", args)}, in folder {exeFolder}");
            var result = Shell.Exec(exePath, args: args);
            Log.Info(LOG_CAT, $"{exeName} exit code: {result.ExitCode}");

            if (!string.IsNullOrEmpty(result.ErrorOutput))
            {
                Log.Info(LOG_CAT, $"{exeName} error output: {result.ErrorOutput}");
            }

            if (!string.IsNullOrEmpty(result.Output))
            {
                Log.Info(LOG_CAT, $"{exeName} output: {result.Output}");
            }

            return result.ExitCode;
        }

        #endregion

        #region Advanced install

        /// <summary>
        /// For example, 0 gives true; 100005 or 103003 give true by default but false with
        /// rebootRequiredIsSuccess false; 101009 and 100002 give false either way.
        /// </summary>
        public static bool IsSuccessExitCode(int exitCode, bool rebootRequiredIsSuccess = true)
        {
            if (exitCode == QUALERA_SETUP_PROCESS_SUCCESS)
            {
                return true;
            }

            if (rebootRequiredIsSuccess && IsSuccessRebootRequiredExitCode(exitCode))
            {
                return true;
            }
            
            return false;
        }

        public static bool IsSuccessRebootRequiredExitCode(int exitCode)
        {
            if (exitCode == QUALERA_SETUP_PROCESS_RESTART_REQUIRED)
            {
                return true;
            }

            if (exitCode == QUALERA_SETUP_UNINSTALL_RESTART_REQUIRED)
            {
                return true;
            }

            return false;
        }
        
        public static bool IsErrorRebootRequiredExitCode(int exitCode)
        {

            if (exitCode == QUALERA_DRIVER_INSTALL_UNINSTALL_RESTART_REQUIRED)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any architecture other than X86 and Arm64, including Arm, falls back to the x64
        /// installer.
        /// </summary>
        private static string FileNameForPlatform()
        {
            switch (RuntimeInformation.OSArchitecture)
            {
                case Architecture.X86: return QUALERA_INSTALLER_NAME_X86;
                case Architecture.Arm64: return QUALERA_INSTALLER_NAME_ARM64;
                default: return QUALERA_INSTALLER_NAME_X64;
            }
        }

        /// <summary>
        /// Must stay aligned with FileNameForPlatform, since each case's URL ends in the same file
        /// name that is used locally.
        /// </summary>
        private static string UrlForPlatform()
        {
            switch (RuntimeInformation.OSArchitecture)
            {
                case Architecture.X86: return QualeRaEngineDownloadX86;
                case Architecture.Arm64: return QualeRaEngineDownloadArm64;
                default: return QualeRaEngineDownloadX64;
            }
        }

        /// <summary>
        /// Builds the installer's INI from paths in the app directory, the engine folder and the
        /// data directory plus brand values from Config. It overwrites configLocation on every call
        /// and logs the full text.
        /// </summary>
        private static void GenerateIniConfig(string configLocation)
        {
            string avastOriginalIni = Path.Combine(AppInfo.AppDirectory, "avast.original.ini");
            
            string avastOverrideIni = Path.Combine(AppInfo.AppDirectory, $"{Loadable<Config>.Instance.BrandName }.ini");
            
            string avastPorductIni  = Path.Combine(AppInfo.AppDirectory, "avast.product.ini");
            
            string avastSpecIni     = Path.Combine(AppInfo.AppDirectory, "avast.original.ini");
            
            string avastVersionIni  = Path.Combine(AppInfo.AppDirectory, "avast.original.ini");
            
            string snxhkSyersPath   = Path.Combine(AppInfo.AppDirectory, "snxhk.sys");
            
            string avProxyPluginIn1 = Path.Combine(QualeRaDirectory, "AvProxyPluginInternal.sql");
            
            string avProxyPluginIn2 = Path.Combine(AppInfo.DataDirectory, "AvProxyPluginInternal.sql");
            string productName = Loadable<Config>.Instance.BrandDisplayName;
            string productShortName = Path.Combine(AppInfo.AppDirectory, $"{Loadable<Config>.Instance.BrandName}.ini");
            // Verbatim interpolated string: the continuation lines must stay unindented, because
            // any leading whitespace would become part of the INI keys.
            var configString = $@"[LINK]
INTERNAL_CONFIG={avastOriginalIni}
OVERRIDE_CONFIG={avastOverrideIni}
[PRODUCT]
INTERNAL_CONFIG={avastPorductIni}
[SPEC]
SPEC_CONFIG={avastSpecIni}
[VERSION]
VERSION_CONFIG={avastVersionIni}
[SNXHKD]
SNXHKD_SYS={snxhkSyersPath}
[PLUGIN1]
NAME=avast_proxy_plugin_1
CONTENT={avProxyPluginIn1}
[PLUGIN2]
NAME=avast_proxy_plugin_2
CONTENT={avProxyPluginIn2}
[BRAND]
NOTIFICATION_TITLE={productName}
NOTIFICATION_ICON={productShortName}";

            Log.Info(LOG_CAT, $"Config: {configString}");
            File.WriteAllText(configLocation, configString);
        }
        
        #endregion

        #region Uninstall Request

        /// <summary>
        /// Starts a long-running background loop that invokes callback each time engineRemover is
        /// signalled. Exceptions from the wait or the callback are logged and the loop continues.
        /// The loop has no exit or cancellation, and how often callback repeats for one signal
        /// depends on how GlobalEventWaitHandle resets.
        /// </summary>
        public static void ListenForUninstallRequest(GlobalEventWaitHandle engineRemover, Action callback)
        {
            Task task = new Task(() =>
            {
                while (true)
                {
                    try
                    {
                        engineRemover.SafeWaitOne();
                        Log.Info(LOG_CAT, $"ListenForUninstallRequest: engine removal requested");
                        try
                        {
                            callback();
                        }
                        catch (Exception ex)
                        {
                            Log.Exception(LOG_CAT, ex);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(LOG_CAT, ex);
                    }
                }
            }, TaskCreationOptions.LongRunning);
            // The task is constructed with new Task, so it must be started explicitly. It is
            // neither returned nor awaited, so callers cannot observe or stop it.
            task.Start();
        }

        #endregion
    }
}
