/*
 * Gives every origin a fixed integer, written out explicitly rather than left to position, so the
 * number behind a name does not shift when members are reordered or one is inserted between
 * others. The values run without gaps from 0 through 94, grouped by the comments into navigation
 * bar, inbox and window origins. The enum is int-backed, so a cast from any int succeeds, and a
 * number outside 0 to 94 gives a value that matches no named member and prints as its digits.
 */
namespace GUI.Util;

public enum SS_URL_ORIGIN
{
    /// <summary>
    /// Zero is what an unassigned enum field or default(SS_URL_ORIGIN) holds, so an origin that was
    /// never set reads as NOT_SPECIFIED rather than as a real origin.
    /// </summary>
    NOT_SPECIFIED                                           = 0,

    // Navigation bar origins
    NAVIGATION_BAR                                          = 1,
    /// <summary>
    /// The four sub-menu origins take 2 through 5, directly after NAVIGATION_BAR, so the navigation
    /// group spans 1 to 5.
    /// </summary>
    NAVIGATION_BAR_SUB_MENU_STORE                           = 2,
    NAVIGATION_BAR_SUB_MENU_ACCOUNT_SUPPORT                 = 3,
    NAVIGATION_BAR_SUB_MENU_ACCOUNT_DEVICES                 = 4,
    NAVIGATION_BAR_SUB_MENU_ACCOUNT_SHARE_LICENCE           = 5,

    // Inbox origins
    PAID_EXPIRED_NOTIFICATION                               = 6,
    /// <summary>
    /// The inbox group holds only 6 and 7, and the window origins begin right after at 8. A new
    /// inbox origin therefore cannot sit numerically beside these two and must take the next number
    /// after the highest.
    /// </summary>
    EVALUATION_EXPIRED_NOTIFICATION                         = 7,

