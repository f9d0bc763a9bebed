using System;
using GUI;
using Utilizr.Globalisation;

// The string holders the GUI reads its texts, keys, icon names and analytics names from. A value is
// the key it is looked up under (L._I translates it with the language resources); an accessor
// method is a hidden string whose text is not decoded here, so it gives "".

namespace GUI
{
    public static partial class AG
    {
        /// <summary>
        /// Each LocalisedKey field is created once, when its class is first used, from text equal
        /// to the field name.
        /// </summary>
        public static readonly LocalisedKey FUNCTION_FAILED = new("FUNCTION_FAILED");
    }
    public static partial class AK
    {
        public static readonly LocalisedKey CLICKED = new("CLICKED");
        public static readonly LocalisedKey INSTALL_BUTTON = new("INSTALL_BUTTON");
        public static readonly LocalisedKey ADBLOCK = new("ADBLOCK");
        public static readonly LocalisedKey SHOWCASE = new("SHOWCASE");
        public static readonly LocalisedKey COUPON = new("COUPON");
    }
    public static partial class API
    {
        public static partial class SD
        {
            public static partial class Analytics
            {
                public static partial class Category
                {
                    public static partial class Constants
                    {
                        public static readonly LocalisedKey ONBOARDING_ON_DEMAND_SCAN_CATEGORY_NAME = new("ONBOARDING_ON_DEMAND_SCAN_CATEGORY_NAME");
                    }
                }
                public static partial class Action
                {
                    public static partial class Constants
                    {
                        /// <summary>
                        /// Inside API.SD.Analytics, the nested class named Action hides
                        /// System.Action, so code there must write global::System.Action to reach
                        /// the delegate.
                        /// </summary>
                        public static readonly LocalisedKey ONBOARDING_ON_DEMAND_SCAN_ACTION_NAME = new("ONBOARDING_ON_DEMAND_SCAN_ACTION_NAME");
                    }
                }
                public static partial class Label
                {
                    public static partial class Constants
                    {
                        public static readonly LocalisedKey ONBOARDING_ON_DEMAND_SCAN_START_EVENT_NAME = new("ONBOARDING_ON_DEMAND_SCAN_START_EVENT_NAME");
                        public static readonly LocalisedKey ONBOARDING_ON_DEMAND_SCAN_MALWARE_START_EVENT_NAME = new("ONBOARDING_ON_DEMAND_SCAN_MALWARE_START_EVENT_NAME");
                        public static readonly LocalisedKey ONBOARDING_ON_DEMAND_SCAN_MALWARE_FINISH_EVENT_NAME = new("ONBOARDING_ON_DEMAND_SCAN_MALWARE_FINISH_EVENT_NAME");
                        public static readonly LocalisedKey ONBOARDING_ON_DEMAND_CT_SCAN_JUNK_START_EVENT_NAME = new("ONBOARDING_ON_DEMAND_CT_SCAN_JUNK_START_EVENT_NAME");
                        public static readonly LocalisedKey ONBOARDING_ON_DEMAND_CT_SCAN_JUNK_FINISH_EVENT_NAME = new("ONBOARDING_ON_DEMAND_CT_SCAN_JUNK_FINISH_EVENT_NAME");
                        public static readonly LocalisedKey ONBOARDING_ON_DEMAND_CT_SCAN_TRACKING_START_EVENT_NAME = new("ONBOARDING_ON_DEMAND_CT_SCAN_TRACKING_START_EVENT_NAME");
                        public static readonly LocalisedKey ONBOARDING_ON_DEMAND_CT_SCAN_TRACKING_FINISH_EVENT_NAME = new("ONBOARDING_ON_DEMAND_CT_SCAN_TRACKING_FINISH_EVENT_NAME");
                        public static readonly LocalisedKey ONBOARDING_ON_DEMAND_CT_SCAN_STARTUP_PROGRAMS_START_EVENT_NAME = new("ONBOARDING_ON_DEMAND_CT_SCAN_STARTUP_PROGRAMS_START_EVENT_NAME");
                        public static readonly LocalisedKey ONBOARDING_ON_DEMAND_CT_SCAN_STARTUP_PROGRAMS_FINISH_EVENT_NAME = new("ONBOARDING_ON_DEMAND_CT_SCAN_STARTUP_PROGRAMS_FINISH_EVENT_NAME");
                        public static readonly LocalisedKey ONBOARDING_ON_DEMAND_CT_SCAN_BROWSER_START_EVENT_NAME = new("ONBOARDING_ON_DEMAND_CT_SCAN_BROWSER_START_EVENT_NAME");
                        public static readonly LocalisedKey ONBOARDING_ON_DEMAND_CT_SCAN_BROWSER_FINISH_EVENT_NAME = new("ONBOARDING_ON_DEMAND_CT_SCAN_BROWSER_FINISH_EVENT_NAME");
                        public static readonly LocalisedKey ONBOARDING_ON_DEMAND_SCAN_FINISH_EVENT_NAME = new("ONBOARDING_ON_DEMAND_SCAN_FINISH_EVENT_NAME");
                    }
                }
                public static partial class Platform
                {
                    public static partial class Constants
                    {
                        public static readonly LocalisedKey GUI_PLATFORM_NAME = new("GUI_PLATFORM_NAME");
                    }
                }
                public static partial class Property
                {
                    public static partial class Constants
                    {
                        public static readonly LocalisedKey ANALYTICS_MINIMUM_CLUSTER_PROPERTY_NAME = new("ANALYTICS_MINIMUM_CLUSTER_PROPERTY_NAME");
                    }
                }
            }
        }
    }
    public static partial class AU
    {
        public static partial class _
        {
            public static readonly LocalisedKey ER = new("ER");
            public static readonly LocalisedKey ID5 = new("ID5");
            public static readonly LocalisedKey Il = new("Il");
            public static readonly LocalisedKey IlP = new("IlP");
        }
    }
    public static partial class AddonKeys
    {
        public static readonly LocalisedKey GREAT_CHEF_SMASH_2_AND_3 = new("GREAT_CHEF_SMASH_2_AND_3");
    }
    public static partial class AddonPlanCodes
    {
        public static readonly LocalisedKey PLAN_UNLIMITED_DEVICES_ESSENTIAL = new("PLAN_UNLIMITED_DEVICES_ESSENTIAL");
    }
    public static partial class Addons
    {
        public static readonly LocalisedKey IDENTITY_PROTECTION = new("IDENTITY_PROTECTION");
    }
    public static partial class Analytics
    {
        public static readonly LocalisedKey OFFER_ACTION_DISMISS = new("OFFER_ACTION_DISMISS");
        public static readonly LocalisedKey OFFER_ACTION_CLICK = new("OFFER_ACTION_CLICK");
        public static readonly LocalisedKey OFFER_NAME_PAID_USER_DISCOUNTED = new("OFFER_NAME_PAID_USER_DISCOUNTED");
        public static readonly LocalisedKey OFFER_NAME_TRIAL = new("OFFER_NAME_TRIAL");
        public static readonly LocalisedKey OFFER_PLACEMENT_UNINSTALL = new("OFFER_PLACEMENT_UNINSTALL");
        public static readonly LocalisedKey OFFER_TYPE_UNINSTALL = new("OFFER_TYPE_UNINSTALL");
        public static readonly LocalisedKey LIFE_UNINSTALL_ACTION_UNKNOWN = new("LIFE_UNINSTALL_ACTION_UNKNOWN");
        public static readonly LocalisedKey OFFER_ACTION_SHOWN = new("OFFER_ACTION_SHOWN");
    }
    public static partial class AnalyticsActions
    {
        public static readonly LocalisedKey PLAN_MANAGEMENT_REFRESH_PLAN = new("PLAN_MANAGEMENT_REFRESH_PLAN");
        public static readonly LocalisedKey PLAN_MANAGEMENT_MANAGE_ADDONS = new("PLAN_MANAGEMENT_MANAGE_ADDONS");
        public static readonly LocalisedKey PLAN_MANAGEMENT_ACTIVATE = new("PLAN_MANAGEMENT_ACTIVATE");
        public static readonly LocalisedKey PLAN_MANAGEMENT_MANAGE = new("PLAN_MANAGEMENT_MANAGE");
        public static readonly LocalisedKey PLAN_MANAGEMENT_MANAGE_AUTO_RENEWAL = new("PLAN_MANAGEMENT_MANAGE_AUTO_RENEWAL");
    }
    public static partial class AnalyticsConstants
    {
        public static partial class Property
        {
            public static readonly LocalisedKey PLAN_CODE = new("PLAN_CODE");
        }
        public static partial class Feature
        {
            public static readonly LocalisedKey ADDON_PURCHASE = new("ADDON_PURCHASE");
        }
        public static partial class Category
        {
            public static readonly LocalisedKey USER_INTERFACE = new("USER_INTERFACE");
            public static readonly LocalisedKey BILLING = new("BILLING");
            public static readonly LocalisedKey DEBUG = new("DEBUG");
        }
        public static partial class Label
        {
            public static partial class Button
            {
                public static readonly LocalisedKey USER_PURCHASE_ADDON = new("USER_PURCHASE_ADDON");
            }
            public static partial class Failure
            {
                public static readonly LocalisedKey REQUEST_FAILED = new("REQUEST_FAILED");
            }
        }
    }
    public static partial class AnalyticsHelper
    {
        public static readonly LocalisedKey REALTIME_SCANNING_DISABLED = new("REALTIME_SCANNING_DISABLED");
        public static readonly LocalisedKey MACHINE_BALLOON_NATIVE = new("MACHINE_BALLOON_NATIVE");
        public static readonly LocalisedKey REALTIME_SCANNING_ENABLED = new("REALTIME_SCANNING_ENABLED");
        public static readonly LocalisedKey WEB_SHIELD_DISABLED = new("WEB_SHIELD_DISABLED");
        public static readonly LocalisedKey WEB_SHIELD_ENABLED = new("WEB_SHIELD_ENABLED");
        public static readonly LocalisedKey FILE_DOWNLOAD_BLOCKED_DESKTOP_ALERT = new("FILE_DOWNLOAD_BLOCKED_DESKTOP_ALERT");
        public static readonly LocalisedKey WEBSITE_BLOCKED = new("WEBSITE_BLOCKED");
        public static readonly LocalisedKey CLEANUP_SCAN_STARTED_NOTIFICATION = new("CLEANUP_SCAN_STARTED_NOTIFICATION");
        public static readonly LocalisedKey CLEANUP_SCAN_FINISHED_NOTIFICATION = new("CLEANUP_SCAN_FINISHED_NOTIFICATION");
        public static readonly LocalisedKey MALWARE_SCAN_STARTED_NOTIFICATION = new("MALWARE_SCAN_STARTED_NOTIFICATION");
        public static readonly LocalisedKey MALWARE_SCAN_FINISHED_NOTIFICATION = new("MALWARE_SCAN_FINISHED_NOTIFICATION");
        public static readonly LocalisedKey SCAN_TYPE_KEY = new("SCAN_TYPE_KEY");
        public static readonly LocalisedKey ITEMS_RESOLVED_KEY = new("ITEMS_RESOLVED_KEY");
        public static readonly LocalisedKey IS_SCHEDULED_KEY = new("IS_SCHEDULED_KEY");
        public static readonly LocalisedKey GENERATE_TROUBLESHOOTING_DATA_STARTING_NOTIFICATION = new("GENERATE_TROUBLESHOOTING_DATA_STARTING_NOTIFICATION");
        public static readonly LocalisedKey GENERATE_TROUBLESHOOTING_DATA_COMPLETED_NOTIFICATION = new("GENERATE_TROUBLESHOOTING_DATA_COMPLETED_NOTIFICATION");
        public static readonly LocalisedKey GENERATE_TROUBLESHOOTING_DATA_FAILED_NOTIFICATION = new("GENERATE_TROUBLESHOOTING_DATA_FAILED_NOTIFICATION");
        public static readonly LocalisedKey VPN_CONNECTION_SUCCESS_NOTIFICATION = new("VPN_CONNECTION_SUCCESS_NOTIFICATION");
        public static readonly LocalisedKey VPN_CONNECTION_FAILURE_NOTIFICATION = new("VPN_CONNECTION_FAILURE_NOTIFICATION");
        public static readonly LocalisedKey VPN_DISCONNECTED_NOTIFICATION = new("VPN_DISCONNECTED_NOTIFICATION");
        public static readonly LocalisedKey VPN_DISCONNECTION_SUCCESS_NOTIFICATION = new("VPN_DISCONNECTION_SUCCESS_NOTIFICATION");
        public static readonly LocalisedKey VPN_KILL_SWITCH_ENABLED_STARTUP_WARNING = new("VPN_KILL_SWITCH_ENABLED_STARTUP_WARNING");
        public static readonly LocalisedKey PASSWORD_VAULT_AUTO_LOCK_WARNING_NOTIFICATION = new("PASSWORD_VAULT_AUTO_LOCK_WARNING_NOTIFICATION");
        public static readonly LocalisedKey UPSELL_ANTIVIRUS_NOTIFICATION = new("UPSELL_ANTIVIRUS_NOTIFICATION");
        public static readonly LocalisedKey USER_BALLOON_NATIVE = new("USER_BALLOON_NATIVE");
        public static readonly LocalisedKey BALLOON_TEXT_UPGRADE = new("BALLOON_TEXT_UPGRADE");
        public static readonly LocalisedKey REAL_PROTECTION_UPSELL_BALLOON = new("REAL_PROTECTION_UPSELL_BALLOON");
        public static readonly LocalisedKey PAYMENT_REQUIRED_NOTIFICATION = new("PAYMENT_REQUIRED_NOTIFICATION");
        public static readonly LocalisedKey PAYMENT_REQUIRED_BALLOON = new("PAYMENT_REQUIRED_BALLOON");
        public static readonly LocalisedKey BALLOON_TEXT_DISABLED_PROTECTION = new("BALLOON_TEXT_DISABLED_PROTECTION");
        public static readonly LocalisedKey PAID_CLEANUP_NOTIFICATION = new("PAID_CLEANUP_NOTIFICATION");
        public static readonly LocalisedKey UPSELL_CLEANUP_NOTIFICATION = new("UPSELL_CLEANUP_NOTIFICATION");
        public static readonly LocalisedKey COMPLETE_SUITE_SETUP_NOTIFICATION = new("COMPLETE_SUITE_SETUP_NOTIFICATION");
        public static readonly LocalisedKey COMPLETE_SUITE_SETUP_NOTIFICATION_BUTTON_TEXT_REMIND_LATER = new("COMPLETE_SUITE_SETUP_NOTIFICATION_BUTTON_TEXT_REMIND_LATER");
        public static readonly LocalisedKey UPSEll_ADBLOCK_PROTECTION_NOTIFICATION = new("UPSEll_ADBLOCK_PROTECTION_NOTIFICATION");
        public static readonly LocalisedKey UPSEll_IDPROTECT_PROTECTION_NOTIFICATION = new("UPSEll_IDPROTECT_PROTECTION_NOTIFICATION");
        public static readonly LocalisedKey UPSEll_PASSWORD_PROTECTION_NOTIFICATION = new("UPSEll_PASSWORD_PROTECTION_NOTIFICATION");
        public static readonly LocalisedKey UPSEll_VPN_PROTECTION_NOTIFICATION = new("UPSEll_VPN_PROTECTION_NOTIFICATION");
        public static readonly LocalisedKey PUBLIC_WIFI_DETECTED_NOTIFICATION = new("PUBLIC_WIFI_DETECTED_NOTIFICATION");
        /// <summary>
        /// A plain const string, not a LocalisedKey like its neighbours. Its text is copied into
        /// callers at compile time.
        /// </summary>
        public const string ADDON_ADBLOCK_EXPIRED_NOTIFICATION = "ADDON_ADBLOCK_EXPIRED_NOTIFICATION";
        public static readonly LocalisedKey RENEW_BUTTON_ANALYTICS_NAME = new("RENEW_BUTTON_ANALYTICS_NAME");
        public const string ADDON_IDPROTECT_EXPIRED_NOTIFICATION = "ADDON_IDPROTECT_EXPIRED_NOTIFICATION";
        public const string ADDON_PASSWORD_EXPIRED_NOTIFICATION = "ADDON_PASSWORD_EXPIRED_NOTIFICATION";
        public const string ADDON_VPN_EXPIRED_NOTIFICATION = "ADDON_VPN_EXPIRED_NOTIFICATION";
        public static readonly LocalisedKey TRIAL_ENDING_ADBLOCK_NOTIFICATION = new("TRIAL_ENDING_ADBLOCK_NOTIFICATION");
        public static readonly LocalisedKey TRIAL_ENDING_MOBILE_NOTIFICATION = new("TRIAL_ENDING_MOBILE_NOTIFICATION");
        public static readonly LocalisedKey DATA_BREACH_SCAN_PROMPT_NOTIFICATION = new("DATA_BREACH_SCAN_PROMPT_NOTIFICATION");
        public static readonly LocalisedKey TRIAL_ENDING_BROWSER_NOTIFICATION = new("TRIAL_ENDING_BROWSER_NOTIFICATION");
        public static readonly LocalisedKey TRIAL_ENDING_JUNK_CLEANUP_NOTIFICATION = new("TRIAL_ENDING_JUNK_CLEANUP_NOTIFICATION");
        public static readonly LocalisedKey TRIAL_ENDING_COOKIE_CLEANUP_NOTIFICATION = new("TRIAL_ENDING_COOKIE_CLEANUP_NOTIFICATION");
        public static readonly LocalisedKey ACCOUNT_ERROR_NOTIFICATION = new("ACCOUNT_ERROR_NOTIFICATION");
        public static readonly LocalisedKey EMAIL_BOUNCING_FIX_NOTIFICATION = new("EMAIL_BOUNCING_FIX_NOTIFICATION");
        public static readonly LocalisedKey BUTTON_LABEL_UPDATE_EMAIL_NATIVE_NOTIFICATION = new("BUTTON_LABEL_UPDATE_EMAIL_NATIVE_NOTIFICATION");
        public static readonly LocalisedKey AUTO_EVAL_PROMPT_NOTIFICATION = new("AUTO_EVAL_PROMPT_NOTIFICATION");
        public static readonly LocalisedKey OFFER_EVAL_PROMPT_NOTIFICATION = new("OFFER_EVAL_PROMPT_NOTIFICATION");
        public static readonly LocalisedKey AUTO_EVAL_FAIL_NOTIFICATION = new("AUTO_EVAL_FAIL_NOTIFICATION");
        public static readonly LocalisedKey EARLY_RENEWAL_NOTIFICATION = new("EARLY_RENEWAL_NOTIFICATION");
        public static readonly LocalisedKey LATE_RENEWAL_BUTTON_ANALYTICS_NAME = new("LATE_RENEWAL_BUTTON_ANALYTICS_NAME");
        public static readonly LocalisedKey API_PUSH_NOTIFICATION = new("API_PUSH_NOTIFICATION");
        public static readonly LocalisedKey ACCOUNT_EXPIRED_NOTIFICATION = new("ACCOUNT_EXPIRED_NOTIFICATION");
        public static readonly LocalisedKey EXPIRED_EVALUATION_NOTIFICATION_POSTFIX = new("EXPIRED_EVALUATION_NOTIFICATION_POSTFIX");
        public static readonly LocalisedKey EXPIRED_PAID_NOTIFICATION_POSTFIX = new("EXPIRED_PAID_NOTIFICATION_POSTFIX");
        public static readonly LocalisedKey REBOOT_NEEDED_NOTIFICATION = new("REBOOT_NEEDED_NOTIFICATION");
        public static readonly LocalisedKey NOTIFICATION_RECEIVED_COLON = new("NOTIFICATION_RECEIVED_COLON");
        public static readonly LocalisedKey SuiteCodeInstallExtension = new("SuiteCodeInstallExtension");
        /// <summary>
        /// Ignores its arguments and returns LocalisedKey.Empty on every call.
        /// </summary>
        public static LocalisedKey InitForUnauth(params object[] args) => LocalisedKey.Empty;
        public static readonly LocalisedKey BALLOON_TEXT_UPGRADE_TO_BLOCK = new("BALLOON_TEXT_UPGRADE_TO_BLOCK");
        public static readonly LocalisedKey INSTALLED_ADDONS = new("INSTALLED_ADDONS");
        public static readonly LocalisedKey REQUESTED_ADDONS = new("REQUESTED_ADDONS");
        public static readonly LocalisedKey BUY_NEW_LINK_ANALYTICS_NAME = new("BUY_NEW_LINK_ANALYTICS_NAME");
        public static readonly LocalisedKey BALLOON_TEXT_SEE_WHY_UPGRADE = new("BALLOON_TEXT_SEE_WHY_UPGRADE");
        public static readonly LocalisedKey BALLOON_TEXT_UNABLE_TO_ACCESS_ACCOUNT = new("BALLOON_TEXT_UNABLE_TO_ACCESS_ACCOUNT");
        public static readonly LocalisedKey BUTTON_LABEL_EMAIL_NATIVE_NOTIFICATION = new("BUTTON_LABEL_EMAIL_NATIVE_NOTIFICATION");
        public static readonly LocalisedKey PUSH_API_NOTIFICATION_WEBLINK_BURL = new("PUSH_API_NOTIFICATION_WEBLINK_BURL");
        public static readonly LocalisedKey PUSH_API_NOTIFICATION_WEBLINK_ANALYTICS_NAME = new("PUSH_API_NOTIFICATION_WEBLINK_ANALYTICS_NAME");
        /// <summary>
        /// Like InitForUnauth, this ignores its arguments and returns LocalisedKey.Empty.
        /// </summary>
        public static LocalisedKey SetUserStatus(params object[] args) => LocalisedKey.Empty;
    }
    public static partial class AnalyticsHelpers
    {
        public static readonly LocalisedKey Postfix_Logs_Tray = new("Postfix_Logs_Tray");
    }
    public static partial class AnalyticsTags
    {
        public static readonly LocalisedKey LOCATION_ONBOARDING = new("LOCATION_ONBOARDING");
        public static readonly LocalisedKey LOCATION_PREMIUM_SERVICES = new("LOCATION_PREMIUM_SERVICES");
        public static readonly LocalisedKey METRIC_SERVICE_BROWSER_CLEAN = new("METRIC_SERVICE_BROWSER_CLEAN");
        public static readonly LocalisedKey METRIC_CATEGORY_MULTI_SCANNER = new("METRIC_CATEGORY_MULTI_SCANNER");
        public static readonly LocalisedKey METRIC_ELEMENT_BROWSERS_SCANNER = new("METRIC_ELEMENT_BROWSERS_SCANNER");
        public static readonly LocalisedKey EXCEPTION_ERROR = new("EXCEPTION_ERROR");
        public static readonly LocalisedKey SS_URL_ORIGIN_ONBOARDING = new("SS_URL_ORIGIN_ONBOARDING");
        public static readonly LocalisedKey SS_URL_ORIGIN_CR_LINK = new("SS_URL_ORIGIN_CR_LINK");
        public static readonly LocalisedKey BUTTON_UPGRADE = new("BUTTON_UPGRADE");
    }
    public static partial class AppAnalytics
    {
        public static readonly LocalisedKey WHATS_GOING_ON_KEY = new("WHATS_GOING_ON_KEY");
        public static readonly LocalisedKey PLEASE_VISIT_KNOWLEDGE_BASE_LABEL = new("PLEASE_VISIT_KNOWLEDGE_BASE_LABEL");
        public static readonly LocalisedKey CLICKED_EXPIRED_RENEW_KEY = new("CLICKED_EXPIRED_RENEW_KEY");
        public static readonly LocalisedKey CLICKED_EXPIRED_RENEW_LABEL = new("CLICKED_EXPIRED_RENEW_LABEL");
        public static readonly LocalisedKey CLICKED_EXPIRED_UPGRADE_KEY = new("CLICKED_EXPIRED_UPGRADE_KEY");
        public static readonly LocalisedKey CLICKED_EXPIRED_UPGRADE_LABEL = new("CLICKED_EXPIRED_UPGRADE_LABEL");
    }
    public static partial class AppAnalyticsConstants
    {
        public static partial class Props
        {
            public static readonly LocalisedKey OPENED_KNOWLEDGE_BASE = new("OPENED_KNOWLEDGE_BASE");
        }
        public static partial class Trigger
        {
            public static readonly LocalisedKey EPP_INSTALL_ERROR_WHATS_GOING_ON = new("EPP_INSTALL_ERROR_WHATS_GOING_ON");
        }
        public static partial class Usage
        {
            /// <summary>
            /// Same key text as Trigger.EPP_INSTALL_ERROR_WHATS_GOING_ON, so both resolve to the
            /// same entry.
            /// </summary>
            public static readonly LocalisedKey EPP_INSTALL_ERROR_WHATS_GOING_ON = new("EPP_INSTALL_ERROR_WHATS_GOING_ON");
        }
    }
    public static partial class AppBranding
    {
        public static partial class UIBrands
        {
            public static partial class Vpn
            {
            }
        }
    }
    public static partial class AppCSS
    {
        public static readonly LocalisedKey I4_IconRefresh = new("I4_IconRefresh");
        public static readonly LocalisedKey I_InfoCircleOutline = new("I_InfoCircleOutline");
    }
    public static partial class AppCredentials
    {
        public static readonly LocalisedKey IPC_GUI = new("IPC_GUI");
    }
    public static partial class AppIconGlyph2
    {
        public static readonly LocalisedKey AppIdProtect = new("AppIdProtect");
    }
    public static partial class AppMetric
    {
        public static partial class MpEvents
        {
            public static partial class BehaviourListValues
            {
                public static readonly LocalisedKey Malware = new("Malware");
                public static readonly LocalisedKey MalwareScan = new("MalwareScan");
                public static readonly LocalisedKey Click = new("Click");
            }
        }
    }
    public static partial class AppStrings
    {
        public static readonly LocalisedKey GUIVersion = new("GUIVersion");
    }
    public static partial class Appearance
    {
        public static readonly LocalisedKey GREAT_CHEF_SPLASH = new("GREAT_CHEF_SPLASH");
    }
    public static partial class AvAnalyticsSource
    {
        public static readonly LocalisedKey MainUi = new("MainUi");
    }
    public static partial class BehaviourEngagementActionType
    {
        public static readonly LocalisedKey EXTERNAL_LINK_CLICK = new("EXTERNAL_LINK_CLICK");
    }
    public static partial class BehaviourEngagementCategory
    {
        public static readonly LocalisedKey UPSELL_PAGE_TYPE = new("UPSELL_PAGE_TYPE");
    }
    public static partial class BehaviourEngagementCustom
    {
        public static readonly LocalisedKey INSTALL_PASSWORD_BUTTON_STORE = new("INSTALL_PASSWORD_BUTTON_STORE");
    }
    public static partial class BehaviourEngagementName
    {
        public static readonly LocalisedKey STORE_FLYOUT = new("STORE_FLYOUT");
    }
    public static partial class BrandConfigHelper
    {
        public static readonly LocalisedKey BrandDisplayName = new("BrandDisplayName");
    }
    public static partial class BrandConst
    {
        public static partial class ProgramContent
        {
            public static readonly LocalisedKey ProgramLocationMachine64 = new("ProgramLocationMachine64");
            public static readonly LocalisedKey PCCleanerProcessName = new("PCCleanerProcessName");
            public static readonly LocalisedKey PCCleanerExe = new("PCCleanerExe");
            public static readonly LocalisedKey SecureDriveExe = new("SecureDriveExe");
            public static readonly LocalisedKey TotalAVUpdateLoaderExe = new("TotalAVUpdateLoaderExe");
        }
        public static partial class RegistryKeys
        {
            public static partial class TotalVpn
            {
                public static readonly LocalisedKey RegValInstallLocation64 = new("RegValInstallLocation64");
                public static readonly LocalisedKey ExeFileName = new("ExeFileName");
            }
        }
    }
    public static partial class BrandIcon
    {
        public static readonly LocalisedKey scan = new("scan");
    }
    public static partial class BrandResources
    {
        public static partial class Instance
        {
            public static readonly LocalisedKey LogoBlueAssigned = new("LogoBlueAssigned");
        }
    }
    public static partial class BrandUtilities
    {
        public static partial class Resources
        {
            public static partial class BrandIcons
            {
                public static readonly LocalisedKey TitlebarIcon = new("TitlebarIcon");
            }
        }
    }
    public static partial class Branding
    {
        public static partial class Instance
        {
            public static readonly LocalisedKey CouponDrmLargeBanner = new("CouponDrmLargeBanner");
            public static readonly LocalisedKey BrandCreatorSky128 = new("BrandCreatorSky128");
            public static readonly LocalisedKey DriveLargeBanner = new("DriveLargeBanner");
            public static readonly LocalisedKey BrandList256 = new("BrandList256");
        }
    }
    public static partial class BrowserUtil
    {
        public static readonly LocalisedKey VaultButtonIcon = new("VaultButtonIcon");
    }
    public static partial class Cleanup
    {
        public static readonly LocalisedKey S__S_Cleanup = new("S__S_Cleanup");
        public static readonly LocalisedKey Dismiss = new("Dismiss");
        public static readonly LocalisedKey Resolve = new("Resolve");
    }
    public static partial class CleanupResults
    {
        public static readonly LocalisedKey CleanupSummaryMessage = new("CleanupSummaryMessage");
    }
    public static partial class CompanyIdentifier
    {
        public static readonly LocalisedKey TERMS_SUMMARY_URL = new("TERMS_SUMMARY_URL");
        public static readonly LocalisedKey TERMS_OF_USE_URL = new("TERMS_OF_USE_URL");
        public static readonly LocalisedKey TERMS_CANCEL_RENEW_URL = new("TERMS_CANCEL_RENEW_URL");
    }
    public static partial class ConsoleConstants
    {
        public static readonly LocalisedKey Info_FirstInstanceReceivedSignalToShowApp = new("Info_FirstInstanceReceivedSignalToShowApp");
        /// <summary>
        /// A const, so the process name is compiled into every caller. A change means rebuilding
        /// them.
        /// </summary>
        public const string GUIProcessNameWoEXE = "ZensaRel";
        public const string BrandZipFolder = "brand";
        public static readonly LocalisedKey Error_ManualResetEventIsLikelyDisposedWhileTaskbarIconIsInitializing = new("Error_ManualResetEventIsLikelyDisposedWhileTaskbarIconIsInitializing");
        public static readonly LocalisedKey Info_WaitingForTaskbarIconInitialization = new("Info_WaitingForTaskbarIconInitialization");
        public static readonly LocalisedKey Info_Milliseconds = new("Info_Milliseconds");
        public static readonly LocalisedKey Error_PassedInBalloonTypeOf = new("Error_PassedInBalloonTypeOf");
        public static readonly LocalisedKey Error_WaitForRuntimeAndRetry = new("Error_WaitForRuntimeAndRetry");
        public static readonly LocalisedKey Info_WaitingForTaskbarIconInitializationMax5mins = new("Info_WaitingForTaskbarIconInitializationMax5mins");
        public static readonly LocalisedKey Error_TaskbarIconWasNotInitializedAfter5mins = new("Error_TaskbarIconWasNotInitializedAfter5mins");
        public static readonly LocalisedKey Info_TaskbarIconHasBeenInitialized = new("Info_TaskbarIconHasBeenInitialized");
        public static readonly LocalisedKey Error_NotAValidNotificationType = new("Error_NotAValidNotificationType");
        public static readonly LocalisedKey Info_NotificationCallbackFired = new("Info_NotificationCallbackFired");
        public static readonly LocalisedKey Info_But = new("Info_But");
        public static readonly LocalisedKey Info_Before = new("Info_Before");
        public static readonly LocalisedKey Info_ClosingPreviousNotificationOfTypeBefore = new("Info_ClosingPreviousNotificationOfTypeBefore");
        public static readonly LocalisedKey NotificationAction_Seen = new("NotificationAction_Seen");
        public static readonly LocalisedKey Info_Notification_Seen = new("Info_Notification_Seen");
        public static readonly LocalisedKey Error_CouldNotShowCustomBallonOfType = new("Error_CouldNotShowCustomBallonOfType");
        public static readonly LocalisedKey Error_CouldNotShowCustomBallonOfTypeSuffix = new("Error_CouldNotShowCustomBallonOfTypeSuffix");
        public static readonly LocalisedKey Info_SetTrayIconMenuItemsEnabledState = new("Info_SetTrayIconMenuItemsEnabledState");
        public static readonly LocalisedKey LogCat_TroubleShootingHelper = new("LogCat_TroubleShootingHelper");
        /// <summary>
        /// Plain file name parts, used as they are rather than looked up as keys.
        /// </summary>
        public const string Logs_ = "_Logs_";
        public const string Logs_ZipExtension = ".zip";
        /// <summary>
        /// A custom TimeSpan format. The backslashes make the dot and colons literal. Example: 1
        /// day, 2 h, 3 min, 4 s gives "1.02:03:04", and days are not padded.
        /// </summary>
        public const string Time_Format_ElapsedHoursMinutesSeconds = "d\\.hh\\:mm\\:ss";
        public static readonly LocalisedKey SuccessfullyGenerated = new("SuccessfullyGenerated");
        public static readonly LocalisedKey MenuSourcetroubleShootingDataGeneration = new("MenuSourcetroubleShootingDataGeneration");
        public static readonly LocalisedKey BehaviourSupportGenerateLogs = new("BehaviourSupportGenerateLogs");
    }
    public static partial class D13
    {
        public static LocalisedKey J18(params object[] args) => LocalisedKey.Empty;
    }
    public static partial class Da
    {
        public static readonly LocalisedKey Enable = new("Enable");
    }
    public static partial class Delayed
    {
        public static readonly LocalisedKey Info = new("Info");
    }
    public static partial class ElnetiaAnalyticsBehaviours
    {
        public static readonly LocalisedKey JunkFilesCleanUp_Finish = new("JunkFilesCleanUp_Finish");
    }
    public static partial class ElnetiaAnalyticsModules
    {
        public static readonly LocalisedKey Clean = new("Clean");
    }
    public static partial class ElnetiaAnalyticsSerivces
    {
        public static readonly LocalisedKey Clean = new("Clean");
    }
    public static partial class Enums
    {
        public static partial class MASTER_UTIL_Enums_DateFormat
        {
            /// <summary>
            /// Standard format strings: "d" is the short date and "t" the short time, both
            /// following the current culture.
            /// </summary>
            public const string DateOnly = "d";
            public const string TimeOnly = "t";
        }
    }
    public static partial class ErrorReport
    {
        public static readonly LocalisedKey EmailSubject = new("EmailSubject");
    }
    public static partial class EventAction
    {
        public static readonly LocalisedKey Change = new("Change");
    }
    public static partial class EventGroup
    {
        public static readonly LocalisedKey Vpn = new("Vpn");
    }
    public static partial class EventValue
    {
        public static readonly LocalisedKey Plan = new("Plan");
    }
    public static partial class FONT_AWESOME
    {
        public static readonly LocalisedKey info_circle = new("info_circle");
        public static readonly LocalisedKey external_link = new("external_link");
    }
    public static partial class Feature
    {
        public static partial class CleanUpJunkFiles
        {
            public static readonly LocalisedKey UniqueName = new("UniqueName");
        }
    }
    public static partial class FeatureEvent
    {
        public static readonly LocalisedKey OPEN = new("OPEN");
    }
    public static partial class G
    {
        public static readonly LocalisedKey inbox_state_loading_short = new("inbox_state_loading_short");
        public static readonly LocalisedKey inbox_emptyState_label = new("inbox_emptyState_label");
        public static readonly LocalisedKey inbox_emptyState_text = new("inbox_emptyState_text");
        public static readonly LocalisedKey menu3_inbox = new("menu3_inbox");
        public static readonly LocalisedKey dateFormat_now = new("dateFormat_now");
        public static readonly LocalisedKey general_appUpdate = new("general_appUpdate");
        public static readonly LocalisedKey general_appName = new("general_appName");
        public static readonly LocalisedKey inbox_uninstall_lastUsed = new("inbox_uninstall_lastUsed");
        public static readonly LocalisedKey none = new("none");
        public static readonly LocalisedKey enterprisePasswordManager_storageUsage = new("enterprisePasswordManager_storageUsage");
        public static readonly LocalisedKey inbox_update_description = new("inbox_update_description");
        public static readonly LocalisedKey enterprisePasswordManager_legacyVault_confirmDelete = new("enterprisePasswordManager_legacyVault_confirmDelete");
        public static readonly LocalisedKey enterprisePasswordManager_legacyVault_deleteExplain2 = new("enterprisePasswordManager_legacyVault_deleteExplain2");
        public static readonly LocalisedKey cancel = new("cancel");
        public static readonly LocalisedKey somethingWentWrong_text2 = new("somethingWentWrong_text2");
        public static readonly LocalisedKey save = new("save");
        public static readonly LocalisedKey general_length = new("general_length");
        public static readonly LocalisedKey numbers = new("numbers");
        public static readonly LocalisedKey symbols = new("symbols");
        public static readonly LocalisedKey admin_groups_hover_copyLink = new("admin_groups_hover_copyLink");
        public static readonly LocalisedKey enterprisePasswordManager_generatePassword = new("enterprisePasswordManager_generatePassword");
    }
    public static partial class GPMalware
    {
        public static readonly LocalisedKey AllClear = new("AllClear");
    }
    public static partial class GUITranslationID
    {
        public static readonly LocalisedKey OnboardingScanView_ScanStarting = new("OnboardingScanView_ScanStarting");
        public static readonly LocalisedKey General_Scanning_waitMessage = new("General_Scanning_waitMessage");
        public static readonly LocalisedKey OnboardingScanView_PleaseContinue_Message = new("OnboardingScanView_PleaseContinue_Message");
        public static readonly LocalisedKey Common_Label_Scanning = new("Common_Label_Scanning");
        public static readonly LocalisedKey Label_AppCache = new("Label_AppCache");
        public static readonly LocalisedKey OnboardingScanView_PleaseContinue_NextText = new("OnboardingScanView_PleaseContinue_NextText");
        public static readonly LocalisedKey OnboardingScanView_Search_Finished_waitMessage = new("OnboardingScanView_Search_Finished_waitMessage");
        public static readonly LocalisedKey Label_Passwords_Manage_Controls_HeaderText = new("Label_Passwords_Manage_Controls_HeaderText");
        public static readonly LocalisedKey Label_Passwords_Management_ControlsInstructions_Fmt = new("Label_Passwords_Management_ControlsInstructions_Fmt");
        public static readonly LocalisedKey Label_Passwords_Management_ControlsInstructions = new("Label_Passwords_Management_ControlsInstructions");
        public static readonly LocalisedKey Label_Also_Available_For = new("Label_Also_Available_For");
    }
    public static partial class GoogleAnalyticsConstants
    {
        public static partial class ActionEventInformation
        {
            public static partial class SubMenu
            {
                public static readonly LocalisedKey CLICK_EVENT = new("CLICK_EVENT");
            }
        }
    }
    public static partial class HapiConstants
    {
        public static readonly LocalisedKey VIEW_DATA_BREACH_SCAN = new("VIEW_DATA_BREACH_SCAN");
        public static LocalisedKey VENDOR_NAME(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey BREACH_SCAN_ENGINE_NAME(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey FREE_EMAIL_SERVICE_NAME(params object[] args) => LocalisedKey.Empty;
        public static partial class DataBreachScanSource
        {
            public static readonly LocalisedKey MONITOR = new("MONITOR");
            public static readonly LocalisedKey INPUT = new("INPUT");
        }
        public static readonly LocalisedKey DATA_BEACH_SCAN_BREACH_AREA = new("DATA_BEACH_SCAN_BREACH_AREA");
        public static partial class DataBreachScanAction
        {
            public static readonly LocalisedKey ACTIONS = new("ACTIONS");
            public static readonly LocalisedKey OBJECT_ID = new("OBJECT_ID");
        }
    }
    public static partial class I
    {
        /// <summary>
        /// The first argument's ToString() becomes the key text. With no arguments, or a null first
        /// argument, the key is built from null. Example: I._("ABC", 5) gives the key "ABC" and
        /// ignores 5.
        /// </summary>
        public static LocalisedKey _(params object[] args) => new(args.Length > 0 ? args[0]?.ToString() : null);
    }
    public static partial class IDE
    {
        public static readonly LocalisedKey Home_Vpn_WriteReview = new("Home_Vpn_WriteReview");
    }
    public static partial class IMG
    {
        public static readonly LocalisedKey MASTER_ICON_Desktop_small = new("MASTER_ICON_Desktop_small");
        public static readonly LocalisedKey MASTER_RecycleBinIcon = new("MASTER_RecycleBinIcon");
        public static readonly LocalisedKey MASTER_ICON_Browser = new("MASTER_ICON_Browser");
        public static readonly LocalisedKey MASTER_WindowsIcon = new("MASTER_WindowsIcon");
        public static readonly LocalisedKey MASTER_ICON_Avatar = new("MASTER_ICON_Avatar");
        public static readonly LocalisedKey MASTER_NoIcon = new("MASTER_NoIcon");
    }
    public static partial class IconFactory
    {
        public static readonly LocalisedKey GraySheildCheck = new("GraySheildCheck");
        public static readonly LocalisedKey GrayTrackers = new("GrayTrackers");
        public static readonly LocalisedKey GrayCertCheck = new("GrayCertCheck");
        public static readonly LocalisedKey GraySheildQuestion = new("GraySheildQuestion");
        public static readonly LocalisedKey GrayNewspaper = new("GrayNewspaper");
        public static readonly LocalisedKey GrayShop = new("GrayShop");
        public static readonly LocalisedKey GrayVaccum = new("GrayVaccum");
        public static readonly LocalisedKey GreenClock = new("GreenClock");
    }
    public static partial class IconNames
    {
        public static readonly LocalisedKey ICON_ADBLOCK = new("ICON_ADBLOCK");
    }
    public static partial class IconPath
    {
        public static readonly LocalisedKey NavGuiNetworkAccountOtherDevices = new("NavGuiNetworkAccountOtherDevices");
    }
    public static partial class Icons
    {
        public static readonly LocalisedKey Warning = new("Warning");
        public static partial class icons
        {
            public static readonly LocalisedKey verified_shield_icon = new("verified_shield_icon");
        }
        public static partial class Dll
        {
            public static readonly LocalisedKey ssapp_upgrade_speed = new("ssapp_upgrade_speed");
        }
        public static readonly LocalisedKey SubscriptionHeader = new("SubscriptionHeader");
        public static readonly LocalisedKey BlockAds = new("BlockAds");
        public static readonly LocalisedKey GoldenLock = new("GoldenLock");
        public static readonly LocalisedKey SettingsOutline = new("SettingsOutline");
        public static readonly LocalisedKey MaliciousFiles = new("MaliciousFiles");
        public static readonly LocalisedKey Green_tick_24px = new("Green_tick_24px");
        public static partial class navbar
        {
            public static readonly LocalisedKey vpn = new("vpn");
        }
        public static readonly LocalisedKey Lock = new("Lock");
    }
    public static partial class ImageName
    {
        public static readonly LocalisedKey AllowListMenu = new("AllowListMenu");
        public static readonly LocalisedKey ScanCleanUp = new("ScanCleanUp");
    }
    public static partial class ImageNames
    {
        public static readonly LocalisedKey X = new("X");
        public static readonly LocalisedKey Check = new("Check");
    }
    public static partial class ImgNames
    {
        public static readonly LocalisedKey status_info_rounded_dark = new("status_info_rounded_dark");
        public static readonly LocalisedKey status_success_rounded_dark = new("status_success_rounded_dark");
        public static readonly LocalisedKey status_waiting_rounded_dark = new("status_waiting_rounded_dark");
        public static readonly LocalisedKey statusMinorError = new("statusMinorError");
    }
    public static partial class InAppPurchaseProcessingPaymentStyles
    {
        public static readonly LocalisedKey COGS_CENTRE = new("COGS_CENTRE");
    }
    public static partial class InAppPurchaseSplashIconStyles
    {
        public static readonly LocalisedKey SMASH_2_AND_3_SPLASH = new("SMASH_2_AND_3_SPLASH");
    }
    public static partial class InAppPurchaseStyles
    {
        public static readonly LocalisedKey BOLD_TEXT_BLACK_BEGIN = new("BOLD_TEXT_BLACK_BEGIN");
        public static readonly LocalisedKey BOLD_TEXT_END = new("BOLD_TEXT_END");
        public static readonly LocalisedKey EMAIL_SUPPORT_LINK_BEGIN = new("EMAIL_SUPPORT_LINK_BEGIN");
        public static readonly LocalisedKey LIVE_CHAT_LINK_BEGIN = new("LIVE_CHAT_LINK_BEGIN");
        public static readonly LocalisedKey LIVE_CHAT_LINK_END = new("LIVE_CHAT_LINK_END");
    }
    public static partial class K
    {
        public static partial class XamlImagePaths
        {
            public static readonly LocalisedKey OpenExistingResultsIconPath = new("OpenExistingResultsIconPath");
        }
    }
    public static partial class LCodes
    {
        public static readonly LocalisedKey Device_licence_header = new("Device_licence_header");
        public static readonly LocalisedKey Device_licence_checking_header = new("Device_licence_checking_header");
        public static readonly LocalisedKey Device_licence_noLicence_check_header = new("Device_licence_noLicence_check_header");
        public static readonly LocalisedKey Device_licence_protected_header = new("Device_licence_protected_header");
        public static readonly LocalisedKey Device_licence_noLicence_header = new("Device_licence_noLicence_header");
        public static readonly LocalisedKey Marketing_Ad_ServerLicences_Button = new("Marketing_Ad_ServerLicences_Button");
        public static readonly LocalisedKey Marketing_Ad_ServerLicences_Button_MTTT = new("Marketing_Ad_ServerLicences_Button_MTTT");
        public static readonly LocalisedKey Device_licence_subHeader_unlimitedDevices = new("Device_licence_subHeader_unlimitedDevices");
        public static readonly LocalisedKey Device_licence_subHeader_clamsAccountDevices = new("Device_licence_subHeader_clamsAccountDevices");
        public static readonly LocalisedKey Device_licence_noLicence_check_subHeader = new("Device_licence_noLicence_check_subHeader");
        public static readonly LocalisedKey Device_licence_protected_subHeader = new("Device_licence_protected_subHeader");
        public static readonly LocalisedKey Device_licence_noLicence_subHeader = new("Device_licence_noLicence_subHeader");
        public static readonly LocalisedKey Generic_Return = new("Generic_Return");
        public static readonly LocalisedKey Device_licence_button_refresh = new("Device_licence_button_refresh");
        public static readonly LocalisedKey Scan_Menu_Title = new("Scan_Menu_Title");
        public static readonly LocalisedKey Device_licence_button_protect = new("Device_licence_button_protect");
        public static readonly LocalisedKey Scan_TypeItem_QuickScan = new("Scan_TypeItem_QuickScan");
        public static readonly LocalisedKey Scan_TypeItem_CustomScan = new("Scan_TypeItem_CustomScan");
        public static readonly LocalisedKey CC_Promo_Refund = new("CC_Promo_Refund");
        public static readonly LocalisedKey Device_licence_Button_FixMe = new("Device_licence_Button_FixMe");
        public static readonly LocalisedKey Device_licence_Button_FixMe_MTTT = new("Device_licence_Button_FixMe_MTTT");
    }
    public static partial class LGenerated
    {
        public static readonly LocalisedKey Key_266E7F20CF7F4A9F__IPCClients_InvokeAsync_S__GetScheduleFromAppAsync_RespToString__ret = new("Key_266E7F20CF7F4A9F__IPCClients_InvokeAsync_S__GetScheduleFromAppAsync_RespToString__ret");
    }
    public static partial class LI
    {
        public static readonly LocalisedKey Store = new("Store");
        public static readonly LocalisedKey CouponExtension = new("CouponExtension");
    }
    public static partial class LImmutable
    {
        public static partial class CC
        {
            public static readonly LocalisedKey TELVODOR_APP_NAME = new("TELVODOR_APP_NAME");
            public static readonly LocalisedKey PRIVACY_POLICY = new("PRIVACY_POLICY");
        }
    }
    public static partial class LKey
    {
        public static readonly LocalisedKey Key_8BB1532A1732445B_ScanSnooperProgressTitle = new("Key_8BB1532A1732445B_ScanSnooperProgressTitle");
    }
    public static partial class LKeyWindowsGuiOther
    {
        public static readonly LocalisedKey Key_4ae41dee97e946c0 = new("Key_4ae41dee97e946c0");
        public static readonly LocalisedKey Key_21706d06fdb44aab = new("Key_21706d06fdb44aab");
        public static readonly LocalisedKey Key_fec67850faf4467e = new("Key_fec67850faf4467e");
        public static readonly LocalisedKey Key_6b7c6ce37aaa42d1 = new("Key_6b7c6ce37aaa42d1");
        public static readonly LocalisedKey Key_b5dbc7701d4447a0 = new("Key_b5dbc7701d4447a0");
        public static readonly LocalisedKey Key_634ac3562fc74e99 = new("Key_634ac3562fc74e99");
        public static readonly LocalisedKey Key_d91db6d0ee164ff7 = new("Key_d91db6d0ee164ff7");
        public static readonly LocalisedKey Key_5bf2a2067b014a16 = new("Key_5bf2a2067b014a16");
        public static readonly LocalisedKey Key_8e6aaa4c7ec142b4 = new("Key_8e6aaa4c7ec142b4");
        public static readonly LocalisedKey Key_470607e5c03e46d1 = new("Key_470607e5c03e46d1");
        public static readonly LocalisedKey Key_a3eb092b953c4a7c = new("Key_a3eb092b953c4a7c");
        public static readonly LocalisedKey Key_30491839d51a4198 = new("Key_30491839d51a4198");
    }
    public static partial class LKeyWindowsWindows11_9
    {
        public static readonly LocalisedKey Key_b9ad51a147ee4211 = new("Key_b9ad51a147ee4211");
        public static readonly LocalisedKey Key_80c4014b89bd410a = new("Key_80c4014b89bd410a");
        public static readonly LocalisedKey Key_c76dc76fdde54fd5 = new("Key_c76dc76fdde54fd5");
        public static readonly LocalisedKey Key_c4ef94c5ec214c93 = new("Key_c4ef94c5ec214c93");
    }
    public static partial class LKeys
    {
        public static readonly LocalisedKey Settings_CleanUpScans_TitleLabel = new("Settings_CleanUpScans_TitleLabel");
        public static readonly LocalisedKey Settings_CleanUpScans_ScanCategoryTitle = new("Settings_CleanUpScans_ScanCategoryTitle");
        public static readonly LocalisedKey Settings_CleanUpScans_ScanCategoryDescription = new("Settings_CleanUpScans_ScanCategoryDescription");
        public static readonly LocalisedKey Settings_CleanUpScans_JunkScanTitle = new("Settings_CleanUpScans_JunkScanTitle");
        public static readonly LocalisedKey Settings_CleanUpScans_JunkScanDescription = new("Settings_CleanUpScans_JunkScanDescription");
        public static readonly LocalisedKey Settings_CleanUpScans_StartupScanTitle = new("Settings_CleanUpScans_StartupScanTitle");
        public static readonly LocalisedKey Settings_CleanUpScans_StartupScanDescription = new("Settings_CleanUpScans_StartupScanDescription");
        public static readonly LocalisedKey Settings_CleanUpScans_WebBrowserScanTitle = new("Settings_CleanUpScans_WebBrowserScanTitle");
        public static readonly LocalisedKey Settings_CleanUpScans_WebBrowserScanDescription = new("Settings_CleanUpScans_WebBrowserScanDescription");
        public static readonly LocalisedKey Error_FailedToComplete = new("Error_FailedToComplete");
        public static readonly LocalisedKey Navigation_Scan_CustomScan = new("Navigation_Scan_CustomScan");
    }
    public static partial class LOldCommon
    {
        public static readonly LocalisedKey Key_030a1f63863b400aMessage__Junk_scanner__This_might_take_a_while_as_System_IO_scans_folders = new("Key_030a1f63863b400aMessage__Junk_scanner__This_might_take_a_while_as_System_IO_scans_folders");
        public static readonly LocalisedKey Key_3d364b5eab9d491e__Error_occurred_running_junk_scan = new("Key_3d364b5eab9d491e__Error_occurred_running_junk_scan");
        public static readonly LocalisedKey Key_9eb43f6c02534d55__Starting_tracking_cookie_scan = new("Key_9eb43f6c02534d55__Starting_tracking_cookie_scan");
        public static readonly LocalisedKey Key_8ccd8c3def1b497b__Starting_Startup_Program_Scan = new("Key_8ccd8c3def1b497b__Starting_Startup_Program_Scan");
        public static readonly LocalisedKey Key_dae9152489f64779__Starting_web_browser_clean = new("Key_dae9152489f64779__Starting_web_browser_clean");
    }
    public static partial class LText
    {
        public static partial class Status
        {
            public static readonly LocalisedKey RealTimeProtectionDisabled = new("RealTimeProtectionDisabled");
            public static readonly LocalisedKey RealTimeProtectionTitle = new("RealTimeProtectionTitle");
            public static readonly LocalisedKey WebShieldProtectionTitle = new("WebShieldProtectionTitle");
        }
    }
    public static partial class Language
    {
        public static partial class Images
        {
            public static readonly LocalisedKey ADBLOCK_NAV_ICON_FILE_NAME = new("ADBLOCK_NAV_ICON_FILE_NAME");
            public static readonly LocalisedKey BRAND_LOGO = new("BRAND_LOGO");
            public static readonly LocalisedKey TRIAL_KEY = new("TRIAL_KEY");
            public static readonly LocalisedKey ONE_DOLLAR_KEY = new("ONE_DOLLAR_KEY");
        }
        public static partial class Strings
        {
            public static readonly LocalisedKey ADBLOCK_NAV_NAME = new("ADBLOCK_NAV_NAME");
            public static readonly LocalisedKey UPGRADE_NOW = new("UPGRADE_NOW");
            public static readonly LocalisedKey TRACKING_COOKIES_FOUND = new("TRACKING_COOKIES_FOUND");
            public static readonly LocalisedKey THREATS_FOUND = new("THREATS_FOUND");
            public static readonly LocalisedKey VIRUS_FOUND = new("VIRUS_FOUND");
            public static readonly LocalisedKey WILL_BE_TRIED_AGAIN = new("WILL_BE_TRIED_AGAIN");
            public static readonly LocalisedKey REALTIME_OFFER_PROTECT = new("REALTIME_OFFER_PROTECT");
            public static readonly LocalisedKey REALTIME_OFFER_DISCOUNTED_PROTECT_TEMP = new("REALTIME_OFFER_DISCOUNTED_PROTECT_TEMP");
            public static readonly LocalisedKey FILE_COUNT = new("FILE_COUNT");
            public static readonly LocalisedKey UNINSTALL = new("UNINSTALL");
            public static readonly LocalisedKey DEFAULT_CURRENCY = new("DEFAULT_CURRENCY");
            public static readonly LocalisedKey SHARE_EXPERIENCE = new("SHARE_EXPERIENCE");
            public static readonly LocalisedKey TRIAL_OFFER_TITLE = new("TRIAL_OFFER_TITLE");
            public static readonly LocalisedKey SHARE_EVAL_OFFER = new("SHARE_EVAL_OFFER");
            public static readonly LocalisedKey SHARE_EVAL_OFFER_ITEM_1 = new("SHARE_EVAL_OFFER_ITEM_1");
            public static readonly LocalisedKey SHARE_EVAL_OFFER_ITEM_2 = new("SHARE_EVAL_OFFER_ITEM_2");
            public static readonly LocalisedKey SHARE_EVAL_OFFER_ITEM_3 = new("SHARE_EVAL_OFFER_ITEM_3");
            public static readonly LocalisedKey SHARE_EVAL_OFFER_ITEM_4 = new("SHARE_EVAL_OFFER_ITEM_4");
            public static readonly LocalisedKey SHARE_EVAL_OFFER_ITEM_5 = new("SHARE_EVAL_OFFER_ITEM_5");
            public static readonly LocalisedKey SHARE_EVAL_OFFER_ITEM_6 = new("SHARE_EVAL_OFFER_ITEM_6");
            public static readonly LocalisedKey GIVE_FEEDBACK = new("GIVE_FEEDBACK");
            public static readonly LocalisedKey START_TRIAL = new("START_TRIAL");
        }
    }
    public static partial class LifeReason
    {
        public static readonly LocalisedKey OnLifeCloseTrayContextMenu = new("OnLifeCloseTrayContextMenu");
        public static readonly LocalisedKey OnLifeCloseTaskManagerKill = new("OnLifeCloseTaskManagerKill");
    }
    public static partial class LightBoxKeys
    {
        /// <summary>
        /// A normal key whose text is "EMPTY". It is not the same as LocalisedKey.Empty.
        /// </summary>
        public static readonly LocalisedKey EMPTY = new("EMPTY");
    }
    public static partial class LinkContext
    {
        public static readonly LocalisedKey ComparisonModel = new("ComparisonModel");
        public static readonly LocalisedKey EmailSupport = new("EmailSupport");
        public static readonly LocalisedKey LiveChat = new("LiveChat");
        public static readonly LocalisedKey UpdatePaymentDetails = new("UpdatePaymentDetails");
    }
    public static partial class LocaleText
    {
        public static partial class OnboardingMultiscan
        {
            public static partial class MalwareFound
            {
                public static readonly LocalisedKey MalwareFound_singular = new("MalwareFound_singular");
                public static readonly LocalisedKey MalwareFound_plural = new("MalwareFound_plural");
            }
            public static partial class PuaFound
            {
                public static readonly LocalisedKey PuaFound_singular = new("PuaFound_singular");
                public static readonly LocalisedKey PuaFound_plural = new("PuaFound_plural");
            }
        }
        public static partial class Onboarding
        {
            public static readonly LocalisedKey DoNotLockYourAccountNSave = new("DoNotLockYourAccountNSave");
            public static readonly LocalisedKey DoNotLockYourAccountNDontSave = new("DoNotLockYourAccountNDontSave");
        }
        public static partial class MyComputer
        {
            public static readonly LocalisedKey RepeatDay = new("RepeatDay");
            public static readonly LocalisedKey EverySunday = new("EverySunday");
            public static readonly LocalisedKey EveryMonday = new("EveryMonday");
            public static readonly LocalisedKey EveryTuesday = new("EveryTuesday");
            public static readonly LocalisedKey EveryWednesday = new("EveryWednesday");
            public static readonly LocalisedKey EveryThursday = new("EveryThursday");
            public static readonly LocalisedKey EveryFriday = new("EveryFriday");
            public static readonly LocalisedKey EverySaturday = new("EverySaturday");
        }
    }
    public static partial class Localisable
    {
        public static partial class LaunchWindow
        {
            public static readonly LocalisedKey HeaderLoadingText = new("HeaderLoadingText");
            public static readonly LocalisedKey HeaderLoadingTextRetrying = new("HeaderLoadingTextRetrying");
            public static partial class MessageLoadingText
            {
                public static LocalisedKey Format(params object[] args) => LocalisedKey.Empty;
            }
            public static partial class MessageLoadingTextRetrying
            {
                public static LocalisedKey Format(params object[] args) => LocalisedKey.Empty;
            }
        }
        public static partial class Common
        {
            public static readonly LocalisedKey Retry = new("Retry");
            public static readonly LocalisedKey TryingToRetry = new("TryingToRetry");
            public static readonly LocalisedKey GenerateLogs = new("GenerateLogs");
            public static readonly LocalisedKey GenerateLogs_HelpTextMore = new("GenerateLogs_HelpTextMore");
        }
    }
    public static partial class LocalisationHelper
    {
        public static readonly LocalisedKey BytesDescription = new("BytesDescription");
        public static readonly LocalisedKey SecurityThreatDescription = new("SecurityThreatDescription");
        public static readonly LocalisedKey TrackerDescription = new("TrackerDescription");
        public static readonly LocalisedKey TitleText = new("TitleText");
    }
    public static partial class LocalisedStrings
    {
        public static readonly LocalisedKey PasswordVault_PasswordVaultValidateNotEmpty = new("PasswordVault_PasswordVaultValidateNotEmpty");
        public static readonly LocalisedKey General_SomethingWentWrongTryAgainMessageX = new("General_SomethingWentWrongTryAgainMessageX");
    }
    public static partial class Localization
    {
        public static readonly LocalisedKey Cancel = new("Cancel");
    }
    public static partial class LocationsList
    {
        public static readonly LocalisedKey Path2_StandardFiles_FilesFolderName_Images_ToolStartup64pngFullPath = new("Path2_StandardFiles_FilesFolderName_Images_ToolStartup64pngFullPath");
    }
    public static partial class Ls
    {
        public static readonly LocalisedKey VPN = new("VPN");
        public static readonly LocalisedKey Vpn_WiFi = new("Vpn_WiFi");
        public static readonly LocalisedKey Vpn_WiFiDescription = new("Vpn_WiFiDescription");
        public static readonly LocalisedKey Vpn_Protocols = new("Vpn_Protocols");
        public static readonly LocalisedKey Vpn_ProtocolsDescription = new("Vpn_ProtocolsDescription");
        public static readonly LocalisedKey Vpn_KillSwitch = new("Vpn_KillSwitch");
        public static readonly LocalisedKey Vpn_KillSwitchDescription = new("Vpn_KillSwitchDescription");
        public static readonly LocalisedKey Vpn_NarratorOn = new("Vpn_NarratorOn");
        public static readonly LocalisedKey Vpn_NarratorOff = new("Vpn_NarratorOff");
        public static readonly LocalisedKey Vpn_UDP = new("Vpn_UDP");
        public static readonly LocalisedKey Vpn_TCP = new("Vpn_TCP");
    }
    public static partial class MetricCons
    {
        public static partial class CategoryNames
        {
            public static readonly LocalisedKey KnowledgeBaseLaunched = new("KnowledgeBaseLaunched");
        }
        public static partial class ClickNames
        {
            public static readonly LocalisedKey DiskSpace = new("DiskSpace");
        }
        public static partial class PageNames
        {
            public static readonly LocalisedKey DiskSpace = new("DiskSpace");
        }
    }
    public static partial class MetricConstants
    {
        public static readonly LocalisedKey PROP_ONBOARDING = new("PROP_ONBOARDING");
        public static readonly LocalisedKey PROP_NON_ONBOARDING = new("PROP_NON_ONBOARDING");
    }
    public static partial class Models
    {
        public static partial class Colours
        {
            public static readonly LocalisedKey BOLD_TEXT_BLACK = new("BOLD_TEXT_BLACK");
            public static readonly LocalisedKey UNDERLINED_BLUE_TEXT_UNDERLINE_REMOVE = new("UNDERLINED_BLUE_TEXT_UNDERLINE_REMOVE");
            public static readonly LocalisedKey BACK_BUTTON_END = new("BACK_BUTTON_END");
        }
    }
    public static partial class MpCollectPostRequestEventsInnerProps
    {
        public static partial class OClean
        {
            public static partial class CleanScreen
            {
                public static readonly LocalisedKey Onboarding = new("Onboarding");
                public static readonly LocalisedKey JunkScen = new("JunkScen");
            }
        }
    }
    public static partial class MultiscannerWindows
    {
        public static readonly LocalisedKey ProtectionTag = new("ProtectionTag");
        public static readonly LocalisedKey ProtectionTag_name = new("ProtectionTag_name");
    }
    public static partial class Name
    {
        public static readonly LocalisedKey Button = new("Button");
    }
    public static partial class NavigationItemType
    {
        public static readonly LocalisedKey Store = new("Store");
    }
    public static partial class NotificationResult
    {
        public static readonly LocalisedKey Action = new("Action");
        public static readonly LocalisedKey Close = new("Close");
    }
    public static partial class OEVT
    {
        public static readonly LocalisedKey BTN_CONTACT_SUPPORT = new("BTN_CONTACT_SUPPORT");
        public static readonly LocalisedKey CANCEL = new("CANCEL");
    }
    public static partial class OWEB
    {
        public static readonly LocalisedKey GUI_0141dd90545c46e2aff77ebcd7b4a336 = new("GUI_0141dd90545c46e2aff77ebcd7b4a336");
        public static readonly LocalisedKey GUI_38b35b6d167e4ae1b70bfad0043464ab = new("GUI_38b35b6d167e4ae1b70bfad0043464ab");
        public static readonly LocalisedKey GUI_99fc7a9b475a4da494981be09003c8d5 = new("GUI_99fc7a9b475a4da494981be09003c8d5");
        public static readonly LocalisedKey GUI_d65d031ef6394a9ca541074825b36311 = new("GUI_d65d031ef6394a9ca541074825b36311");
        public static readonly LocalisedKey GUI_9ea57b0c928b44fe931d4f7b14849155 = new("GUI_9ea57b0c928b44fe931d4f7b14849155");
        public static readonly LocalisedKey GUI_33f32f604b4c41af942952ab1e3cd136 = new("GUI_33f32f604b4c41af942952ab1e3cd136");
        public static readonly LocalisedKey GUI_111e2e871a1f40bbae98707c78823dfe = new("GUI_111e2e871a1f40bbae98707c78823dfe");
        public static readonly LocalisedKey GUI_b83eeafceb1841f68dc93ede7ca71f48 = new("GUI_b83eeafceb1841f68dc93ede7ca71f48");
    }
    public static partial class Onboarding
    {
        public static readonly LocalisedKey Stable = new("Stable");
        public static readonly LocalisedKey Beta = new("Beta");
    }
    public static partial class OnboardingMultiscan
    {
        public static readonly LocalisedKey WhatWeFound = new("WhatWeFound");
        public static readonly LocalisedKey MalwareSummaryMessage = new("MalwareSummaryMessage");
    }
    public static partial class PageArea
    {
        public static readonly LocalisedKey BODY_AREA = new("BODY_AREA");
    }
    public static partial class PageAreaPosition
    {
        public static readonly LocalisedKey LEFT_POSITION = new("LEFT_POSITION");
    }
    public static partial class PlanCodes
    {
        /// <summary>
        /// Plan codes are plain consts, not LocalisedKey, so they can appear as switch cases. Each
        /// value equals its name.
        /// </summary>
        public const string GHOST_ADDON_VPN = "GHOST_ADDON_VPN";
        public const string ADDON_VPN = "ADDON_VPN";
        public const string ADDON_ADBLOCK = "ADDON_ADBLOCK";
        public const string ADDON_PASSWORD = "ADDON_PASSWORD";
        public const string GHOST_ADDON_IDENTITY = "GHOST_ADDON_IDENTITY";
        public const string ADDON_IDENTITY = "ADDON_IDENTITY";
        public const string ADDON_LICENCE_ADDITIONAL = "ADDON_LICENCE_ADDITIONAL";
        public const string ADDON_CLEANER = "ADDON_CLEANER";
        public const string ADDON_DRIVE = "ADDON_DRIVE";
    }
    public static partial class Pricing
    {
        public static readonly LocalisedKey INAPP_PURCHASE_CONTINUE_BUTTON_NO_THANKS = new("INAPP_PURCHASE_CONTINUE_BUTTON_NO_THANKS");
        public static readonly LocalisedKey INAPP_PURCHASE_PROCESSING_PAYMENT_SUBHEADER = new("INAPP_PURCHASE_PROCESSING_PAYMENT_SUBHEADER");
        public static readonly LocalisedKey INAPP_PURCHASE_FAILED_SUBHEADER = new("INAPP_PURCHASE_FAILED_SUBHEADER");
        public static readonly LocalisedKey INAPP_PURCHASE_FAILED_BUTTON1 = new("INAPP_PURCHASE_FAILED_BUTTON1");
        public static readonly LocalisedKey INAPP_PURCHASE_FAILED_BOTTOM = new("INAPP_PURCHASE_FAILED_BOTTOM");
        public static readonly LocalisedKey INAPP_PURCHASE_COMPLETE_HEADER = new("INAPP_PURCHASE_COMPLETE_HEADER");
        public static readonly LocalisedKey INAPP_PURCHASE_COMPLETE_SUBHEADER = new("INAPP_PURCHASE_COMPLETE_SUBHEADER");
        public static readonly LocalisedKey INAPP_PURCHASE_COMPLETE_ORDERNUMBER = new("INAPP_PURCHASE_COMPLETE_ORDERNUMBER");
        public static readonly LocalisedKey INAPP_PURCHASE_COMPLETE_HELP = new("INAPP_PURCHASE_COMPLETE_HELP");
        public static readonly LocalisedKey MONEY_UP_FRONT = new("MONEY_UP_FRONT");
        public static readonly LocalisedKey PRICE = new("PRICE");
        public static readonly LocalisedKey VAT = new("VAT");
        public static readonly LocalisedKey TOTAL = new("TOTAL");
        public static readonly LocalisedKey INAPP_PURCHASE_COMPLETE_BUTTON = new("INAPP_PURCHASE_COMPLETE_BUTTON");
        public static readonly LocalisedKey INAPP_PURCHASE_COMPLETE_HELP_DETAIL = new("INAPP_PURCHASE_COMPLETE_HELP_DETAIL");
        public static readonly LocalisedKey CONTACT_US = new("CONTACT_US");
        public static readonly LocalisedKey INAPP_PURCHASE_DISCOUNT_FMT = new("INAPP_PURCHASE_DISCOUNT_FMT");
        public static readonly LocalisedKey INLINE_LINE_BREAK = new("INLINE_LINE_BREAK");
        public static readonly LocalisedKey INAPP_PURCHASE_DISCLAIMER_TIER1_FMT = new("INAPP_PURCHASE_DISCLAIMER_TIER1_FMT");
        public static readonly LocalisedKey INAPP_PURCHASE_DISCLAIMER_TIER35_TERMS_FMT = new("INAPP_PURCHASE_DISCLAIMER_TIER35_TERMS_FMT");
        public static readonly LocalisedKey INAPP_PURCHASE_DISCLAIMER_TIER1_FMT_DEFAULT = new("INAPP_PURCHASE_DISCLAIMER_TIER1_FMT_DEFAULT");
        public static readonly LocalisedKey INAPP_PURCHASE_HEADER_DOUBLE_FMT = new("INAPP_PURCHASE_HEADER_DOUBLE_FMT");
        public static readonly LocalisedKey INAPP_PURCHASE_PROCESSING_PAYMENT_HEADER = new("INAPP_PURCHASE_PROCESSING_PAYMENT_HEADER");
        public static readonly LocalisedKey INAPP_PURCHASE_PENDING_HEADER = new("INAPP_PURCHASE_PENDING_HEADER");
        public static readonly LocalisedKey INAPP_PURCHASE_FEATURE1_TIER_1_2 = new("INAPP_PURCHASE_FEATURE1_TIER_1_2");
        public static readonly LocalisedKey INAPP_PURCHASE_FEATURE2_TIER_1_2 = new("INAPP_PURCHASE_FEATURE2_TIER_1_2");
        public static readonly LocalisedKey INAPP_PURCHASE_FEATURE3_TIER_1_2 = new("INAPP_PURCHASE_FEATURE3_TIER_1_2");
        public static readonly LocalisedKey INAPP_PURCHASE_FEATURE1_GENERIC = new("INAPP_PURCHASE_FEATURE1_GENERIC");
        public static readonly LocalisedKey INAPP_PURCHASE_FEATURE1_TIER_1_2_GENERIC = new("INAPP_PURCHASE_FEATURE1_TIER_1_2_GENERIC");
        public static readonly LocalisedKey INAPP_PURCHASE_FEATURE2_GENERIC = new("INAPP_PURCHASE_FEATURE2_GENERIC");
        public static readonly LocalisedKey INAPP_PURCHASE_FEATURE2_TIER_1_2_GENERIC = new("INAPP_PURCHASE_FEATURE2_TIER_1_2_GENERIC");
        public static readonly LocalisedKey INAPP_PURCHASE_FEATURE3_GENERIC = new("INAPP_PURCHASE_FEATURE3_GENERIC");
        public static readonly LocalisedKey INAPP_PURCHASE_FEATURE3_TIER_1_2_GENERIC = new("INAPP_PURCHASE_FEATURE3_TIER_1_2_GENERIC");
        public static readonly LocalisedKey INAPP_PURCHASE_CONTINUE_BUTTON_TEXT_TIER_1 = new("INAPP_PURCHASE_CONTINUE_BUTTON_TEXT_TIER_1");
        public static readonly LocalisedKey INAPP_PURCHASE_CONTINUE_BUTTON_TEXT_TIER_2_4 = new("INAPP_PURCHASE_CONTINUE_BUTTON_TEXT_TIER_2_4");
        public static readonly LocalisedKey INAPP_PURCHASE_CONTINUE_BUTTON_TEXT = new("INAPP_PURCHASE_CONTINUE_BUTTON_TEXT");
        public static readonly LocalisedKey FORMAT_DOLLAR_AMOUNT = new("FORMAT_DOLLAR_AMOUNT");
        public static readonly LocalisedKey INAPP_PURCHASE_REGULAR_PRICE_FMT = new("INAPP_PURCHASE_REGULAR_PRICE_FMT");
        public static readonly LocalisedKey INAPP_PURCHASE_NOW_PRICE_FMT = new("INAPP_PURCHASE_NOW_PRICE_FMT");
        public static readonly LocalisedKey INAPP_PURCHASE_FAILED_HEADER = new("INAPP_PURCHASE_FAILED_HEADER");
        public static readonly LocalisedKey INAPP_PURCHASE_FAILED_BUTTON2 = new("INAPP_PURCHASE_FAILED_BUTTON2");
        public static readonly LocalisedKey INAPP_PURCHASE_PENDING_SUBHEADER1 = new("INAPP_PURCHASE_PENDING_SUBHEADER1");
        public static readonly LocalisedKey INAPP_PURCHASE_PENDING_BUTTON1 = new("INAPP_PURCHASE_PENDING_BUTTON1");
        public static readonly LocalisedKey INAPP_PURCHASE_FEATURE1 = new("INAPP_PURCHASE_FEATURE1");
        public static readonly LocalisedKey INAPP_PURCHASE_FEATURE2 = new("INAPP_PURCHASE_FEATURE2");
        public static readonly LocalisedKey INAPP_PURCHASE_FEATURE3 = new("INAPP_PURCHASE_FEATURE3");
        public static readonly LocalisedKey FORMAT_DOLLAR_AMOUNT_WITH_SUFFIX = new("FORMAT_DOLLAR_AMOUNT_WITH_SUFFIX");
    }
    public static partial class PrimaryNavigationBar
    {
        public static readonly LocalisedKey TOTAL_IDENTITY = new("TOTAL_IDENTITY");
    }
    public static partial class RepairAvEngineStrings
    {
        public static readonly LocalisedKey RepairResList = new("RepairResList");
        public static readonly LocalisedKey RepairCheckResList = new("RepairCheckResList");
        public static readonly LocalisedKey RepairFailResList = new("RepairFailResList");
        public static readonly LocalisedKey RepairCheckResCityFightResList = new("RepairCheckResCityFightResList");
        public static readonly LocalisedKey ApplyingUpdateTitle = new("ApplyingUpdateTitle");
        public static readonly LocalisedKey RepairAntivirusTitle = new("RepairAntivirusTitle");
        public static readonly LocalisedKey ApplyingUpdateMainMessage = new("ApplyingUpdateMainMessage");
        public static readonly LocalisedKey RepairAntivirusMainMessageCf = new("RepairAntivirusMainMessageCf");
        public static readonly LocalisedKey ApplyingUpdateSecondaryMessage = new("ApplyingUpdateSecondaryMessage");
        public static readonly LocalisedKey RepairAntivirusSecondaryMessage = new("RepairAntivirusSecondaryMessage");
        public static readonly LocalisedKey ApplyingUpdateStatusFailureMessage = new("ApplyingUpdateStatusFailureMessage");
        public static readonly LocalisedKey RepairAntivirusStatusFailureMessage = new("RepairAntivirusStatusFailureMessage");
    }
    public static partial class Res
    {
        /// <summary>
        /// Same text as Brand.Res.AdblockStoryboard. The two consts are independent, so a change to
        /// one does not reach the other.
        /// </summary>
        public const string AdblockStoryboard = "AdblockStoryboard";
        public static readonly LocalisedKey IeIcon = new("IeIcon");
        public static readonly LocalisedKey ChromeIcon = new("ChromeIcon");
        public static readonly LocalisedKey FirefoxIcon = new("FirefoxIcon");
        public static readonly LocalisedKey OperaIcon = new("OperaIcon");
        public static readonly LocalisedKey EdgeIcon = new("EdgeIcon");
        public static partial class Assets
        {
            public static partial class Images
            {
                public static readonly LocalisedKey Icon_Scan_LayoutedWhite16 = new("Icon_Scan_LayoutedWhite16");
                public static readonly LocalisedKey Icon_Geolocation_LayoutedWhite16 = new("Icon_Geolocation_LayoutedWhite16");
                public static readonly LocalisedKey Icon_Favoris = new("Icon_Favoris");
                public static readonly LocalisedKey Icon_Networks_LayoutedWhite16 = new("Icon_Networks_LayoutedWhite16");
                public static readonly LocalisedKey Icon_Drive_LayoutedWhite16 = new("Icon_Drive_LayoutedWhite16");
                public static readonly LocalisedKey Icon_CopyFiles_LayoutedWhite16 = new("Icon_CopyFiles_LayoutedWhite16");
                public static readonly LocalisedKey Icon_SendFiles_LayoutedWhite16 = new("Icon_SendFiles_LayoutedWhite16");
                public static readonly LocalisedKey Icon_Files_LayoutedWhite16 = new("Icon_Files_LayoutedWhite16");
            }
        }
    }
    public static partial class Resources
    {
        /// <summary>
        /// "O" is the round-trip format: ISO 8601 with seven fraction digits and the offset or Z.
        /// It is the same in every culture.
        /// </summary>
        public const string SETTINGS_DEBUGGING_NOTIFICATIONS_CREATED_DATE_FORMAT = "O";
        public static readonly LocalisedKey ANALYTICS_VIEW_FEATURE_TYPE_CORE = new("ANALYTICS_VIEW_FEATURE_TYPE_CORE");
        public static readonly LocalisedKey TIMESTAMP_NORMAL_FORMAT = new("TIMESTAMP_NORMAL_FORMAT");
        /// <summary>
        /// The same standard "d" and "t" strings as Enums.MASTER_UTIL_Enums_DateFormat, and
        /// likewise culture-dependent.
        /// </summary>
        public const string DATE_FORMAT_NORMAL = "d";
        public const string TIMESTAMP_FORMAT_NORMAL = "t";
        public static readonly LocalisedKey ANALYTICS_VIEW_NAME_INBOX = new("ANALYTICS_VIEW_NAME_INBOX");
        public static readonly LocalisedKey FLYOUT_MENU_UNSAVED_CHANGE_INDICATOR = new("FLYOUT_MENU_UNSAVED_CHANGE_INDICATOR");
        public static readonly LocalisedKey StorePasswordShowcaseIcon = new("StorePasswordShowcaseIcon");
        public static readonly LocalisedKey StoreIcon_Password = new("StoreIcon_Password");
        public static readonly LocalisedKey IQ_AntiTheft = new("IQ_AntiTheft");
        public static readonly LocalisedKey StoreList_Icon_Passwords = new("StoreList_Icon_Passwords");
        public static readonly LocalisedKey IQ_Parental = new("IQ_Parental");
        public static readonly LocalisedKey DarkWebMonitoring = new("DarkWebMonitoring");
        public static readonly LocalisedKey NavigationBar_Icon_Store = new("NavigationBar_Icon_Store");
        public static readonly LocalisedKey Store_Home__24dp = new("Store_Home__24dp");
        public static readonly LocalisedKey Store_Icon_Home = new("Store_Icon_Home");
        public static readonly LocalisedKey Store_Icon_Home_Selected = new("Store_Icon_Home_Selected");
        public static partial class Images
        {
            public static readonly LocalisedKey scanLogoDarkIconCutout = new("scanLogoDarkIconCutout");
            public static readonly LocalisedKey wifiLogoDarkIconCutout = new("wifiLogoDarkIconCutout");
            public static readonly LocalisedKey ransomwareLogoDarkIconCutout = new("ransomwareLogoDarkIconCutout");
            public static readonly LocalisedKey porWallwifeLogoDarkIconCutout = new("porWallwifeLogoDarkIconCutout");
            public static readonly LocalisedKey completeLogoDarkIconCutout = new("completeLogoDarkIconCutout");
        }
    }
    public static partial class RevisitParams
    {
        public static partial class FeatureType
        {
            public static readonly LocalisedKey HomeUIAntivirus = new("HomeUIAntivirus");
        }
    }
    public static partial class S
    {
        public static readonly LocalisedKey Value = new("Value");
        public static readonly LocalisedKey Delete = new("Delete");
        public static readonly LocalisedKey WifiAutoConnect = new("WifiAutoConnect");
        public static readonly LocalisedKey On = new("On");
        public static readonly LocalisedKey Off = new("Off");
        public static readonly LocalisedKey Connection = new("Connection");
        public static readonly LocalisedKey Protocol = new("Protocol");
        public static readonly LocalisedKey Transport = new("Transport");
        public static readonly LocalisedKey VpnConnected = new("VpnConnected");
        public static readonly LocalisedKey Show = new("Show");
        public static readonly LocalisedKey Hide = new("Hide");
        public static readonly LocalisedKey VpnHasConnected = new("VpnHasConnected");
        public static readonly LocalisedKey VpnManuallyDisconnected = new("VpnManuallyDisconnected");
        public static readonly LocalisedKey VpnUnexpectedDisconnection = new("VpnUnexpectedDisconnection");
        public static readonly LocalisedKey Killswitch = new("Killswitch");
    }
    public static partial class SS
    {
        public static readonly LocalisedKey Text_General_Open = new("Text_General_Open");
        public static readonly LocalisedKey Text_General_Unknown = new("Text_General_Unknown");
        public static readonly LocalisedKey Text_Page_GettingStarted_CompleteSetup_InstallNeeded = new("Text_Page_GettingStarted_CompleteSetup_InstallNeeded");
        public static readonly LocalisedKey Text_Log_GettingStarted_Source = new("Text_Log_GettingStarted_Source");
        public static readonly LocalisedKey Text_Screen = new("Text_Screen");
        public static readonly LocalisedKey VarLitGettingStarted_SelectProductList_AnalyticsProductSuffix = new("VarLitGettingStarted_SelectProductList_AnalyticsProductSuffix");
    }
    public static partial class Schedule
    {
        public static partial class Info
        {
            public static readonly LocalisedKey ScheduleNarratorItemState = new("ScheduleNarratorItemState");
        }
    }
    public static partial class ServiceSettingsSectionKeys
    {
        public static readonly LocalisedKey ALLOW_LIST = new("ALLOW_LIST");
        public static readonly LocalisedKey CLEAN_UP_SCANS = new("CLEAN_UP_SCANS");
    }
    public static partial class SettingSection
    {
        public static partial class ADVANCED
        {
            public static LocalisedKey GetAnalyticsViewName(params object[] args) => LocalisedKey.Empty;
        }
    }
    public static partial class ShieldIcon
    {
        public static readonly LocalisedKey IconId_inbox_mainWindow = new("IconId_inbox_mainWindow");
    }
    public static partial class StringEx
    {
        /// <summary>
        /// Every member of StringEx ignores its arguments and returns LocalisedKey.Empty.
        /// </summary>
        public static LocalisedKey _9Qq(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9QR(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9Qr(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9QS(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9Qs(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9QT(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9Qt(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9QU(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9Qu(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9QV(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9Qv(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _eR(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9QW(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9Qw(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9QX(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9Qx(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9QY(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9Qy(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9QZ(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9Qz(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9qA(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9NU(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9qa(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9qB(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9qb(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9qC(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9qc(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9qD(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9qd(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9qE(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9qe(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9QF(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9qf(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9qG(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9oU(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey _9qg(params object[] args) => LocalisedKey.Empty;
    }
    public static partial class Strings
    {
        /// <summary>
        /// Each accessor method in Strings returns LocalisedKey.Empty whatever it is given. Only
        /// the fields carry key text.
        /// </summary>
        public static LocalisedKey u7OQ7UQyosZBFH1Es0a9p(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey u44yOp04np2v9tOtE2R5MqJIV2BAo28UFrFIrtJQsDJuoaIbZsWhW24kwD3(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey uLihLLb5lJ(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey usrUrhEqOMx5MPtze7QauIw1E5BaDuW3a7ylJJXEyA(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey unVCenpszzpNpUPdEmbHshMmg23W(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey uMxlV3IeySP9IaFkLVgw(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey uyE2MoKABfR00zYKjTmG(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey uaWHD3OVpe8xmWDEeyDXxJuYopU(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey uMA1dRMW0mjLc7sgoJQTf9(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey CleanUpScanMenuKey(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey utWkKW3FFCOjOCoEkdH77(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey uZxl1fVJ2GeL6xAF(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey uFRotuHP7hRsTAFBt6b2F(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey ugdOyhHqnIsJtoU5XPGEo(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey uKVMvYcAwCXHD(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey uTg1GVNeOv7LD(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey uC1EIMWu9X(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey usGkodHiI(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey u9lBNE8ttKXXeG5dqs6NSjfu1i23G7to6B8FiNLgWkDM4MrU5XiSWDfDjIaBrR0QVjMD3FKzlNoX3UN(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey StartScanMetricValue(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey uktnfrtKHXTAYCWh9x8BGq(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey uhzNfBByT9qJCGJXZdHb3(params object[] args) => LocalisedKey.Empty;
        public static readonly LocalisedKey helpSearch = new("helpSearch");
        public static readonly LocalisedKey unlocked = new("unlocked");
        public static readonly LocalisedKey lockButton = new("lockButton");
        public static readonly LocalisedKey view = new("view");
        public static readonly LocalisedKey copy = new("copy");
        public static readonly LocalisedKey edit = new("edit");
        public static readonly LocalisedKey delete = new("delete");
        public static readonly LocalisedKey addEntryTooltip = new("addEntryTooltip");
        public static readonly LocalisedKey changeMasterPassword = new("changeMasterPassword");
        public static readonly LocalisedKey settings = new("settings");
        public static readonly LocalisedKey help = new("help");
        public static readonly LocalisedKey pwVaultMessage = new("pwVaultMessage");
        public static readonly LocalisedKey pwVaultTitle = new("pwVaultTitle");
        public static readonly LocalisedKey masterPwdWatermark = new("masterPwdWatermark");
        public static readonly LocalisedKey unlockButton = new("unlockButton");
        public static readonly LocalisedKey problem = new("problem");
        public static readonly LocalisedKey ConnectionTitleDisconnected = new("ConnectionTitleDisconnected");
        public static readonly LocalisedKey ConnectionTitleConnecting = new("ConnectionTitleConnecting");
        public static readonly LocalisedKey ConnectionTitleConnected = new("ConnectionTitleConnected");
        public static readonly LocalisedKey ConnectionTitleDisconnecting = new("ConnectionTitleDisconnecting");
        public static readonly LocalisedKey ConnectedStatus = new("ConnectedStatus");
        public static readonly LocalisedKey DisconnectedStatus = new("DisconnectedStatus");
        public static readonly LocalisedKey DescriptionArgStart = new("DescriptionArgStart");
        public static readonly LocalisedKey DescriptionStatusStart = new("DescriptionStatusStart");
        public static readonly LocalisedKey DescriptionStatusEnd = new("DescriptionStatusEnd");
        public static readonly LocalisedKey DescriptionArgEnd = new("DescriptionArgEnd");
        public static readonly LocalisedKey ConnectionDescriptionConnected = new("ConnectionDescriptionConnected");
        public static readonly LocalisedKey ConnectionDescriptionDisconnected = new("ConnectionDescriptionDisconnected");
        /// <summary>
        /// A custom numeric format: at least one digit and no grouping, so 5 gives "5" and 1234
        /// gives "1234".
        /// </summary>
        public const string DaysFormat = "0";
        /// <summary>
        /// A literal separator, not one taken from the culture.
        /// </summary>
        public const string TimeSeparator = ":";
        public static readonly LocalisedKey FastestConnectionText = new("FastestConnectionText");
        public static readonly LocalisedKey SelectLocationText = new("SelectLocationText");
        public static readonly LocalisedKey ChangeLocationText = new("ChangeLocationText");
        public static readonly LocalisedKey PulseButtonDisconnectedNarration = new("PulseButtonDisconnectedNarration");
        public static readonly LocalisedKey PulseButtonConnectedNarration = new("PulseButtonConnectedNarration");
        public static readonly LocalisedKey AlreadyConnectedToFastest = new("AlreadyConnectedToFastest");
        public static readonly LocalisedKey NoServerLocation = new("NoServerLocation");
        public static readonly LocalisedKey ChangingLocationFrom = new("ChangingLocationFrom");
        public static readonly LocalisedKey ChangingLocationTo = new("ChangingLocationTo");
        public static readonly LocalisedKey MetricCategoryVpn = new("MetricCategoryVpn");
        public static readonly LocalisedKey MetricActionConnection = new("MetricActionConnection");
        public static readonly LocalisedKey MetricConnectAttempt = new("MetricConnectAttempt");
        public static readonly LocalisedKey VpnTag = new("VpnTag");
        public static readonly LocalisedKey MetricConnectSuccess = new("MetricConnectSuccess");
        public static readonly LocalisedKey MetricConnectFailure = new("MetricConnectFailure");
        public static readonly LocalisedKey MetricDisconnect = new("MetricDisconnect");
        public static readonly LocalisedKey ExistingConnectionCheckFailed = new("ExistingConnectionCheckFailed");
        public static readonly LocalisedKey NoLocationsLoaded = new("NoLocationsLoaded");
        public static readonly LocalisedKey ExistingConnectionLocationNotFound = new("ExistingConnectionLocationNotFound");
        public static readonly LocalisedKey ExistingConnectionFound = new("ExistingConnectionFound");
        public static readonly LocalisedKey ExistingConnectionFoundSuffix = new("ExistingConnectionFoundSuffix");
        public static readonly LocalisedKey MarkAllAsReadTooltip = new("MarkAllAsReadTooltip");
        public static readonly LocalisedKey ShowOlderNotifications = new("ShowOlderNotifications");
        public static readonly LocalisedKey AllowList_LearnMore = new("AllowList_LearnMore");
        public static LocalisedKey GS_GAMINGMODE_PAGE_ANALYTICS_VIEW_NAME(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey GS_GAMINGMODE_PAGE_MENU_ITEM_ANALYTICS_NAME(params object[] args) => LocalisedKey.Empty;
        public static readonly LocalisedKey GS_GAMINGMODE_PAGE_MENU_ITEM_DISPLAYNAME = new("GS_GAMINGMODE_PAGE_MENU_ITEM_DISPLAYNAME");
        public static LocalisedKey Generic_ToggleNarration_ON(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey Generic_ToggleNarration_OFF(params object[] args) => LocalisedKey.Empty;
        public static readonly LocalisedKey GS_GAMINGMODE_PAGE_TITLE = new("GS_GAMINGMODE_PAGE_TITLE");
        public static readonly LocalisedKey GS_GAMINGMODE_PAGE_DESCRIPTION = new("GS_GAMINGMODE_PAGE_DESCRIPTION");
        public static readonly LocalisedKey GS_GAMINGMODE_PAGE_BULLET1 = new("GS_GAMINGMODE_PAGE_BULLET1");
        public static readonly LocalisedKey GS_GAMINGMODE_PAGE_BULLET2 = new("GS_GAMINGMODE_PAGE_BULLET2");
        public static readonly LocalisedKey GS_GAMINGMODE_PAGE_BULLET3 = new("GS_GAMINGMODE_PAGE_BULLET3");
        public static readonly LocalisedKey GS_GAMINGMODE_PAGE_BULLET4 = new("GS_GAMINGMODE_PAGE_BULLET4");
        public static LocalisedKey GS_GENERAL_PAGE_ANALYTICS_VIEW_NAME(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey GS_GENERAL_PAGE_MENU_ITEM_ANALYTICS_NAME(params object[] args) => LocalisedKey.Empty;
        public static readonly LocalisedKey GS_GENERAL_PAGE_MENU_ITEM_DISPLAYNAME = new("GS_GENERAL_PAGE_MENU_ITEM_DISPLAYNAME");
        public static LocalisedKey Footer(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey GS_GENERAL_PAGE_FOOTER_PRIVACY(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey GS_GENERAL_PAGE_FOOTER_TERMS(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey GS_GENERAL_PAGE_FOOTER_AND(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey GS_GENERAL_PAGE_FOOTER_EULA(params object[] args) => LocalisedKey.Empty;
        public static readonly LocalisedKey GS_GENERAL_PAGE_COLOR_SCHEME_LIGHT = new("GS_GENERAL_PAGE_COLOR_SCHEME_LIGHT");
        public static readonly LocalisedKey GS_GENERAL_PAGE_COLOR_SCHEME_DARK = new("GS_GENERAL_PAGE_COLOR_SCHEME_DARK");
        public static readonly LocalisedKey GS_GENERAL_PAGE_COLOR_SCHEME_DEFAULT = new("GS_GENERAL_PAGE_COLOR_SCHEME_DEFAULT");
        public static readonly LocalisedKey GS_GENERAL_PAGE_ABOUT = new("GS_GENERAL_PAGE_ABOUT");
        public static readonly LocalisedKey GS_GENERAL_PAGE_LANGUAGE = new("GS_GENERAL_PAGE_LANGUAGE");
        public static readonly LocalisedKey GS_GENERAL_PAGE_COLOR_SCHEME = new("GS_GENERAL_PAGE_COLOR_SCHEME");
        public static readonly LocalisedKey GS_GENERAL_PAGE_VERSION_APP = new("GS_GENERAL_PAGE_VERSION_APP");
        public static readonly LocalisedKey GS_GENERAL_PAGE_VERSION_EPP = new("GS_GENERAL_PAGE_VERSION_EPP");
        public static readonly LocalisedKey GS_GENERAL_PAGE_VERSION_VDF = new("GS_GENERAL_PAGE_VERSION_VDF");
        public static readonly LocalisedKey GS_GENERAL_PAGE_VDF_PUBLISHED = new("GS_GENERAL_PAGE_VDF_PUBLISHED");
        public static readonly LocalisedKey GS_GENERAL_PAGE_VDF_CHECKED = new("GS_GENERAL_PAGE_VDF_CHECKED");
        public static LocalisedKey GS_GENERAL_PAGE_PRIVACY_POLICY_ANALYTICS_NAME(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey GS_GENERAL_PAGE_TERMS_OF_USE_ANALYTICS_NAME(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey GS_GENERAL_PAGE_EULA_ANALYTICS_NAME(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey GS_NOTIFICATIONS_PAGE_ANALYTICS_VIEW_NAME(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey GS_NOTIFICATIONS_PAGE_MENU_ITEM_ANALYTICS_NAME(params object[] args) => LocalisedKey.Empty;
        public static readonly LocalisedKey GS_NOTIFICATIONS_PAGE_MENU_ITEM_DISPLAYNAME = new("GS_NOTIFICATIONS_PAGE_MENU_ITEM_DISPLAYNAME");
        public static readonly LocalisedKey AllowList_Title = new("AllowList_Title");
        public static readonly LocalisedKey AllowList_Description = new("AllowList_Description");
        public static readonly LocalisedKey AllowList_Column_Item = new("AllowList_Column_Item");
        public static readonly LocalisedKey AllowList_Column_Type = new("AllowList_Column_Type");
        public static readonly LocalisedKey AllowList_Button_Remove_Item = new("AllowList_Button_Remove_Item");
        public static readonly LocalisedKey AllowList_Button_Add_Item = new("AllowList_Button_Add_Item");
        public static readonly LocalisedKey AllowList_Empty = new("AllowList_Empty");
        public static readonly LocalisedKey CleanUpScansMenu = new("CleanUpScansMenu");
    }
    public static partial class StringsGui
    {
        public static readonly LocalisedKey JalnoNex_Tray_OpenMenuItem = new("JalnoNex_Tray_OpenMenuItem");
        public static readonly LocalisedKey JalnoNex_Tray_VirusVault = new("JalnoNex_Tray_VirusVault");
        public static readonly LocalisedKey JalnoNex_Tray_SettingsMenuItem = new("JalnoNex_Tray_SettingsMenuItem");
        public static readonly LocalisedKey JalnoNex_Tray_CheckForUpdatesMenuItem = new("JalnoNex_Tray_CheckForUpdatesMenuItem");
        public static readonly LocalisedKey JalnoNex_Tray_CheckForDefinitionUpdatesMenuItem = new("JalnoNex_Tray_CheckForDefinitionUpdatesMenuItem");
        public static readonly LocalisedKey JalnoNex_Tray_ExitMenuItem = new("JalnoNex_Tray_ExitMenuItem");
        public static readonly LocalisedKey JalnoNex_Tray_TroubleShootingMenuItem = new("JalnoNex_Tray_TroubleShootingMenuItem");
    }
    public static partial class SwishGlyph
    {
        public static readonly LocalisedKey AppSuiteWindow = new("AppSuiteWindow");
    }
    public static partial class T
    {
        public static partial class _p0Bbkj4sJmR
        {
            /// <summary>
            /// Values equal the member names, which are used as they stand.
            /// </summary>
            public static readonly LocalisedKey kA = new("kA");
            public static readonly LocalisedKey ag = new("ag");
        }
        public static readonly LocalisedKey ClickToRevealMalwareResults = new("ClickToRevealMalwareResults");
        public static readonly LocalisedKey RealtimeBasedScanner = new("RealtimeBasedScanner");
        public static readonly LocalisedKey X0UnwantedPrograms = new("X0UnwantedPrograms");
        public static readonly LocalisedKey X1UnwantedStartItems = new("X1UnwantedStartItems");
        public static readonly LocalisedKey NoUnwantedPrograms = new("NoUnwantedPrograms");
        public static readonly LocalisedKey NoUnwantedStartItems = new("NoUnwantedStartItems");
        public static readonly LocalisedKey CleanUpScanSleekUninstaller = new("CleanUpScanSleekUninstaller");
        public static readonly LocalisedKey RemoveHighlightedItems = new("RemoveHighlightedItems");
        public static readonly LocalisedKey Remove = new("Remove");
        public static readonly LocalisedKey SkipRemaining = new("SkipRemaining");
        public static readonly LocalisedKey StartupPrograms = new("StartupPrograms");
        public static readonly LocalisedKey UpsellMoreStartupRecords = new("UpsellMoreStartupRecords");
        public static readonly LocalisedKey DoMoreThanCleanAppAndRemove1 = new("DoMoreThanCleanAppAndRemove1");
        public static readonly LocalisedKey DoMoreThanCleanApp1 = new("DoMoreThanCleanApp1");
        public static readonly LocalisedKey UpgradeNow = new("UpgradeNow");
        public static readonly LocalisedKey ViewMoreResults = new("ViewMoreResults");
        public static readonly LocalisedKey tDuringOnBoardingScan = new("tDuringOnBoardingScan");
        public static readonly LocalisedKey tPostOnBoardingScan = new("tPostOnBoardingScan");
        public static readonly LocalisedKey tCleanUpScan = new("tCleanUpScan");
        public static readonly LocalisedKey sRemove = new("sRemove");
        public static readonly LocalisedKey bDefined = new("bDefined");
        public static readonly LocalisedKey UserAttemptedToChangeStartupProgramStateButIsForbid = new("UserAttemptedToChangeStartupProgramStateButIsForbid");
        public static readonly LocalisedKey OnBoardingScanFlow = new("OnBoardingScanFlow");
        public static readonly LocalisedKey lIncompleteScanFlow = new("lIncompleteScanFlow");
        public static readonly LocalisedKey r0 = new("r0");
        public static readonly LocalisedKey Jm5jzJICoUi = new("Jm5jzJICoUi");
        public static readonly LocalisedKey Gqj6tBctUC4 = new("Gqj6tBctUC4");
        public static readonly LocalisedKey J9gvKGcAJmA = new("J9gvKGcAJmA");
        public static readonly LocalisedKey yYuvnsg5Ahg = new("yYuvnsg5Ahg");
        public static readonly LocalisedKey s3XJYRfHd4Q = new("s3XJYRfHd4Q");
        public static readonly LocalisedKey DneRSVMwc7w = new("DneRSVMwc7w");
        public static readonly LocalisedKey xjc9n28nTmA = new("xjc9n28nTmA");
        public static readonly LocalisedKey nPSTXXSMHwo = new("nPSTXXSMHwo");
        public static readonly LocalisedKey PggyyhHocDE = new("PggyyhHocDE");
        public static readonly LocalisedKey vqBag2FhLUc = new("vqBag2FhLUc");
        public static readonly LocalisedKey jkUtrVqIGyo = new("jkUtrVqIGyo");
        public static readonly LocalisedKey bPRhibeXU7s = new("bPRhibeXU7s");
        public static readonly LocalisedKey G7wOSjglay0 = new("G7wOSjglay0");
    }
    public static partial class TX
    {
        public static readonly LocalisedKey UIVpnGsAutomatic = new("UIVpnGsAutomatic");
        public static readonly LocalisedKey UIVpnGsSmartguard = new("UIVpnGsSmartguard");
        public static readonly LocalisedKey UIVpnGsStealth = new("UIVpnGsStealth");
        public static readonly LocalisedKey UIVpnGsManual = new("UIVpnGsManual");
        public static readonly LocalisedKey UIVpnSelectionRecommended = new("UIVpnSelectionRecommended");
        public static readonly LocalisedKey UIVpnSelectionSmartGuard = new("UIVpnSelectionSmartGuard");
        public static readonly LocalisedKey UIVpnSelectionStealth = new("UIVpnSelectionStealth");
        public static readonly LocalisedKey UIVpnSelectionManual = new("UIVpnSelectionManual");
        public static readonly LocalisedKey UIVpnProtocol = new("UIVpnProtocol");
    }
    public static partial class Telemetry
    {
        public static partial class Analytics
        {
            public static readonly LocalisedKey appUninstaller = new("appUninstaller");
            public static readonly LocalisedKey searchApps = new("searchApps");
            public static readonly LocalisedKey pageUninstaller = new("pageUninstaller");
        }
    }
    public static partial class Textstring
    {
        public static readonly LocalisedKey AdblockSingularBrand = new("AdblockSingularBrand");
        public static readonly LocalisedKey AdblockSingularLocative = new("AdblockSingularLocative");
        public static readonly LocalisedKey Total = new("Total");
        public static readonly LocalisedKey ThreatInfo = new("ThreatInfo");
        public static readonly LocalisedKey Get = new("Get");
    }
    public static partial class Tkeys
    {
        public static readonly LocalisedKey qr_header = new("qr_header");
        public static readonly LocalisedKey qr_code_description = new("qr_code_description");
        public static readonly LocalisedKey no_qr_code = new("no_qr_code");
    }
    public static partial class Tooltips
    {
        public static readonly LocalisedKey ServerSelectionScreenQuickConnectHeader = new("ServerSelectionScreenQuickConnectHeader");
        public static readonly LocalisedKey ServerSelectionScreenFavouriteHeader = new("ServerSelectionScreenFavouriteHeader");
        public static readonly LocalisedKey ServerSelectionScreenLocationHeader = new("ServerSelectionScreenLocationHeader");
    }
    public static partial class TopSidebarStatus
    {
        public static readonly LocalisedKey TopSidebarStatus_Vpn = new("TopSidebarStatus_Vpn");
    }
    public static partial class Tr
    {
        public static readonly LocalisedKey msgTrackingCookieResultsHeaderRemoved = new("msgTrackingCookieResultsHeaderRemoved");
        public static readonly LocalisedKey msgTrackingCookieResultsHeader = new("msgTrackingCookieResultsHeader");
        public static readonly LocalisedKey msgTrackingCookieResultsHeader_P = new("msgTrackingCookieResultsHeader_P");
        public static readonly LocalisedKey msgTrackingCookieResultsMessageRemoved = new("msgTrackingCookieResultsMessageRemoved");
        public static readonly LocalisedKey msgTrackingCookieResultsMessageRemoved_P = new("msgTrackingCookieResultsMessageRemoved_P");
        public static readonly LocalisedKey msgTrackingCookieResultsMessage = new("msgTrackingCookieResultsMessage");
        public static partial class trackingCookie
        {
            public static readonly LocalisedKey ANALYTICS_UNIQUE_NAME = new("ANALYTICS_UNIQUE_NAME");
        }
        public static readonly LocalisedKey btnTrackingCookieResults = new("btnTrackingCookieResults");
        public static readonly LocalisedKey btnTrackingCookieResultsViewAll = new("btnTrackingCookieResultsViewAll");
        public static readonly LocalisedKey lblNext = new("lblNext");
        public static readonly LocalisedKey lblBack = new("lblBack");
        public static readonly LocalisedKey lblx0_decimalformat = new("lblx0_decimalformat");
        public static readonly LocalisedKey lblDataPrivacyUpsell = new("lblDataPrivacyUpsell");
        public static readonly LocalisedKey msgDataPrivacyUpsellNoRealtime = new("msgDataPrivacyUpsellNoRealtime");
        public static readonly LocalisedKey msgDataPrivacyUpsell = new("msgDataPrivacyUpsell");
        public static readonly LocalisedKey btnDataPrivacyUpsell = new("btnDataPrivacyUpsell");
        public static readonly LocalisedKey lblNow = new("lblNow");
        public static readonly LocalisedKey trackingCookieSwish = new("trackingCookieSwish");
        public static readonly LocalisedKey trackingCookieRemovalNoBrowsers = new("trackingCookieRemovalNoBrowsers");
        public static readonly LocalisedKey trackingCookieRemovalNoBrowsersMessage = new("trackingCookieRemovalNoBrowsersMessage");
        public static readonly LocalisedKey msgMessageService = new("msgMessageService");
        public static readonly LocalisedKey trackingCookieResultsListTitle = new("trackingCookieResultsListTitle");
        public static readonly LocalisedKey trackingCookieResultsListDescription = new("trackingCookieResultsListDescription");
        public static readonly LocalisedKey btnOk = new("btnOk");
        public static readonly LocalisedKey trackerlistHeaderNumberOfTrackers = new("trackerlistHeaderNumberOfTrackers");
        public static readonly LocalisedKey trackerlistHeaderTrackers = new("trackerlistHeaderTrackers");
    }
    public static partial class Tracking
    {
        public static readonly LocalisedKey Enabled = new("Enabled");
        public static readonly LocalisedKey Disabled = new("Disabled");
        public static partial class Page_Settings_CleanUpScans
        {
            /// <summary>
            /// Every Name field under Tracking holds the key text "Name", so all of them resolve to
            /// the same entry whichever class holds them.
            /// </summary>
            public static readonly LocalisedKey Name = new("Name");
        }
        public static partial class Element_CategoryEnable
        {
            public static readonly LocalisedKey Name = new("Name");
        }
        public static partial class Element_CategoryDisable
        {
            public static readonly LocalisedKey Name = new("Name");
        }
        public static partial class Element_JunkScanCategory
        {
            public static readonly LocalisedKey Name = new("Name");
        }
        public static partial class Element_StartupScanCategory
        {
            public static readonly LocalisedKey Name = new("Name");
        }
        public static partial class Element_WebBrowserScanCategory
        {
            public static readonly LocalisedKey Name = new("Name");
        }
    }
    public static partial class TranslatableRes
    {
        public static readonly LocalisedKey ProductMaxDevices_Drive = new("ProductMaxDevices_Drive");
    }
    public static partial class Translation
    {
        public static partial class Base
        {
            public static readonly LocalisedKey Errors_AntiVirusStillRunResetSelfProtection = new("Errors_AntiVirusStillRunResetSelfProtection");
            public static readonly LocalisedKey Errors_AntiVirusStillRun = new("Errors_AntiVirusStillRun");
            public static readonly LocalisedKey Errors_AntiVirusEngineFail = new("Errors_AntiVirusEngineFail");
            public static readonly LocalisedKey Errors_AntiVirusInstallPendingReboot = new("Errors_AntiVirusInstallPendingReboot");
            public static readonly LocalisedKey Errors_AntiVirusGenericError = new("Errors_AntiVirusGenericError");
            public static readonly LocalisedKey Errors_AntivirusSdkConflictAntivirus = new("Errors_AntivirusSdkConflictAntivirus");
            public static readonly LocalisedKey Errors_RepairModeAntiVirusStillRunResetSelfProtection = new("Errors_RepairModeAntiVirusStillRunResetSelfProtection");
            public static readonly LocalisedKey Errors_AntiVirusStillRunRetryAgain = new("Errors_AntiVirusStillRunRetryAgain");
            public static readonly LocalisedKey Errors_AntiVirusInstallPendingRebootRetryAgain = new("Errors_AntiVirusInstallPendingRebootRetryAgain");
            public static readonly LocalisedKey Errors_AntiVirusNewExtractionCancelled = new("Errors_AntiVirusNewExtractionCancelled");
            public static readonly LocalisedKey Errors_AntiVirusEngineFailNow = new("Errors_AntiVirusEngineFailNow");
            public static readonly LocalisedKey Errors_RepairModeAntiVirusInstallError = new("Errors_RepairModeAntiVirusInstallError");
            public static readonly LocalisedKey Errors_AntiVirusInstallError = new("Errors_AntiVirusInstallError");
            public static readonly LocalisedKey Errors_AntivirusSdkWindowsAvWarning = new("Errors_AntivirusSdkWindowsAvWarning");
            public static readonly LocalisedKey Errors_AntivirusSdkThirdPartyWarning = new("Errors_AntivirusSdkThirdPartyWarning");
            public static readonly LocalisedKey Errors_AntiVirusEngineFailRetryAgain = new("Errors_AntiVirusEngineFailRetryAgain");
            public static readonly LocalisedKey PerformingTasks_Restart = new("PerformingTasks_Restart");
            public static readonly LocalisedKey PerformingTasks_Retry = new("PerformingTasks_Retry");
            public static readonly LocalisedKey Article_BodyNotFoundNoMatches = new("Article_BodyNotFoundNoMatches");
            public static readonly LocalisedKey CompleteSetup_Title = new("CompleteSetup_Title");
            public static readonly LocalisedKey CompleteSetup_TitleMessage = new("CompleteSetup_TitleMessage");
            public static readonly LocalisedKey CompleteSetup_Message = new("CompleteSetup_Message");
            public static readonly LocalisedKey CompleteSetup_Finished = new("CompleteSetup_Finished");
            public static readonly LocalisedKey Suite_InstalledToAppInstalled = new("Suite_InstalledToAppInstalled");
            public static readonly LocalisedKey jbaAccountExpired_Expireddescription = new("jbaAccountExpired_Expireddescription");
            public static readonly LocalisedKey jbaAccountExpired_Expiringindays = new("jbaAccountExpired_Expiringindays");
            public static readonly LocalisedKey jbaAccountExpired_Expiringindays_Plural = new("jbaAccountExpired_Expiringindays_Plural");
            public static readonly LocalisedKey jbaAccountExpired_EvaluationEnd1 = new("jbaAccountExpired_EvaluationEnd1");
            public static readonly LocalisedKey jbaAccountExpired_EvaluationEnd1_Plural = new("jbaAccountExpired_EvaluationEnd1_Plural");
            public static readonly LocalisedKey jbaAccountExpired_Expireddescription1 = new("jbaAccountExpired_Expireddescription1");
            public static readonly LocalisedKey jbaAccountExpired_Expireddescription2 = new("jbaAccountExpired_Expireddescription2");
            public static readonly LocalisedKey jbaAccountExpired_Expiringdescription2 = new("jbaAccountExpired_Expiringdescription2");
            public static readonly LocalisedKey jbaAccountExpired_UpgradeNow = new("jbaAccountExpired_UpgradeNow");
            public static readonly LocalisedKey jbaAccountExpired_RenewSubscription = new("jbaAccountExpired_RenewSubscription");
        }
    }
    public static partial class UI
    {
        public static readonly LocalisedKey MASTER_AntivirusPage_TimerIntervalComboBox_DetectionTimeFiveMinutes = new("MASTER_AntivirusPage_TimerIntervalComboBox_DetectionTimeFiveMinutes");
        public static readonly LocalisedKey MASTER_AntivirusPage_TimerIntervalComboBox_DetectionTimeFiveMinutes_a11yName = new("MASTER_AntivirusPage_TimerIntervalComboBox_DetectionTimeFiveMinutes_a11yName");
        public static readonly LocalisedKey MASTER_AntivirusPage_TimerIntervalComboBox_DetectionTime1Hour = new("MASTER_AntivirusPage_TimerIntervalComboBox_DetectionTime1Hour");
        public static readonly LocalisedKey MASTER_AntivirusPage_TimerIntervalComboBox_DetectionTime1Hour_a11yName = new("MASTER_AntivirusPage_TimerIntervalComboBox_DetectionTime1Hour_a11yName");
        public static readonly LocalisedKey MASTER_FIH_Widget_DateTime = new("MASTER_FIH_Widget_DateTime");
        public static readonly LocalisedKey MASTER_FIH_Radio_Notifications = new("MASTER_FIH_Radio_Notifications");
        public static readonly LocalisedKey MASTER_FIH_Radio_Events = new("MASTER_FIH_Radio_Events");
        public static readonly LocalisedKey MASTER_FIH_Radio_All = new("MASTER_FIH_Radio_All");
        public static readonly LocalisedKey MASTER_FIH_Grouping_Today = new("MASTER_FIH_Grouping_Today");
        public static readonly LocalisedKey MASTER_FIH_Grouping_Yesterday = new("MASTER_FIH_Grouping_Yesterday");
        public static readonly LocalisedKey MASTER_FIH_Grouping_ThisWeek = new("MASTER_FIH_Grouping_ThisWeek");
        public static readonly LocalisedKey MASTER_FIH_Grouping_LastWeek = new("MASTER_FIH_Grouping_LastWeek");
        public static readonly LocalisedKey MASTER_FIH_Grouping_ThisMonth = new("MASTER_FIH_Grouping_ThisMonth");
        public static readonly LocalisedKey MASTER_FIH_Grouping_LastMonth = new("MASTER_FIH_Grouping_LastMonth");
        public static readonly LocalisedKey MASTER_FIH_Grouping_ThisYear = new("MASTER_FIH_Grouping_ThisYear");
        public static readonly LocalisedKey MASTER_FIH_Grouping_All = new("MASTER_FIH_Grouping_All");
        public static readonly LocalisedKey MASTER_JC_Index_Category_DeskTop = new("MASTER_JC_Index_Category_DeskTop");
        public static readonly LocalisedKey MASTER_JC_Index_Category_RecycleBin = new("MASTER_JC_Index_Category_RecycleBin");
        public static readonly LocalisedKey MASTER_JC_Index_Category_BrowserCache = new("MASTER_JC_Index_Category_BrowserCache");
        public static readonly LocalisedKey MASTER_JC_Index_Category_WindowsTemp = new("MASTER_JC_Index_Category_WindowsTemp");
        public static readonly LocalisedKey MASTER_JC_Index_Category_UserTemp = new("MASTER_JC_Index_Category_UserTemp");
        public static readonly LocalisedKey MASTER_JC_Index_Category_AppCache = new("MASTER_JC_Index_Category_AppCache");
    }
    public static partial class UIAnalytics
    {
        public static readonly LocalisedKey IN_APP_PURCHASE_PREFIX = new("IN_APP_PURCHASE_PREFIX");
        public static readonly LocalisedKey IN_APP_PURCHASE_CLIENT = new("IN_APP_PURCHASE_CLIENT");
    }
    public static partial class UpgradeReferrer
    {
        public static readonly LocalisedKey CleanUpJunkCompleteMultiScan = new("CleanUpJunkCompleteMultiScan");
    }
    public static partial class UserAnalyticsHelper
    {
        public static readonly LocalisedKey USER_BALLOON_NATIVE = new("USER_BALLOON_NATIVE");
        public static readonly LocalisedKey USER_INITIATED_BALLOON_NATIIVE = new("USER_INITIATED_BALLOON_NATIIVE");
        public static readonly LocalisedKey REAL_PROTECTION_BALLOON = new("REAL_PROTECTION_BALLOON");
    }
    public static partial class ViewAnalytics
    {
        public static partial class Flow
        {
            public static readonly LocalisedKey CleanUpScanResults = new("CleanUpScanResults");
        }
        public static partial class Behaviour
        {
            public static readonly LocalisedKey Continue = new("Continue");
        }
        public static partial class Event
        {
            public static readonly LocalisedKey View = new("View");
        }
        public static partial class PostScanFlowViews
        {
            public static readonly LocalisedKey CleanUpScanTrackingCookie = new("CleanUpScanTrackingCookie");
        }
        public static partial class CommonSections
        {
            public static readonly LocalisedKey CleanUp = new("CleanUp");
        }
        public static partial class Content
        {
            public static readonly LocalisedKey UpgradeButton = new("UpgradeButton");
        }
    }
    public static partial class ViewShortcutKeys
    {
        public static readonly LocalisedKey HOME_PAGE_VIEW_DATA_BREACH_SCAN = new("HOME_PAGE_VIEW_DATA_BREACH_SCAN");
    }
    public static partial class W
    {
        public static partial class _
        {
            public static readonly LocalisedKey KJ4 = new("KJ4");
            public static readonly LocalisedKey KUF = new("KUF");
            public static readonly LocalisedKey KHq = new("KHq");
            public static readonly LocalisedKey KJ1 = new("KJ1");
            public static readonly LocalisedKey KJ2 = new("KJ2");
            public static readonly LocalisedKey KJ3 = new("KJ3");
            public static readonly LocalisedKey KW1 = new("KW1");
            public static readonly LocalisedKey KU1 = new("KU1");
            public static readonly LocalisedKey KUX = new("KUX");
            public static readonly LocalisedKey KU2 = new("KU2");
            public static readonly LocalisedKey KU4 = new("KU4");
            public static readonly LocalisedKey KV1 = new("KV1");
            public static readonly LocalisedKey KU5 = new("KU5");
            public static readonly LocalisedKey KV5 = new("KV5");
            public static readonly LocalisedKey KU6 = new("KU6");
            public static readonly LocalisedKey KV6 = new("KV6");
        }
    }
    public static partial class WPFConstants
    {
        public static readonly LocalisedKey SCANSWITCHES_SAVE_NAME = new("SCANSWITCHES_SAVE_NAME");
        public static readonly LocalisedKey SCANSWITCHES_FILENAME = new("SCANSWITCHES_FILENAME");
        public static readonly LocalisedKey SCANSWITCHES_MUTEX_ID_PREFIX = new("SCANSWITCHES_MUTEX_ID_PREFIX");
        public static readonly LocalisedKey SCANSWITCHES_MUTEX_ID_SUFFIX = new("SCANSWITCHES_MUTEX_ID_SUFFIX");
    }
    public static partial class WebAnalyticsHelper
    {
        public static readonly LocalisedKey AnalyticsLocale = new("AnalyticsLocale");
        public static readonly LocalisedKey InteractionSettingEnabled__e = new("InteractionSettingEnabled__e");
        public static readonly LocalisedKey InteractionSettingDisabled__e = new("InteractionSettingDisabled__e");
        public static readonly LocalisedKey SettingNameGamingMode__e = new("SettingNameGamingMode__e");
        public static readonly LocalisedKey SourceTrayOptionsMenu__e = new("SourceTrayOptionsMenu__e");
        public static readonly LocalisedKey LanguageEnglish = new("LanguageEnglish");
        public static readonly LocalisedKey SettingNameUserLanguage__e = new("SettingNameUserLanguage__e");
        public static readonly LocalisedKey InteractionSettingUpdated__e = new("InteractionSettingUpdated__e");
        public static readonly LocalisedKey SourceSettingsModal__e = new("SourceSettingsModal__e");
    }
    public static partial class XLoc
    {
        public static readonly LocalisedKey UninstallerUninstaller = new("UninstallerUninstaller");
        public static readonly LocalisedKey NavUninstallerDesc = new("NavUninstallerDesc");
        public static readonly LocalisedKey UninstallerMenuTooltip = new("UninstallerMenuTooltip");
        public static readonly LocalisedKey VirusVaultHeader = new("VirusVaultHeader");
        public static readonly LocalisedKey NavVirusVaultDesc = new("NavVirusVaultDesc");
        public static readonly LocalisedKey VirusVaultToolTip = new("VirusVaultToolTip");
    }
    public static partial class _Api
    {
        public static readonly LocalisedKey LightBox_Password_EditEntry = new("LightBox_Password_EditEntry");
        public static readonly LocalisedKey LightBox_Password_NewEntry = new("LightBox_Password_NewEntry");
        public static readonly LocalisedKey LightBox_Password_DisplayNameWatermarkText = new("LightBox_Password_DisplayNameWatermarkText");
        public static readonly LocalisedKey LightBox_Password_UrlWatermarkText = new("LightBox_Password_UrlWatermarkText");
        public static readonly LocalisedKey LightBox_Password_UsernameWatermarkText = new("LightBox_Password_UsernameWatermarkText");
        public static readonly LocalisedKey LightBox_Password_PasswordWatermarkText = new("LightBox_Password_PasswordWatermarkText");
        public static readonly LocalisedKey LightBox_Password_ConfirmPasswordWatermarkText = new("LightBox_Password_ConfirmPasswordWatermarkText");
        public static readonly LocalisedKey KeyboardMouse_Mouse_Global_Preview_ViewLiveStreamButtonTooltip = new("KeyboardMouse_Mouse_Global_Preview_ViewLiveStreamButtonTooltip");
        public static readonly LocalisedKey Button_Copy = new("Button_Copy");
        public static readonly LocalisedKey LightBox_Password_GenerateButtonToolTip = new("LightBox_Password_GenerateButtonToolTip");
        public static readonly LocalisedKey Button_Ok = new("Button_Ok");
        public static readonly LocalisedKey Button_Cancel = new("Button_Cancel");
        public static readonly LocalisedKey LightBox_Password_Error_InvalidDisplayName = new("LightBox_Password_Error_InvalidDisplayName");
        public static readonly LocalisedKey LightBox_Password_Error_Confirm_InvalidPassword = new("LightBox_Password_Error_Confirm_InvalidPassword");
        public static readonly LocalisedKey LightBox_Password_Error_Confirm_PasswordDoesntMatch = new("LightBox_Password_Error_Confirm_PasswordDoesntMatch");
        public static readonly LocalisedKey LightBox_Password_Error_Invalid = new("LightBox_Password_Error_Invalid");
        public static readonly LocalisedKey LightBox_Password_Error_NullPassword = new("LightBox_Password_Error_NullPassword");
        public static partial class LightBox_Password_SaveEntryFail
        {
            public static LocalisedKey Args(params object[] args) => LocalisedKey.Empty;
        }
        public static partial class LightBox_Password_AddEntryFail
        {
            public static LocalisedKey Args(params object[] args) => LocalisedKey.Empty;
        }
        public static readonly LocalisedKey LightBox_Password_OldPasswordWatermarkText = new("LightBox_Password_OldPasswordWatermarkText");
        public static readonly LocalisedKey LightBox_Password_NewPassWordWatermarkText = new("LightBox_Password_NewPassWordWatermarkText");
        public static readonly LocalisedKey LightBox_Password_ChangeMasterPassword = new("LightBox_Password_ChangeMasterPassword");
        public static readonly LocalisedKey LightBox_Password_ChangeMasterText = new("LightBox_Password_ChangeMasterText");
        public static readonly LocalisedKey LightBox_Password_Error_NewMasterPasswordRequired = new("LightBox_Password_Error_NewMasterPasswordRequired");
        public static readonly LocalisedKey LightBox_Password_Error_NewMasterPasswordMustBeDifferent = new("LightBox_Password_Error_NewMasterPasswordMustBeDifferent");
        public static readonly LocalisedKey LightBox_Password_Error_NewMasterPasswordDoesntMatch = new("LightBox_Password_Error_NewMasterPasswordDoesntMatch");
        public static readonly LocalisedKey LightBox_Password_Error_Required = new("LightBox_Password_Error_Required");
        public static readonly LocalisedKey LightBox_Password_Error_OldPwdIncorrect = new("LightBox_Password_Error_OldPwdIncorrect");
        public static partial class LightBox_Password_PasswordChangeFailed
        {
            public static LocalisedKey Args(params object[] args) => LocalisedKey.Empty;
        }
    }
    public static partial class k
    {
        public static partial class _965722a35ea4aa15
        {
            public static partial class k
            {
                public static readonly LocalisedKey _925931b973ba9bd6 = new("_925931b973ba9bd6");
                public static readonly LocalisedKey _38dbf43e87a0147a = new("_38dbf43e87a0147a");
                public static readonly LocalisedKey _4dba322d541244ab = new("_4dba322d541244ab");
                public static readonly LocalisedKey _c4f15bd0a5318a82 = new("_c4f15bd0a5318a82");
                public static readonly LocalisedKey _04999fa3a1353594 = new("_04999fa3a1353594");
                public static readonly LocalisedKey _fe9c0b75a9bc2f0e = new("_fe9c0b75a9bc2f0e");
                public static readonly LocalisedKey _2e95a60f3fc62547 = new("_2e95a60f3fc62547");
                public static readonly LocalisedKey _488157355fde76ef = new("_488157355fde76ef");
                public static readonly LocalisedKey _93f27cd7638ec369 = new("_93f27cd7638ec369");
                public static readonly LocalisedKey _48c8a0779cb30c43 = new("_48c8a0779cb30c43");
                public static readonly LocalisedKey _b40fa76ed6f85813 = new("_b40fa76ed6f85813");
                public static readonly LocalisedKey _b8e7c37bc2da3189 = new("_b8e7c37bc2da3189");
                public static readonly LocalisedKey _052dfffc15fd1aea = new("_052dfffc15fd1aea");
                public static readonly LocalisedKey _888b3449fbafbcac = new("_888b3449fbafbcac");
                public static readonly LocalisedKey _effcc64ddfcadc9d = new("_effcc64ddfcadc9d");
                public static readonly LocalisedKey _e3becc2d56ec00af = new("_e3becc2d56ec00af");
                public static readonly LocalisedKey _8d5d213cae1b0785 = new("_8d5d213cae1b0785");
            }
        }
        public static partial class _ac56e2ebea336e52
        {
            public static partial class k
            {
                public static readonly LocalisedKey _e4bd8c8c58e163d9 = new("_e4bd8c8c58e163d9");
                public static readonly LocalisedKey _3a5f6e3d1336dbe8 = new("_3a5f6e3d1336dbe8");
                public static readonly LocalisedKey _d99582fecf5d0c57 = new("_d99582fecf5d0c57");
                public static readonly LocalisedKey _b20bcbcc8f72f4d2 = new("_b20bcbcc8f72f4d2");
            }
        }
    }
    public static partial class lang
    {
        public static readonly LocalisedKey Store_Coupon_Message = new("Store_Coupon_Message");
        public static readonly LocalisedKey Common_ExclusiveOffer = new("Common_ExclusiveOffer");
        public static readonly LocalisedKey Coupon_Intro_Body = new("Coupon_Intro_Body");
        public static readonly LocalisedKey Store_Coupon_VPNDetection = new("Store_Coupon_VPNDetection");
        public static readonly LocalisedKey Store_Coupon_VPNDetection_Desc = new("Store_Coupon_VPNDetection_Desc");
        public static readonly LocalisedKey Store_Coupon_GeolocationDetection = new("Store_Coupon_GeolocationDetection");
        public static readonly LocalisedKey Store_Coupon_GeolocationDetection_Desc = new("Store_Coupon_GeolocationDetection_Desc");
        public static readonly LocalisedKey Store_Coupon_AutomaticSearch = new("Store_Coupon_AutomaticSearch");
        public static readonly LocalisedKey Store_Coupon_AutomaticSearch_Desc = new("Store_Coupon_AutomaticSearch_Desc");
        public static readonly LocalisedKey Store_Coupon_Action = new("Store_Coupon_Action");
        public static readonly LocalisedKey Store_Coupon_Action_Desc = new("Store_Coupon_Action_Desc");
        public static readonly LocalisedKey Common_SupportedBrowsers = new("Common_SupportedBrowsers");
        public static readonly LocalisedKey Store_Drive_Message = new("Store_Drive_Message");
        public static readonly LocalisedKey Store_Drive_Title = new("Store_Drive_Title");
        public static readonly LocalisedKey Store_Drive_Intro = new("Store_Drive_Intro");
        public static readonly LocalisedKey Product_Drive_CryptoFolders = new("Product_Drive_CryptoFolders");
        public static readonly LocalisedKey Product_Drive_CryptoFolders_Desc = new("Product_Drive_CryptoFolders_Desc");
        public static readonly LocalisedKey Product_Drive_EmergencyProtect = new("Product_Drive_EmergencyProtect");
        public static readonly LocalisedKey Product_Drive_EmergencyProtect_Desc = new("Product_Drive_EmergencyProtect_Desc");
        public static readonly LocalisedKey Product_Drive_CloudStorage = new("Product_Drive_CloudStorage");
        public static readonly LocalisedKey Product_Drive_CloudStorage_Desc = new("Product_Drive_CloudStorage_Desc");
        public static readonly LocalisedKey Store_Drive_Recover = new("Store_Drive_Recover");
        public static readonly LocalisedKey Store_Drive_Recover_Desc = new("Store_Drive_Recover_Desc");
    }
    public static partial class pu
    {
        public static readonly LocalisedKey dsearchprotect_wide = new("dsearchprotect_wide");
        public static readonly LocalisedKey dsearchprotect_icon = new("dsearchprotect_icon");
        public static readonly LocalisedKey secure_ocean = new("secure_ocean");
        public static readonly LocalisedKey tips_icon = new("tips_icon");
        public static readonly LocalisedKey everest_icon = new("everest_icon");
        public static readonly LocalisedKey secure_bargaining = new("secure_bargaining");
    }
    public static partial class ticon
    {
        public static readonly LocalisedKey Touch = new("Touch");
    }
    public static partial class tr
    {
        /// <summary>
        /// Unlike its neighbours, this calls L._I. It passes the first Func, or null when none is
        /// given, ignores the rest, and returns an ITranslatable.
        /// </summary>
        public static ITranslatable S11193(params Func<object[]>[] args) => L._I("", args.Length > 0 ? args[0] : null);
        public static LocalisedKey S11194(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey S11195(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey S11196(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey S11259(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey S11260(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey S11197(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey S11198(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey S11261(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey S861(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey S994(params object[] args) => LocalisedKey.Empty;
    }
}

namespace GUI.LangRes.Asl.View.LightBox
{
    public static partial class AccessJustOnceLightbox
    {
        /// <summary>
        /// Short texts such as "Title" recur across classes. A key is built from its text alone, so
        /// the class path is what tells them apart in code.
        /// </summary>
        public static readonly LocalisedKey Title = new("Title");
        public static readonly LocalisedKey Description2 = new("Description2");
        public static readonly LocalisedKey ConfirmButtonIcon = new("ConfirmButtonIcon");
        public static readonly LocalisedKey Graphic = new("Graphic");
        public static readonly LocalisedKey ContinueButton = new("ContinueButton");
        /// <summary>
        /// Ignores its arguments and returns LocalisedKey.Empty.
        /// </summary>
        public static LocalisedKey Description1(params object[] args) => LocalisedKey.Empty;
    }
    public static partial class BrowserCloseConfirmLightbox
    {
        public static readonly LocalisedKey Title = new("Title");
        public static LocalisedKey Message(params object[] args) => LocalisedKey.Empty;
        public static readonly LocalisedKey CloseNowAndReconnectVpn = new("CloseNowAndReconnectVpn");
        public static readonly LocalisedKey CloseIcon = new("CloseIcon");
    }
    public static partial class ConfirmLightBox
    {
    }
}

namespace GUI.Locale
{
    public static partial class LocaleText
    {
    }
}

namespace GUI.Localisation
{
    public static partial class Icons
    {
        public static partial class Dll
        {
            public static readonly LocalisedKey vopn_update_progress_bar = new("vopn_update_progress_bar");
            public static readonly LocalisedKey vopn_install_progress_bar = new("vopn_install_progress_bar");
            public static readonly LocalisedKey vopn_install_butterfly = new("vopn_install_butterfly");
            public static readonly LocalisedKey vopn_failed_butterfly = new("vopn_failed_butterfly");
        }
    }
    public static partial class System
    {
        public static partial class Shared
        {
            public static partial class Button
            {
                /// <summary>
                /// The enclosing class named System hides the System namespace for code in
                /// GUI.Localisation, so write global::System there to reach it.
                /// </summary>
                public static readonly LocalisedKey Upgrade = new("Upgrade");
            }
        }
    }
    public static partial class Views
    {
        public static partial class VPN
        {
            public static partial class Splash
            {
                public static readonly LocalisedKey Description = new("Description");
                public static readonly LocalisedKey Point1Title = new("Point1Title");
                public static readonly LocalisedKey Point1Description = new("Point1Description");
                public static readonly LocalisedKey Point2Title = new("Point2Title");
                public static readonly LocalisedKey Point2Description = new("Point2Description");
                public static readonly LocalisedKey DiscountDescription = new("DiscountDescription");
                public static readonly LocalisedKey UpgradeDescription = new("UpgradeDescription");
                public static readonly LocalisedKey Title = new("Title");
            }
            public static partial class Setup
            {
                public static readonly LocalisedKey InstallingVpn = new("InstallingVpn");
                public static readonly LocalisedKey InstallFailedTitle = new("InstallFailedTitle");
                public static readonly LocalisedKey InstallingMessage = new("InstallingMessage");
                public static readonly LocalisedKey InstallFailedMessage = new("InstallFailedMessage");
                public static readonly LocalisedKey BarDescriptionDownload = new("BarDescriptionDownload");
                public static readonly LocalisedKey BarDescriptionUnpack = new("BarDescriptionUnpack");
                public static readonly LocalisedKey BarDescriptionFinalise = new("BarDescriptionFinalise");
                public static readonly LocalisedKey Button = new("Button");
            }
        }
    }
}

namespace GUI.Localisation.GeezerMetric
{
    public static partial class SplashView
    {
    }
}

namespace GUI.LocalizedResources
{
    public static partial class LocalizationKeysLib
    {
        public static partial class GUI_Store_AdblockViewModel_cs
        {
            /// <summary>
            /// This class and GUI_Store_CleanerViewtModel_cs share key texts such as "TitleText".
            /// Only the class path separates them.
            /// </summary>
            public static readonly LocalisedKey ShowcaseItemMessage = new("ShowcaseItemMessage");
            public static readonly LocalisedKey ShowcaseItemPicture = new("ShowcaseItemPicture");
            public static readonly LocalisedKey ShowcaseItemIcon = new("ShowcaseItemIcon");
            public static readonly LocalisedKey TitleText = new("TitleText");
            public static readonly LocalisedKey MessageText = new("MessageText");
            public static readonly LocalisedKey BulletPoint1Icon = new("BulletPoint1Icon");
            public static readonly LocalisedKey BulletPoint1Title = new("BulletPoint1Title");
            public static readonly LocalisedKey BulletPoint1Message = new("BulletPoint1Message");
            public static readonly LocalisedKey BulletPoint2Icon = new("BulletPoint2Icon");
            public static readonly LocalisedKey BulletPoint2Title = new("BulletPoint2Title");
            public static readonly LocalisedKey BulletPoint2Message = new("BulletPoint2Message");
            public static readonly LocalisedKey BulletPoint3Icon = new("BulletPoint3Icon");
            public static readonly LocalisedKey BulletPoint3Title = new("BulletPoint3Title");
            public static readonly LocalisedKey BulletPoint3Message = new("BulletPoint3Message");
            public static readonly LocalisedKey BulletPoint4Icon = new("BulletPoint4Icon");
            public static readonly LocalisedKey BulletPoint4Title = new("BulletPoint4Title");
            public static readonly LocalisedKey BulletPoint4Message = new("BulletPoint4Message");
            public static readonly LocalisedKey SupportedBrowsersLabel = new("SupportedBrowsersLabel");
        }
        public static partial class GUI_ViewModel_Navigation_NavigationItem_cs
        {
            public static readonly LocalisedKey NavigationItemAwesomeFont_Cleaner = new("NavigationItemAwesomeFont_Cleaner");
            public static readonly LocalisedKey NavigationItemAwesomeFont_Coupon = new("NavigationItemAwesomeFont_Coupon");
        }
        public static partial class GUI_Store_CleanerViewtModel_cs
        {
            public static readonly LocalisedKey ShowcaseItemMessage = new("ShowcaseItemMessage");
            public static readonly LocalisedKey ShowcaseItemPicture = new("ShowcaseItemPicture");
            public static readonly LocalisedKey ShowcaseItemIcon = new("ShowcaseItemIcon");
            public static readonly LocalisedKey TitleText = new("TitleText");
            public static readonly LocalisedKey MessageText = new("MessageText");
            public static readonly LocalisedKey BulletPoint1Icon = new("BulletPoint1Icon");
            public static readonly LocalisedKey BulletPoint1Title = new("BulletPoint1Title");
            public static readonly LocalisedKey BulletPoint1Message = new("BulletPoint1Message");
            public static readonly LocalisedKey BulletPoint2Icon = new("BulletPoint2Icon");
            public static readonly LocalisedKey BulletPoint2Title = new("BulletPoint2Title");
            public static readonly LocalisedKey BulletPoint2Message = new("BulletPoint2Message");
            public static readonly LocalisedKey BulletPoint3Icon = new("BulletPoint3Icon");
            public static readonly LocalisedKey BulletPoint3Title = new("BulletPoint3Title");
            public static readonly LocalisedKey BulletPoint3Message = new("BulletPoint3Message");
            public static readonly LocalisedKey BulletPoint4Icon = new("BulletPoint4Icon");
            public static readonly LocalisedKey BulletPoint4Title = new("BulletPoint4Title");
            public static readonly LocalisedKey BulletPoint4Message = new("BulletPoint4Message");
        }
    }
}

namespace GUI.ViewModel.Windows
{
    public static partial class Localisation
    {
        /// <summary>
        /// Both title accessors return LocalisedKey.Empty whatever they are given.
        /// </summary>
        public static LocalisedKey LoginTitle(params object[] args) => LocalisedKey.Empty;
        public static LocalisedKey SignupTitle(params object[] args) => LocalisedKey.Empty;
        public static readonly LocalisedKey LoginIntro = new("LoginIntro");
        public static readonly LocalisedKey SubmitButtonText = new("SubmitButtonText");
        public static readonly LocalisedKey CreateAccountButtonText = new("CreateAccountButtonText");
        public static readonly LocalisedKey SwitchToSignup = new("SwitchToSignup");
        public static readonly LocalisedKey SwitchToLogin = new("SwitchToLogin");
        public static readonly LocalisedKey FullName = new("FullName");
        public static readonly LocalisedKey EmailAddress = new("EmailAddress");
        public static readonly LocalisedKey Password = new("Password");
        public static readonly LocalisedKey ForgotPassword = new("ForgotPassword");
        public static readonly LocalisedKey ByAuthenticatingAgree = new("ByAuthenticatingAgree");
        public static readonly LocalisedKey EndUserAgreement = new("EndUserAgreement");
        public static readonly LocalisedKey ListSeparator = new("ListSeparator");
        public static readonly LocalisedKey TermsOfService = new("TermsOfService");
        public static readonly LocalisedKey PrivacyPolicy = new("PrivacyPolicy");
        public static readonly LocalisedKey andText = new("andText");
        public static readonly LocalisedKey DisclaimerFormat = new("DisclaimerFormat");
        public static readonly LocalisedKey AnalyticsLoginViewName = new("AnalyticsLoginViewName");
        public static readonly LocalisedKey AnalyticsSignupViewName = new("AnalyticsSignupViewName");
        public static readonly LocalisedKey TermsAndPrivacyPolicy = new("TermsAndPrivacyPolicy");
        public static readonly LocalisedKey Wait30SecondsForMainWindowToOpenBeforeClosingLoginWindow = new("Wait30SecondsForMainWindowToOpenBeforeClosingLoginWindow");
        public static readonly LocalisedKey WaitFinishedMainWindowOpenDevVal = new("WaitFinishedMainWindowOpenDevVal");
        public static readonly LocalisedKey ExitBeforeLoginSuccess = new("ExitBeforeLoginSuccess");
    }
}
