namespace CAASCLEAN
{
    /// <summary>
    /// Names of the marker files testers drop into the app's root folder to change the service's
    /// timings and behaviour.
    /// </summary>
    internal static class SettingsResource
    {
        public static string SpeedupPopupsFileName => "speedup_popups";
        public static string ApiNotificationIdOverrideFileName => "api_notification_id_override";
        public static string SpeedupScanScheduleFileName => "speedup_scan_schedule";
        public static string SpeedupUpdaterBackgroundTimerFileName => "speedup_updater_background_timer";
        public static string SpeedupPasswordAutoLockFileName => "speedup_password_autolock";
        public static string UpdaterTriggerFileReplaceRollbackFileName => "updater_trigger_file_replace_rollback";
        public static string InAppPurchaseFailFileName => "in_app_purchase_fail";
        public static string UpdaterSimulatePowerFailureFileName => "updater_simulate_power_failure";
        public static string UpdateOverrideFileName => "update_override";
        public static string WebShieldUrlTraceFileName => "webshield_url_trace";
    }
}
