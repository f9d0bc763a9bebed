/*
 * Enumerations used by request code for account state, the app chosen for a QR code, and usage
 * reporting.
 */
namespace DorveNia.Api.Requests;

public enum AccountStatus
{
    active = 1,
    pendingSetup = 2,
    deleted = 3,
    disabled = 4
}

public enum MobileDownloadQrCodeApp
{
    Antivirus,
    Adblock,
    Password,
    Drive,
}

public enum UsageAction
{
    /// <summary>
    /// NONE is zero, the default value of an unset UsageAction field.
    /// </summary>
    NONE = 0,
    av = 1,
    startup_items = 2,
    uninstall_applications = 3,
    duplicates = 4,
    junk = 5,
    definition = 6,
    totalscan = 7,
    browser_scan = 8,
}

public enum UsageStatus
{
    start = 0,
    stop = 1,
}
