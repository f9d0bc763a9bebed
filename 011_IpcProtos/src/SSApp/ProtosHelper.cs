/*
 * Declares enums whose members each carry an OriginalName attribute from
 * Google.Protobuf.Reflection, which ties the C# member to its name in the proto definition. The
 * protobuf library uses those names when it maps names to numbers in text forms such as JSON,
 * while binary messages carry only the number. Several enums give two members the same number; the
 * member marked PreferredAlias = false is an alias, and the other member's name is the one the
 * library prefers when writing that value. No code runs here; the types only supply value sets for
 * the messages that reference them.
 */
using Google.Protobuf.Reflection;

namespace Ipc.Protos.SSApp
{
    /// <summary>
    /// Update steps as numbers. No member has 17, and 12 has two names: AlreadyUpTodate is the
    /// preferred one and UpdatedComplete is its alias.
    /// </summary>
    public enum UpdateProgressStatus
    {
        [OriginalName("UNKNOWN_UPDATE_STATE")]
        UnknownUpdateState = 0,
        [OriginalName("CONNECTING_TO_SERVER")]
        ConnectingToServer = 1,
        [OriginalName("DOWNLOAD_UPDATE_PACKAGE")]
        DownloadUpdatePackage = 2,
        [OriginalName("EXTRACTING_UPDATE_PACKAGE")]
        ExtractingUpdatePackage = 3,
        [OriginalName("DOWNLOAD_SDK_PACKAGE")]
        DownloadSdkPackage = 4,
        [OriginalName("EXTRACTING_SDK_PACKAGE")]
        ExtractingSdkPackage = 5,
        [OriginalName("REPLACING_APP_FILES")]
        ReplacingAppFiles = 6,
        [OriginalName("REPLACING_SDK_FILES")]
        ReplacingSdkFiles = 7,
        [OriginalName("ROLLING_BACK")]
        RollingBack = 8,
        [OriginalName("UPDATING_REGISTRY")]
        UpdatingRegistry = 9,
        [OriginalName("CLEANING_UP")]
        CleaningUp = 10,
        [OriginalName("RESTARTING")]
        Restarting = 11,
        [OriginalName("ALREADY_UP_TODATE")]
        AlreadyUpTodate = 12,
        [OriginalName("UPDATE_ERROR")]
        UpdateError = 13,
        [OriginalName("CANCELLED")]
        Cancelled = 14,
        [OriginalName("CREATING_SYSTEM_RESTORE_POINT")]
        CreatingSystemRestorePoint = 15,
        [OriginalName("REBOOT_NEEDED_FIRST")]
        RebootNeededFirst = 16,
        /// <summary>
        /// UpdatedComplete equals AlreadyUpTodate, so code that compares or switches on the value
        /// cannot tell them apart. A switch also cannot list both as case labels, since C# rejects
        /// duplicate case values.
        /// </summary>
        [OriginalName("UPDATED_COMPLETE", PreferredAlias = false)]
        UpdatedComplete = 12,
        [OriginalName("UPDATES_FOUND")]
        UpdatesFound = 18,
    }

    /// <summary>
    /// Show and Hide get the implicit numbers 1 and 2 by following Unknown = 0, so the explicit 3
    /// and 4 continue without a gap. Protobuf name mapping uses the attribute text, not the member
    /// name.
    /// </summary>
    public enum UIOnStartType
    {
        [OriginalName("Unknown")]
        Unknown = 0,
        [OriginalName("Show")]
        Show,
        [OriginalName("Hide")]
        Hide,
        [OriginalName("CONNECTED_OR_LOGGED_OUT")]
        ConnectedOrLoggedOut = 3,
        [OriginalName("UI_ON_START_TYPE_PROMPT")]
        Prompt = 4,
    }

    /// <summary>
    /// Numbers are explicit, 0 to 4. The member names LOCK and PROMPT are upper case, so references
    /// must use that casing.
    /// </summary>
    public enum PasswordVaultAutoLockUnsavedAction
    {
        [OriginalName("UNLOCKED")]
        Unlocked = 0,
        [OriginalName("DISCARD")]
        Discard = 1,
        [OriginalName("LOCK")]
        LOCK = 2,
        [OriginalName("PROMPT")]
        PROMPT = 3,
        [OriginalName("SAVE")]
        Save = 4,
    }

