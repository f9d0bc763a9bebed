namespace SecurityService
{
    // Names the service puts into the metrics it sends (feature, event, property and error names).

    internal static class HelperMetricConst
    {
        /// <summary>
        /// Same text as HelperMetricAction.SERVICE_BOOT, once as a feature name and once as an
        /// action.
        /// </summary>
        public const string FEAT_ServiceBoot = "service-boot";
        public const string EVENT_ListeningTime = "listening-time";
        public const string PROP_parameters = "parameters";
        /// <summary>
        /// Same text as Prop_cliArgs below; both name the one property.
        /// </summary>
        public const string PROP_TAG_CLI_ARGS = "cli_args";

        public const string Prop_ParentThumbprint = "parent_thumbprint";
        public const string Prop_EditionSubType = "edition_sub_type";
        public const string Prop_cliArgs = "cli_args";
        public const string Prop_dotnetVer = "dotnet_version";
        public const string Prop_msstore = "ms_store";
        public const string Prop_ApiResponse = "api_response";

        public const string API_Rest = "rest";
        public const string Err_Api = "api-error";

        public const string Err_BadParentCert = "bad-parent-cert";
        public const string Err_BadParentCert_Msg = "parent certificate did not match";
        /// <summary>
        /// The codes are text, one per error: "1" goes with the bad parent certificate, "2" with
        /// the IPC server start; keep them distinct.
        /// </summary>
        public const string Err_BadParentCert_Code = "1";
        public const string Err_KestrelStart = "kestrel-start";
        public const string Err_KestrelStart_Msg = "ipc server did not start";
        public const string Err_KestrelStart_Code = "2";
    }

    internal static class HelperMetricAction
    {
        public const string SERVICE_BOOT = "service-boot";
    }

    internal static class CaptureLogLevel
    {
        public const string Info = "info";
    }

    internal static class MetricHelper
    {
        /// <summary>
        /// "security-service" is also the value in Feature, FeatureSetupAppType,
        /// FeatureInternalAppType and Telemetry.AppName; changing only one puts its metrics under a
        /// separate name.
        /// </summary>
        public const string METRIC_ANALYTIC_SOURCE = "security-service";
        public const string METRIC_ANALYTIC_SOURCE_AUTO = "auto";
        public const string METRIC_ANALYTIC_SOURCE_USER = "user";
        /// <summary>
        /// Capitalised, unlike the other values here.
        /// </summary>
        public const string METRIC_ANONYMOUS = "Anonymous";
        public const string METRIC_API_REQUEST_FAILED = "api-request-failed";
        public const string METRIC_POSSIBLE_BUG = "possible-bug";
        public const string METRIC_STATUS_CODE = "status_code";
        public const string METRIC_EX_TYPE = "exception_type";
        public const string METRIC_IS_SIGNING_UP = "is_signing_up";
    }

    /// <summary>
    /// Feature names of the antivirus metrics and of the streamed operations. Read through the
    /// alias Features in the files that use it.
    /// </summary>
    internal static class FeatureNames
    {
        /// <summary>
        /// Setup.AntivirusSetup below has the same member name but a different value, so the
        /// qualified path decides which one is sent.
        /// </summary>
        public const string AntivirusSetup = "antivirus-setup";

        public static class Setup
        {
            public const string AntivirusSetup = "antivirus-engine";
        }

        public static class Features
        {
            /// <summary>
            /// PascalCase, unlike the kebab-case names elsewhere, as these also serve as operation
            /// names.
            /// </summary>
            public const string Uninstall = "Uninstall";
            public const string AvRepairContinuous = "AvRepairContinuous";
            public const string OnDemandScanStart = "OnDemandScanStart";
            public const string OnDemandScanProgress = "OnDemandScanProgress";
            public const string QuarantinedItemsLoading = "QuarantinedItemsLoading";
        }
    }

    internal static class MetricKeys
    {
        public const string DoAnonymousSignup = "do_anonymous_signup";
        public const string UseTokenLogin = "use_token_login";
    }

    internal static class Feature
    {
        public const string SecurityService = "security-service";
        public const string LiteDb = "lite-db";
    }

    internal static class ErrorLevel
    {
        public const string Critical = "critical";
    }

    internal static class FeatureSetupAppType
    {
        public const string SecurityService = "security-service";
    }

    internal static class FeatureInternalAppType
    {
        public const string SecurityService = "security-service";
    }

    /// <summary>
    /// Names of the parts of the service, used as API type in metrics and in log lines.
    /// </summary>
    internal static class Component
    {
        public const string WebShieldApi = "webshield-api";
        /// <summary>
        /// Plain phrases rather than kebab-case names, since they also appear in log lines.
        /// </summary>
        public const string AppDll = "Loading the app components";
        public const string QualeraRepair = "AV engine repair";
        public const string SsRepairUi = "Repair started from the app";
    }

    /// <summary>
    /// Threat event names of the metrics.
    /// </summary>
    internal static class Events
    {
        /// <summary>
        /// Class names follow the metric fields they fill; values are snake_case.
        /// </summary>
        public static class EVENT_SCOPE
        {
            public const string feature_event = "feature_event";
        }

        public static class EVENT_VALUE
        {
            public const string threat_detected = "threat_detected";
        }

        public static class FEATURE
        {
            public const string threat_protection = "threat_protection";
        }

        public static class PRODUCT
        {
            public const string av_core = "av_core";
            public const string threat_scanner = "threat_scanner";
        }

        public static class PROPERTIES
        {
            public const string threat_type = "threat_type";
            public const string action_taken = "action_taken";
        }
    }

    internal static class Const
    {
        public static class Analytics
        {
            public const string TYPE_FATAL = "fatal";
            public const string FEATURE_APP_UPDATE = "app-update";
            public const string ERROR_APP_UPDATE_FAILURE = "app-update-failure";
            public const string ERROR_REPAIR_AV_ENGINE_SUCCEEDED = "repair-av-engine-succeeded";
            public const string FR_REPAIR_PAM_MANUAL = "repair-manual";
            public const string FR_REPAIR_PAM_POST_APP_UPDATE = "repair-post-app-update";
            public const string MONITOR_TYPE_GAME_MODE_START = "game-mode-start";
            public const string MONITOR_TYPE_GAME_MODE_END = "game-mode-end";

            public const string PROP_CURRENT_APPLICATION_VERSION = "current_application_version";
            public const string PROP_NEW_APPLICATION_VERSION = "new_application_version";
            public const string PROP_USER_INITIATED = "user_initiated";
            public const string PROP_IS_REPAIR = "is_repair";
            public const string PROP_INSTALLER_EXIT_CODE = "installer_exit_code";
            public const string PROP_REPAIR_SUCCESS = "repair_success";
            /// <summary>
            /// The unit is in the name, so values must be sent in it: weeks, minutes and gigabytes,
            /// e.g. 16 for 16 GB of RAM.
            /// </summary>
            public const string PROP_WEEKS_SINCE_PREVIOUS_INSTALL = "weeks_since_previous_install";
            public const string PROP_WEEKS_SINCE_ORIGINAL_INSTALL = "weeks_since_original_install";
            public const string PROP_INSTALLER_TOOK_MINUTES = "installer_took_minutes";
            public const string PROP_DUE_TO_POST_APP_UPDATE = "due_to_post_app_update";
            public const string PROP_LOGICAL_CPU_CORES = "logical_cpu_cores";
            public const string PROP_PHYSICAL_CPU_CORES = "physical_cpu_cores";
            public const string PROP_RAM_GB = "ram_gb";
        }
    }
}
