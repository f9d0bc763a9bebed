/*
 * Builds full paths for a set of marker files by joining the application's root directory with
 * file names taken from a settings resource, and reports whether some of those files exist. Each
 * name is read once when the class is first initialized, but each path is recomputed on every
 * access, so it follows the current value of AppInfo.DirectoryRootPath. HasTestingFile maps a
 * TesterFiles value to one of these paths and returns whether that file is present.
 */
using Utilizr.Info;
using Path = System.IO.Path;

namespace SecurityService.Util;

public static class Files
{
    /// <summary>
    /// The name is fixed when the class initializes, while the matching path property below calls
    /// Path.Combine again on each read.
    /// </summary>
    public static string SpeedupPopupsFileName { get; } = CAASCLEAN.SettingsResource.SpeedupPopupsFileName;
    public static string SpeedupPopupsPath => Path.Combine(AppInfo.DirectoryRootPath, SpeedupPopupsFileName);

    /// <summary>
    /// HasTestingFile has no case for this file, or for the password auto-lock, update override or
    /// URL trace files, so callers use these paths directly.
    /// </summary>
    public static string ApiNotificationIdOverrideFileName { get; } =
        CAASCLEAN.SettingsResource.ApiNotificationIdOverrideFileName;
    public static string ApiNotificationIdOverridePath =>
        Path.Combine(AppInfo.DirectoryRootPath, ApiNotificationIdOverrideFileName);

    public static string SpeedupScanScheduleFileName { get; } =
        CAASCLEAN.SettingsResource.SpeedupScanScheduleFileName;
    public static string SpeedupScanSchedulePath => Path.Combine(AppInfo.DirectoryRootPath, SpeedupScanScheduleFileName);

    public static string SpeedupUpdaterBackgroundTimerFileName { get; } =
        CAASCLEAN.SettingsResource.SpeedupUpdaterBackgroundTimerFileName;
    public static string SpeedupUpdaterBackgroundTimerPath =>
        Path.Combine(AppInfo.DirectoryRootPath, SpeedupUpdaterBackgroundTimerFileName);

    public static string SpeedupPasswordAutoLockFileName { get; } =
        CAASCLEAN.SettingsResource.SpeedupPasswordAutoLockFileName;
    public static string SpeedupPasswordAutoLockPath => Path.Combine(AppInfo.DirectoryRootPath, SpeedupPasswordAutoLockFileName);

    public static string UpdaterTriggerFileReplaceRollbackFileName { get; } =
        CAASCLEAN.SettingsResource.UpdaterTriggerFileReplaceRollbackFileName;

    public static string UpdaterTriggerFileReplaceRollbackPath =>
        Path.Combine(AppInfo.DirectoryRootPath, UpdaterTriggerFileReplaceRollbackFileName);

    public static string InAppPurchaseFailFileName { get; } =
        CAASCLEAN.SettingsResource.InAppPurchaseFailFileName;

    public static string InAppPurchaseFailPath =>
        Path.Combine(AppInfo.DirectoryRootPath, InAppPurchaseFailFileName);

    public static string UpdaterSimulatePowerFailureFileName { get; } =
        CAASCLEAN.SettingsResource.UpdaterSimulatePowerFailureFileName;

    public static string UpdaterSimulatePowerFailurePath =>
        Path.Combine(AppInfo.DirectoryRootPath, UpdaterSimulatePowerFailureFileName);

    public static string UpdateOverrideFileName { get; } =
        CAASCLEAN.SettingsResource.UpdateOverrideFileName;

    public static string UpdateOverridePath => Path.Combine(AppInfo.DirectoryRootPath, UpdateOverrideFileName);

    public static string WebShieldUrlTraceFileName { get; } = CAASCLEAN.SettingsResource.WebShieldUrlTraceFileName;
    public static string WebShieldUrlTracePath => Path.Combine(AppInfo.DirectoryRootPath, WebShieldUrlTraceFileName);

    //tester mode

    public static bool HasTestingFile(TesterFiles fileType)
    {
        try
        {
            // Only existence is checked and file contents are ignored; for example,
            // TesterFiles.SpeedupUpdater probes the background timer file, and any value without a
            // case falls to false.
            return fileType switch
            {
                TesterFiles.SpeedupPopups => File.Exists(SpeedupPopupsPath),
                TesterFiles.SpeedupScanSchedule => File.Exists(SpeedupScanSchedulePath),
                TesterFiles.SpeedupUpdater => File.Exists(SpeedupUpdaterBackgroundTimerPath),
                TesterFiles.UpdaterRollbackFileReplace => File.Exists(UpdaterTriggerFileReplaceRollbackPath),
                TesterFiles.UpdaterSimulatePowerFailure => File.Exists(UpdaterSimulatePowerFailurePath),
                TesterFiles.InAppPurchaseFail => File.Exists(InAppPurchaseFailPath),
                _ => false,
            };
        }
        catch
        {
            // Any exception while building or probing a path is reported as a missing file, so
            // callers never see an exception from this method.
            return false;
        }
    }
}