    /// <summary>
    /// Implicit numbering gives AntivirusScan 0, FullSystemScan 1 and CleanUpScan 2.
    /// </summary>
    public enum ScheduleScanType
    {
        [OriginalName("ANTIVIRUS_SCAN")]
        AntivirusScan = 0,
        [OriginalName("FULL_SYSTEM_SCAN")]
        FullSystemScan,
        [OriginalName("CLEAN_UP_SCAN")]
        CleanUpScan,
        /// <summary>
        /// Custom is 0 like AntivirusScan, and Short is 2 like CleanUpScan. So (ScheduleScanType)2
        /// equals both CleanUpScan and Short, and Enum.ToString on such a value may return either
        /// name.
        /// </summary>
        [OriginalName("CUSTOM", PreferredAlias = false)]
        Custom = 0,
        [OriginalName("SHORT", PreferredAlias = false)]
        Short = 2,
    }

    /// <summary>
    /// Week to FourWeeks are implicitly 1 to 4, so the explicit HalfYearly = 5 and Quarterly = 6
    /// follow on directly.
    /// </summary>
    public enum ScheduledPeriod
    {
        [OriginalName("DAY")]
        Day = 0,
        [OriginalName("WEEK")]
        Week,
        [OriginalName("TWO_WEEKS")]
        TwoWeeks,
        [OriginalName("THREE_WEEKS")]
        ThreeWeeks,
        [OriginalName("FOUR_WEEKS")]
        FourWeeks,
        [OriginalName("HALF_YEARLY")]
        HalfYearly = 5,
        [OriginalName("QUARTERLY")]
        Quarterly = 6,
    }

    /// <summary>
    /// Monday is 0 and Sunday is 6, whereas System.DayOfWeek has Sunday 0 and Monday 1. Casting an
    /// integer between the two types therefore shifts the day: System.DayOfWeek.Monday (1) cast to
    /// this type becomes Tuesday.
    /// </summary>
    public enum ScheduledDayOfWeek
    {
        [OriginalName("MONDAY")]
        Monday = 0,
        [OriginalName("TUESDAY")]
        Tuesday,
        [OriginalName("WEDNESDAY")]
        Wednesday,
        [OriginalName("THURSDAY")]
        Thursday,
        [OriginalName("FRIDAY")]
        Friday,
        [OriginalName("SATURDAY")]
        Saturday,
        [OriginalName("SUNDAY")]
        Sunday
    }

    /// <summary>
    /// Numbers come implicitly as 0, 1 and 2, so Unspecified is the value of an unset field.
    /// </summary>
    public enum ShowOnceNotification
    {
        [OriginalName("UNSPECIFIED")]
        Unspecified = 0,
        [OriginalName("VPN_DISCONNECTED_KILLSWITCH_ENABLED")]
        VpnDisconnectedKillswitchEnabled,
        [OriginalName("KILLSWITCH_ENABLED_STARTUP")]
        KillswitchEnabledStartup,
    }

    /// <summary>
    /// Unknown is 2 rather than 0, so a field left at the protobuf default of 0 reads as Stable.
    /// </summary>
    public enum ReleaseChannel
    {
        [OriginalName("STABLE")]
        Stable = 0,
        [OriginalName("BETA")]
        Beta = 1,
        [OriginalName("RELEASE_CHANNEL_UNKNOWN")]
        Unknown = 2,
    }