    // Window based origins    
    LOGIN_WINDOW                                            = 8,
    /// <summary>
    /// From 8 onward each origin is one greater than the one before it. To check a new entry, a
    /// maintainer only needs to look at the highest number in the list.
    /// </summary>
    CREATED_ACCOUNT                                         = 9,
    COMPARISON_PAYWALL_WINDOW                               = 10,
    EXTENSION_SYNC_WINDOW                                   = 11,
    STATUS_VIEW                                             = 12,
    QUARANTINE_VIEW_RESTORE                                 = 13,
    QUARANTINE_VIEW_DELETE                                  = 14,
    ADBLOCK_SPLASH_VIEW                                     = 15,
    ADBLOCK_INSTALLED_VIEW                                  = 16,
    VPN_SPLASH_VIEW                                         = 17,
    PASSWORD_SPLASH_VIEW                                    = 18,
    PASSWORD_INSTALLED_VIEW                                 = 19,
    PASSWORD_VAULT_MIGRATION_VIEW                           = 20,
    ANTIVIRUS_SCAN_RESULTS_MALWARE_FOUND                    = 21,
    THREAT_CALLBACK_WINDOW                                  = 22,
    IDENTITY_SPASH_VIEW                                     = 23,
    IDENTITY_MANAGE_VIEW                                    = 24,
    DATA_BREACH_START_SCAN_VIEW                             = 25,
    DATA_BREACH_SCAN_RESULTS_VIEW                           = 26,
    DATA_BREACH_SCAN_RESULTS_NONE_VIEW                      = 27,
    DATA_BREACH_SCAN_SPECIFIC_BREACH_VIEW                   = 28,
    STORE_COMPLETE_SETUP                                    = 29,
    STORE_HOME_MYSUITE                                      = 30,
    STORE_IDENTITY                                          = 31,
    STORE_ADBLOCK                                           = 32,
    STORE_CLEANER                                           = 33,
    STORE_COUPON                                            = 34,
    STORE_BROWSER                                           = 35,
    STORE_DRIVE                                             = 36,
    STORE_PASSWORD                                          = 37,
    STORE_VPN                                               = 38,
    STORE_WEBSHIELD                                         = 39,
    STORE_SHARE_LICENCES                                    = 40,
    STORE_EXTRA_LICENCES                                    = 41,
    INBOX_MONTHLY_ROUNDUP_PAID                              = 42,
    WSC_RENEW_TRIAL                                         = 43,
    WSC_RENEW_PAID                                          = 44,
    EXPIRED_WINDOW                                          = 45,
    EVALUATION_ENDING_WINDOW                                = 46,
    OUT_OF_DEVICE_LICENCES                                  = 47,
    RATE_US                                                 = 48,
    ENABLE_AUTO_RENEWAL                                     = 49,
    LOGIN_ACCESS_VIEW                                       = 50,
    POST_LOGIN_SIGNUP                                       = 51,
    /// <summary>
    /// The SUBSCRIPTION_PLAN_VIEW origins run 52 through 61, one for each plan view and add-on. C#
    /// accepts two names with the same value, so a member slotted into this run must still take the
    /// next free number rather than one already used. Otherwise the two names would alias each
    /// other, and converting the value back to a name could return either.
    /// </summary>
    SUBSCRIPTION_PLAN_VIEW_EXPIRED                          = 52,
    SUBSCRIPTION_PLAN_VIEW_PAID                             = 53,
    SUBSCRIPTION_PLAN_VIEW_UPGRADE                          = 54,
    SUBSCRIPTION_PLAN_VIEW_ADDON_VPN                        = 55,
    SUBSCRIPTION_PLAN_VIEW_ADDON_ADBLOCK                    = 56,
    SUBSCRIPTION_PLAN_VIEW_ADDON_PASSWORD                   = 57,
    SUBSCRIPTION_PLAN_VIEW_ADDON_IDENTITY                   = 58,
    SUBSCRIPTION_PLAN_VIEW_ADDON_LICENCES                   = 59,
    SUBSCRIPTION_PLAN_VIEW_ADDON_CLEANER                    = 60,
    SUBSCRIPTION_PLAN_VIEW_ADDON_DRIVE                      = 61,
    SETTINGS_GENERAL                                        = 62,
    SETTINGS_ALLOW_LIST                                     = 63,
    INAPP_PURCHASE_SPLASH                                   = 64,
    INAPP_PURCHASE_SUCCESS                                  = 65,
    INAPP_PURCHASE_FAILED                                   = 66,
    INITAL_SETUP_SDK_SUCCESS                                = 67,
    INITIAL_SETUP_SDK_FAILURE                               = 68,
    CLEAN_UP_SCAN_JUNK_FINISHED                             = 69,
    CLEAN_UP_SCAN_TRACKING_COOKIES_FINISHED                 = 70,
    CLEAN_UP_SCAN_STARTUP_PROGRAMS_FINISHED                 = 71,
    CLEAN_UP_SCAN_BROWSERS_FINISHED                         = 72,
    /// <summary>
    /// The NATIVE_NOTIFICATION origins are not contiguous. They run 73 to 81 here and continue at
    /// 93 and 94 near the end, so code that tests for this family cannot rely on a single numeric
    /// range.
    /// </summary>
    NATIVE_NOTIFICATION                                     = 73,
    NATIVE_NOTIFICATION_REALTIME_NAG                        = 74,
    NATIVE_NOTIFICATION_TRIAL_UPGRADE_NAG                   = 75,
    NATIVE_NOTIFICATION_TRACKING_COOKIE_FOUND               = 76,
    NATIVE_NOTIFICATION_EXPIRED_ADDON_VPN                   = 77,
    NATIVE_NOTIFICATION_EXPIRED_ADDON_PASSWORD              = 78,
    NATIVE_NOTIFICATION_EXPIRED_ADDON_IDPROTECT             = 79,
    NATIVE_NOTIFICATION_EXPIRED_ADDON_ADBLOCK               = 80,
    NATIVE_NOTIFICATION_PRE_RENEWAL_OFFER                   = 81,
    EVALUATION_ENDING_ADBLOCK                               = 82,
    EVALUATION_ENDING_MOBILE                                = 83,
    ONBOARDING_SCAN_ADBLOCK_INSTALL                         = 84,
    UNINSTALL_OFFER                                         = 85,
    ONBOARDING_RESOLVE                                      = 86,
    ONBOARDING_GETPROTECTED                                 = 87,
    /// <summary>
    /// The trailing comma is allowed. The next new origin takes 95.
    /// </summary>
    ALLOW_LIST_CONFIRM                                      = 88,
    /// <summary>
    /// The values after ALLOW_LIST_CONFIRM keep counting up from 88 with no gaps. While no value is
    /// skipped or reused, the member count is the highest value plus one: 94 + 1 = 95.
    /// </summary>
    PRE_SIGN_IN_SUCCESS                                     = 89,
    PRE_SIGN_IN_FAILURE                                     = 90,
    LIGHTBOX_DELETE_MALWARE_UPPER                           = 91,
    LIGHTBOX_LEAVE_MALWARE_UPPER                            = 92,
    NATIVE_NOTIFICATION_EXPIRED_EVALUATION                  = 93,
    NATIVE_NOTIFICATION_EXPIRED_PAID                        = 94,
}
