/*
 * Names of tester options covering popups, the scan schedule, the updater and in-app purchase
 * scenarios.
 */
namespace SecurityService.Util
{
    public enum TesterFiles
    {
        SpeedupPopups,
        SpeedupScanSchedule,
        SpeedupUpdater,
        UpdaterRollbackFileReplace,
        InAppPurchaseFail,
        UpdaterSimulatePowerFailure,
    }
}