    /// <summary>
    /// Numbers 0 to 36 each have a preferred name. Every later member marked PreferredAlias = false
    /// reuses one of those numbers.
    /// </summary>
    public enum NotificationId
    {
        [OriginalName("NOTIFICATION_UNKNOWN")]
        NotificationUnknown = 0,
        [OriginalName("REALTIME_NAG")]
        RealtimeNag = 1,
        [OriginalName("UPSELL_ADBLOCK")]
        UpsellAdblock = 2,
        [OriginalName("UPSELL_ID_PROTECT")]
        UpsellIdProtect = 3,
        [OriginalName("UPSELL_PASSWORD")]
        UpsellPassword = 4,
        [OriginalName("UPSELL_VPN")]
        UpsellVpn = 5,
        [OriginalName("UPSELL_EXPIRED_ADBLOCK")]
        UpsellExpiredAdblock = 6,
        [OriginalName("UPSELL_EXPIRED_ID_PROTECT")]
        UpsellExpiredIdProtect = 7,
        [OriginalName("UPSELL_EXPIRED_PASSWORD")]
        UpsellExpiredPassword = 8,
        [OriginalName("UPSELL_EXPIRED_VPN")]
        UpsellExpiredVpn = 9,
        [OriginalName("FEATURE_ENCOURAGEMENT_CLEANUP")]
        FeatureEncouragementCleanup = 10,
        [OriginalName("FEATURE_ENCOURAGEMENT_CLEANUP_PAID")]
        FeatureEncouragementCleanupPaid = 11,
        [OriginalName("EVALUATION_ENDING_ADBLOCK")]
        EvaluationEndingAdblock = 12,
        [OriginalName("EVALUATION_ENDING_MOBILE")]
        EvaluationEndingMobile = 13,
        [OriginalName("EVALUATION_ENDING_DATABREACH")]
        EvaluationEndingDatabreach = 14,
        [OriginalName("EVALUATION_ENDING_BROWSER")]
        EvaluationEndingBrowser = 15,
        [OriginalName("EVALUATION_ENDING_JUNK_CLEANUP")]
        EvaluationEndingJunkCleanup = 16,
        [OriginalName("EVALUATION_ENDING_COOKIE_CLEANUP")]
        EvaluationEndingCookieCleanup = 17,
        [OriginalName("ACCOUNT_ERROR")]
        AccountError = 18,
        [OriginalName("AUTO_EVALUATION")]
        AutoEvaluation = 19,
        [OriginalName("OFFER_EVALUATION")]
        OfferEvaluation = 20,
        [OriginalName("EARLY_RENEWAL")]
        EarlyRenewal = 21,
        [OriginalName("API_PUSH_NOTIFICATION")]
        ApiPushNotification = 22,
        [OriginalName("EXPIRED_EVALUATION")]
        ExpiredEvaluation = 23,
        [OriginalName("EXPIRED_PAID")]
        ExpiredPaid = 24,
        [OriginalName("UPGRADE_NAG")]
        UpgradeNag = 25,
        [OriginalName("DATA_BREACH_CHECK_PROMPT_WITH_EMAIL")]
        DataBreachCheckPromptWithEmail = 26,
        [OriginalName("AUTO_EVALUATION_FAILED")]
        AutoEvaluationFailed = 27,
        [OriginalName("MERGE_ACCOUNTS")]
        MergeAccounts = 28,
        [OriginalName("COMPLETE_SETUP_CHECK")]
        CompleteSetupCheck = 29,
        [OriginalName("MONTHLY_ROUND_UP_FREE")]
        MonthlyRoundUpFree = 30,
        [OriginalName("MONTHLY_ROUND_UP_TRIAL_EXPIRED")]
        MonthlyRoundUpTrialExpired = 31,
        [OriginalName("MONTHLY_ROUND_UP_PAID")]
        MonthlyRoundUpPaid = 32,
        [OriginalName("MONTHLY_ROUND_UP_PAID_EXPIRED")]
        MonthlyRoundUpPaidExpired = 33,
        [OriginalName("TRIAL_EXPIRED_NOW_ROUND_UP")]
        TrialExpiredNowRoundUp = 34,
        [OriginalName("DATA_BREACH_ALERT")]
        DataBreachAlert = 35,
        [OriginalName("EMAIL_BOUNCING_FIX")]
        EmailBouncingFix = 36,
        /// <summary>
        /// Each alias below shares its number with a preferred member above. For example,
        /// AccountStatementAvailable1d and MonthlyRoundUpIdProtect are both 34, the same as
        /// TrialExpiredNowRoundUp, and AutoScan is 17 like EvaluationEndingCookieCleanup. An
        /// equality test or switch on NotificationId therefore matches every name that has that
        /// number.
        /// </summary>
        [OriginalName("ACCOUNT_STATEMENT_AVAILABLE1D", PreferredAlias = false)]
        AccountStatementAvailable1d = 34,
        [OriginalName("ACCOUNT_STATEMENT_AVAILABLE7D", PreferredAlias = false)]
        AccountStatementAvailable7d = 31,
        [OriginalName("ACCOUNT_STATEMENT_AVAILABLE_ADMIN", PreferredAlias = false)]
        AccountStatementAvailableAdmin = 33,
        [OriginalName("AUTO_SCAN", PreferredAlias = false)]
        AutoScan = 17,
        [OriginalName("MONTHLY_ROUND_UP_AUTO_INSTALLS", PreferredAlias = false)]
        MonthlyRoundUpAutoInstalls = 32,
        [OriginalName("MONTHLY_ROUND_UP_ID_PROTECT", PreferredAlias = false)]
        MonthlyRoundUpIdProtect = 34,
        [OriginalName("MONTHLY_ROUND_UP_SCAN", PreferredAlias = false)]
        MonthlyRoundUpScan = 31,
        [OriginalName("MONTHLY_ROUND_UP_THREATS", PreferredAlias = false)]
        MonthlyRoundUpThreats = 33,
        [OriginalName("MONTHLY_ROUND_UP_VPN", PreferredAlias = false)]
        MonthlyRoundUpVpn = 30,
        /// <summary>
        /// SecurityAudit, Speedup and ErrorServiceEmailScanReminder take 12, 13 and 14, the numbers
        /// of EvaluationEndingAdblock, EvaluationEndingMobile and EvaluationEndingDatabreach.
        /// </summary>
        [OriginalName("SECURITY_AUDIT", PreferredAlias = false)]
        SecurityAudit = 12,
        [OriginalName("SPEEDUP", PreferredAlias = false)]
        Speedup = 13,
        [OriginalName("ERROR_SERVICE_EMAIL_SCAN_REMINDER", PreferredAlias = false)]
        ErrorServiceEmailScanReminder = 14,
    }

    public enum UITheme
    {
        [OriginalName("LIGHT")]
        Light = 0,
        [OriginalName("DARK")]
        Dark = 1,
        [OriginalName("AUTOMATIC")]
        Automatic = 2,
        /// <summary>
        /// ThemeUnknown is 2, the same number as Automatic, which stays the preferred name for that
        /// value.
        /// </summary>
        [OriginalName("THEME_UNKNOWN", PreferredAlias = false)]
        ThemeUnknown = 2,
    }

    /// <summary>
    /// No numbers are written, so NotUser, SetupDone and NotSetup are 0, 1 and 2, and NotUser is
    /// the value of a default or unset field.
    /// </summary>
    public enum ElsaToUser
    {
        [OriginalName("NotUser")]
        NotUser,
        [OriginalName("SetupDone")]
        SetupDone,
        [OriginalName("NotSetup")]
        NotSetup
    }

    /// <summary>
    /// AdblockBrowserExtension to IdentityWebApp are implicitly 1 to 9, so the explicit 10 and 11
    /// continue without a gap.
    /// </summary>
    public enum SuiteProduct
    { 
        [OriginalName("UNDEFINED_SUITE_PRODUCT")]
        UndefinedSuiteProduct = 0,
        [OriginalName("ADBLOCK_BROWSER_EXTENSION")]
        AdblockBrowserExtension,
        [OriginalName("COUPON_BROWSER_EXTENSION")]
        CouponBrowserExtension,
        [OriginalName("PASSWORD_BROWSER_EXTENSION")]
        PasswordBrowserExtension,
        [OriginalName("WEB_SHIELD_BROWSER_EXTENSION")]
        WebShieldBrowserExtension,
        [OriginalName("ANTIVIRUS_WIN_APP")]
        AntivirusWinApp,
        [OriginalName("CLEANER_WIN_APP")]
        CleanerWinApp,
        [OriginalName("DRIVE_WIN_APP")]
        DriveWinApp,
        [OriginalName("VPN_WIN_APP")]
        VpnWinApp,
        [OriginalName("IDENTITY_WEB_APP")]
        IdentityWebApp,
        [OriginalName("MOBILE_ANTIVIRUS_APP")]
        MobileAntivirusApp = 10,
        [OriginalName("SCREENSHOTS_APP")]
        ScreenshotsApp = 11,
 
    }

    /// <summary>
    /// Implicit numbering runs from NotStarted 0 through Received 10, with SuccessNoUpdate 3,
    /// SuccessUpdatedDefintions 4 and Error 6. No member has 11 or 12.
    /// </summary>
    public enum VirusDefinitionState
    {
        [OriginalName("NOT_STARTED")]
        NotStarted = 0,
        [OriginalName("CHECKING")]
        Checking,
        [OriginalName("APPLYING")]
        Applying,
        [OriginalName("SUCCESS_NO_UPDATE")]
        SuccessNoUpdate,
        [OriginalName("SUCCESS_UPDATED_DEFINTIONS")]
        SuccessUpdatedDefintions,
        [OriginalName("ERROR_DOWNLOAD")]
        ErrorDownload,
        [OriginalName("ERROR")]
        Error,
        [OriginalName("NOT_INSTALLED")]
        NotInstalled,
        [OriginalName("UNKNOWN")]
        Unknown,
        [OriginalName("UPDATING")]
        Updating,
        [OriginalName("RECEIVED")]
        Received,
        /// <summary>
        /// Updated, UpToDate and Errored are aliases of 4, 3 and 6, that is
        /// SuccessUpdatedDefintions, SuccessNoUpdate and Error. A check such as state ==
        /// VirusDefinitionState.UpToDate also matches SuccessNoUpdate.
        /// </summary>
        [OriginalName("UPDATED", PreferredAlias = false)]
        Updated = 4,
        [OriginalName("UP_TO_DATE", PreferredAlias = false)]
        UpToDate = 3,
        [OriginalName("UPDATE_CHECKED_WHILE_IN_PROGRESS")]
        UpdateCheckedWhileInProgress = 13,
        [OriginalName("ERRORED", PreferredAlias = false)]
        Errored = 6
    }
}

namespace Ipc.Protos.StartupPrograms
{
    /// <summary>
    /// The numbers match those of Microsoft.Win32.RegistryValueKind, so a value cast by number
    /// lines up with that type; 5, 6, 8, 9 and 10 have no member here. The attribute names use the
    /// casing DWord and QWord, while the members are Dword and Qword.
    /// </summary>
    public enum RegistryValueKind
    {
        [OriginalName("Unknown")]
        Unknown = 0,
        [OriginalName("String")]
        String = 1,
        [OriginalName("ExpandString")]
        ExpandString = 2,
        [OriginalName("Binary")]
        Binary = 3,
        [OriginalName("DWord")]
        Dword = 4,
        [OriginalName("MultiString")]
        MultiString = 7,
        [OriginalName("QWord")]
        Qword = 11,
    }

    /// <summary>
    /// 0x100 is 256 and 0x200 is 512, the same numbers as Microsoft.Win32.RegistryView, so a
    /// numeric cast between the two types keeps the meaning.
    /// </summary>
    public enum RegistryViewType
    {
        [OriginalName("Default")]
        Default = 0,
        [OriginalName("Registry64")]
	    Registry64 = 0x100,
        [OriginalName("Registry32")]
	    Registry32 = 0x200
    }

    public enum StartupProgramType
    {
        [OriginalName("UNDEFINED")]
        Undefined = 0,
        [OriginalName("REGISTRY")]
        Registry = 1,
        [OriginalName("FILE")]
        File = 2,
    }
}

namespace Ipc.Protos.Vpn
{
    /// <summary>
    /// Wireguard to OpenVpn are implicitly 0 to 3, so Wireguard is the default value, and no member
    /// has 4. Sgx 5 and Stealth 6 are written after Recommended 7, so member order is not number
    /// order.
    /// </summary>
    public enum VpnConnectionType
    {
        [OriginalName("WIREGUARD")]
        Wireguard,
        [OriginalName("HYDRA")]
        Hydra,
        [OriginalName("IPSEC")]
        Ipsec,
        [OriginalName("OPEN_VPN")]
        OpenVpn,
        [OriginalName("RECOMMENDED")]
        Recommended = 7,
        [OriginalName("SGX")]
        Sgx = 5,
        [OriginalName("STEALTH")]
        Stealth = 6,
        /// <summary>
        /// Unknown is an alias of 7, so it compares equal to Recommended, and Recommended is the
        /// name the library prefers for 7.
        /// </summary>
        [OriginalName("VPN_CONNECTION_TYPE_UNKNOWN", PreferredAlias = false)]
        Unknown = 7,
    }

    /// <summary>
    /// Implicit numbers run from Unknown 0 to Error 5, in the order written.
    /// </summary>
    public enum VpnInstallProgressState
    {
        [OriginalName("UNKNOWN")]
        Unknown = 0,
        [OriginalName("DOWNLOADING")]
        Downloading,
        [OriginalName("EXTRACTING")]
        Extracting,
        [OriginalName("INITIALISING")]
        Initialising,
        [OriginalName("DONE")]
        Done,
        [OriginalName("ERROR")]
        Error
    }

    /// <summary>
    /// Default is 0, UDP 1 and TCP 2. Name mapping uses the OriginalName texts U_D_P and T_C_P, not
    /// the member names.
    /// </summary>
    public enum TransportLayerProtocol
    {
        [OriginalName("Default")]
        Default = 0,
        [OriginalName("U_D_P")]
        UDP,
        [OriginalName("T_C_P")]
        TCP
    }
}
