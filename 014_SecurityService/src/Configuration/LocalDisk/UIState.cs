/*
 * Keeps UI state in one LiteDB document: timestamps, counters and flags that decide when popups,
 * upsells, notifications and scan reminders may appear again. Most members are plain stored
 * values. The BsonIgnore properties compute answers from those values instead of being stored.
 * Three lists of products or notifications sit in private fields and change only through methods
 * of this class, which lock on the instance and add without duplicates; the lazily created
 * SplitTestInfo uses the same lock. CheckToResetForNewUser clears per-account state when the login
 * email changes, and InstalledEstimatedUtcSafe can save the whole object from inside a getter.
 */
using Ipc.Protos.Antivirus;
using Ipc.Protos.SSApp;
using LiteDB;
using static SecurityService.Constants;
using Utilizr.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Utilizr.Extensions;

namespace SecurityService.Configuration.LocalDisk;

class UIState
{
    [BsonId]
    public ObjectId UIStateId { get; set; }

    /// <summary>
    /// Tagged for storage under the name SplitTest. The public SplitTest property is BsonIgnore, so
    /// that stored name belongs to this field.
    /// </summary>
    [BsonField("SplitTest")]
    private SplitTestInfo _splitTest = new SplitTestInfo();

    [BsonIgnore]
    public SplitTestInfo SplitTest
    {
        get
        {
            // If loading leaves the field null, the first read replaces it with a default
            // instance. The lock makes concurrent first reads create a single instance and share
            // it.
            lock (this)
            {
                if (_splitTest == null)
                {
                    _splitTest = new SplitTestInfo();
                }
            }

            return _splitTest;
        }
    }

    //
    // Initial popup shown timestamps
    //

    [BsonField]
    public long LoginTimestampUtc { get; set; }

    [BsonField]
    public long InstalledEstimatedUtc { get; set; }

    /// <summary>
    /// Always returns a valid InstalledEstimatedUtc, setting and saving it to now when it was never set.
    /// </summary>
    [BsonIgnore]
    public long InstalledEstimatedUtcSafe
    {
        get
        {
            // Any positive value counts as set. Zero or a negative value is treated as never set
            // and is replaced with the current time.
            if (InstalledEstimatedUtc > 0L)
            {
                return InstalledEstimatedUtc;
            }

            InstalledEstimatedUtc = DateTime.UtcNow.ToUnixTimestamp();

            // This save runs inside a getter. If it throws, the error is only logged and the new
            // value is still returned, so it lives only in memory until this object is saved
            // again.
            try
            {
                LiteDbManager.Save(this);

            }
            catch (Exception ex)
            {
                Log.Exception(ex, UnexpectedErrorMessage);
            }

            return InstalledEstimatedUtc;
        }
    }

    [BsonField]
    public long MonthlyRoundUpStartUtc { get; set; }

    [BsonField]
    public bool WasCustomScanSetOnce { get; set; }

    [BsonField]
    public bool HasSentRealtimeDataStore { get; set; }

    [BsonField]
    public long NotificationsEstimatedPaidUpgradeUtc { get; set; }

    [BsonField]
    public long NotificationAddonUpsellShownUtc { get; set; }

    [BsonField]
    public bool PasswordVaultExported { get; set; }

    [BsonField]
    public long RateUsShownUtc { get; set; }

    [BsonField]
    public int RateUsShowCount { get; set; }

    [BsonField]
    public bool ReviewSubmitted { get; set; }

    [BsonField]
    public long LastOnDemandScanCompletedUtc { get; set; }

    [BsonField]
    public ulong LastOnDemandScanDetectionCount { get; set; }

    [BsonField]
    public OnDemandScanType LastOnDemandScanType { get; set; }

    /// <summary>
    /// Stored under the name LastEppUpdateCheckUtc. Renaming the property keeps existing documents
    /// readable, but changing the attribute name would leave stored values unread.
    /// </summary>
    [BsonField(Name = "LastEppUpdateCheckUtc")]
    public long LastQualeraUpdateCheckUtc { get; set; }

    [BsonField]
    public long LastQuarantineNotificationUtc { get; set; }

    [BsonField]
    public long LastQuarantineViewedUtc { get; set; }

    [BsonField]
    public Dictionary<string, long> DataBreachScans { get; set; } = new Dictionary<string, long>();

    [BsonField]
    public Dictionary<string, long> DataBreachLastBreachIds { get; set; } = new Dictionary<string, long>();

    [BsonIgnore]
    public long DataBreachLastDoneUtc
    {
        get
        {
            // Returns the latest scan time across all DataBreachScans entries; for example, values
            // 100 and 250 give 250. An empty dictionary returns 0, because Max over an empty list
            // throws.
            var valuesIE = DataBreachScans.Values.ToList();

            if (valuesIE.Count < 1)
            {
                return 0;
            }

            return valuesIE.Max();
        }
    }

    /// <summary>
    /// Key value pair of product type to timestamp
    /// </summary>
    [BsonField]
    public Dictionary<string, long> AddonOrderPlacedTimestampsUtc { get; set; } = new();

    [BsonIgnore]
    public bool VpnAddonOrderedWithinLast24Hours
    {
        get
        {
            // True only when a PT_VPN entry exists and that time plus one day is still in the
            // future. An order placed 23 hours ago gives true, 25 hours ago gives false, and a
            // missing entry gives false.
            if (AddonOrderPlacedTimestampsUtc.TryGetValue(PT_VPN, out var timestamp))
            {
                return timestamp.ToDateTime(DateTimeKind.Utc).AddDays(1) > DateTime.UtcNow;
            }

            return false;
        }
    }

    [BsonField]
    public long VpnUpsellShownUtc { get; set; }

    [BsonField]
    public string LastConnectedVpnServerId { get; set; }

    [BsonField]
    public string LastConnectedVpnServerCountryCode { get; set; }

    [BsonField]
    public long LastConnectedVpnTimestampUtc { get; set; }

    [BsonIgnore]
    public bool IdProtectAddonOrderedWithinLast24Hours
    {
        get
        {
            // Same 24-hour rule as VpnAddonOrderedWithinLast24Hours, keyed by PT_ID_PROTECT.
            if (AddonOrderPlacedTimestampsUtc.TryGetValue(PT_ID_PROTECT, out var timestamp))
            {
                return timestamp.ToDateTime(DateTimeKind.Utc).AddDays(1) > DateTime.UtcNow;
            }

            return false;
        }
    }

    [BsonField]
    public long IdProtectUpsellShownUtc { get; set; }

    [BsonField]
    public long PasswordUpsellShownUtc { get; set; }

    [BsonField]
    public long ExpiredAddonShownUtc { get; set; }

    [BsonField]
    public int EvaluationCountdownNotificationLastDayShown { get; set; }

    [BsonField]
    public int EvaluationCountdownNotificationSeriesIndex { get; set; }

    [BsonField]
    public bool AutoTrialUpgraded { get; set; }

    [BsonField]
    public bool TrialRevertedOnce { get; set; }

    [BsonField]
    public long LastTrialOfferUpgradeTimestampUtc { get; set; }

    public bool TrialOfferUpgradeShownOnce { get; set; }

    [BsonField]
    public long EarlyRenewalOfferShownUtc { get; set; }

    [BsonField]
    public long AnonymousAccountErrorLastShownUtc { get; set; }

    [BsonField]
    public long ExpiredEvaluationAccountPopupShownUtc { get; set; }

    [BsonField]
    public long ExpiredAccountPopupShownUtc { get; set; }

    [BsonField]
    public long ElsaToWarningShownUtc { get; set; }

    [BsonField]
    public long DataBreachCheckPromptShownUtc { get; set; }

    /// <summary>
    /// Don't show to be notification again until Server gives us a notification with a LARGER id
    /// </summary>
    [BsonField]
    public long LastShownApiPushNotificationId { get; set; }

    /// <summary>
    /// These three properties keep stored field names that differ from their C# names. The stored
    /// names, not the property names, must stay stable for existing data to load.
    /// </summary>
    [BsonField(Name = "LastScheduledAntivirusScanTimestamp")]
    public long LastScheduledAntivirusScanStartedUtc { get; set; }

    [BsonField(Name = "LastScheduledFullSystemScanTimestamp")]
    public long LastScheduledFullSystemScanStartedUtc { get; set; }

    [BsonField(Name = "LastScheduledOptimisationScanTimestamp")]
    public long LastScheduledCleanUpScanTimestampUtc { get; set; }

    [BsonField]
    public long LastMonthlyRoundUpInboxMessageShownUtc { get; set; }

    /// <summary>
    /// True when user has seen the notification once
    /// </summary>
    [BsonField]
    public bool FeatureEncouragementTrialShownOnce { get; set; }

    /// <summary>
    /// True when user has seen the notification once
    /// </summary>
    [BsonField]
    public bool FeatureEncouragementPaidShownOnce { get; set; }

    [BsonField]
    public long FreeUserRealtimeLastShownUtc { get; set; }

    [BsonField]
    public long TrialUserUpgradeLastShownUtc { get; set; }

    [BsonField]
    public string WebshieldE3SafelistVersion { get; set; } = GeneralDataIE.OriginalE3Version;

    [BsonField]
    public bool BrowserExtensionInstalledAdblock { get; set; }

    [BsonField]
    public bool BrowserExtensionInstalledWebshield { get; set; }

    [BsonField]
    public long VerifyEmailUtcLastShown { get; set; }

    [BsonField]
    public int VerifyEmailShowCount { get; set; }

    /// <summary>
    /// The interval is held as ticks, not seconds, so the one-hour default is 36,000,000,000.
    /// CheckToResetForNewUser restores this same value.
    /// </summary>
    [BsonField]
    public long VerifyEmailUtcTimeSpanToShow { get; set; } = TimeSpan.FromHours(1).Ticks;

    [BsonField]
    public bool SentBillingTrialStartForCurrentUser { get; set; }

    [BsonField]
    public long LastCompletedSetupShownUtc { get; set; }

    /// <summary>
    /// Tagged for storage as DismissedCompleteSetupProducts and changed only by the methods in this
    /// class, under the instance lock.
    /// </summary>
    [BsonField("DismissedCompleteSetupProducts")]
    private List<SuiteProduct> _dismissedCompleteSetupProducts = new();
    public void SetDimissedCompletedSetupProduct(SuiteProduct product)
    {
        lock (this)
        {
            // A product already present is ignored, so adding is idempotent and this method never
            // creates duplicates.
            if (_dismissedCompleteSetupProducts.Any(p => p == product))
            {
                return;
            }
            
            _dismissedCompleteSetupProducts.Add(product);
        }
    }

    public IReadOnlyList<SuiteProduct> GetDismissedCompletedSetupProducts()
    {
        lock (this)
        {
            // AsReadOnly wraps the live list rather than copying it, so later adds show through
            // the wrapper. After CheckToResetForNewUser swaps in a new list, a wrapper obtained
            // earlier still shows the old contents.
            return _dismissedCompleteSetupProducts.AsReadOnly();
        }
    }

    [BsonField]
    public bool SentAnyCompleteSetupAppInstalled { get; set; }

    [BsonField]
    public long EmailBouncedLastShownUtc { get; set; }

    [BsonField]
    public long LastBrowserScanUtc { get; set; }

    [BsonField]
    public long LastJunkScanUtc { get; set; }

    [BsonField]
    public string MainUiScanId { get; set; } = GeneralDataIE.OriginalE3Version;

    [BsonField]
    public string TrialRoundUpAccountId { get; set; }

    [BsonField]
    public string AccountBecameTrialId { get; set; }

    /// <summary>
    /// Some scripting can occasionally incorrectly set AccountBecameTrialId as null. Use this to know when the user became a trial
    /// </summary>
    [BsonField]
    public long AcccountBecameTrialEstimateUtc { get; set; }

    /// <summary>
    /// Tagged for storage as CrossBrandInstallStarted. It holds products whose install has started
    /// but not yet been marked successful.
    /// </summary>
    [BsonField("CrossBrandInstallStarted")]
    private List<SuiteProduct> _crossBrandInstallStarted = new();
    public void SetCrossBrandInstallStarted(SuiteProduct product)
    {
        lock (this)
        {
            // Same duplicate check as SetDimissedCompletedSetupProduct.
            if (_crossBrandInstallStarted.Any(p => p == product))
            {
                return;
            }
            
            _crossBrandInstallStarted.Add(product);
        }
    }

    public IReadOnlyList<SuiteProduct> GetCrossBrandInstallStarted()
    {
        lock (this)
        {
            // Same live-wrapper behaviour as GetDismissedCompletedSetupProducts.
            return _crossBrandInstallStarted.AsReadOnly();
        }
    }

    /// <summary>
    /// Returns false if product not found
    /// </summary>
    public bool SetCrossBrandInstallSuccess(SuiteProduct product)
    {
        lock (this)
        {
            if (!_crossBrandInstallStarted.Any(p => p == product))
            {
                return false;
            }
            
            // SetCrossBrandInstallStarted never adds duplicates, so one Remove takes the product
            // out completely. A product that was never started leaves the list untouched and gives
            // false.
            _crossBrandInstallStarted.Remove(product);
        }
        
        return true;
    }

    /// <summary>
    /// Tagged for storage as ShowOnceNotifications. It records notifications already shown so they
    /// are not repeated.
    /// </summary>
    [BsonField("ShowOnceNotifications")]
    private List<ShowOnceNotification> _showOnceNotifications = new();
    public void SetShownOnceNotifications(ShowOnceNotification toAddNowShownNotification)
    {
        lock (this)
        {
            // Same duplicate check as the other Set methods, using the == operator of
            // ShowOnceNotification.
            if (_showOnceNotifications.Any(p => p == toAddNowShownNotification))
            {
                return;
            }
            
            _showOnceNotifications.Add(toAddNowShownNotification);
        }
    }

    public IReadOnlyList<ShowOnceNotification> GetShownOnceNotifications()
    {
        lock (this)
        {
            return _showOnceNotifications.AsReadOnly();
        }
    }

    /// <summary>
    /// The dismissed setup products are cleared on every call, even for the same user. If newEmail
    /// is null, Equals throws inside the try. The error is logged after that first clear, and
    /// nothing else is reset.
    /// </summary>
    public void CheckToResetForNewUser(string newEmail, string oldEmail)
    {
        try
        {
            lock (this)
            {
                _dismissedCompleteSetupProducts = new();
            }

            // This is all only relevant if we're changing accounts
            if (newEmail.Equals(oldEmail, StringComparison.OrdinalIgnoreCase))
            {
                // Emails that differ only in case, such as UserOne and userone, count as the same
                // account. The method then returns before SaveAsync, so the cleared dismissed list
                // is stored only by a later save.
                return;
            }
            
            Log.Info(MethodBase.GetCurrentMethod().Name, $"Resetting {GetType().Name} members due to new user login...");
             
            // Only the fields set below are reset. Scan history, DataBreachScans, VPN connection
            // details, and the login and install timestamps carry over to the new account.
            AutoTrialUpgraded = false;
            DataBreachCheckPromptShownUtc = 0;
            EarlyRenewalOfferShownUtc = 0;
            EvaluationCountdownNotificationLastDayShown = 0;
            EvaluationCountdownNotificationSeriesIndex = 0;
            ExpiredAccountPopupShownUtc = 0;
            ExpiredAddonShownUtc = 0;
            ExpiredEvaluationAccountPopupShownUtc = 0;
            FeatureEncouragementPaidShownOnce = false;
            FeatureEncouragementTrialShownOnce = false;
            FreeUserRealtimeLastShownUtc = 0;
            HasSentRealtimeDataStore = false;
            TrialUserUpgradeLastShownUtc = 0;
            IdProtectUpsellShownUtc = 0;
            LastShownApiPushNotificationId = 0;
            LastTrialOfferUpgradeTimestampUtc = 0L;
            NotificationAddonUpsellShownUtc = 0;
            PasswordUpsellShownUtc = 0;
            PasswordVaultExported = false;
            RateUsShowCount = 0;
            RateUsShownUtc = 0;
            ReviewSubmitted = false;
            ElsaToWarningShownUtc = 0;
            TrialOfferUpgradeShownOnce = false;
            TrialRevertedOnce = false;
            VpnUpsellShownUtc = 0; 

            // Both lists are replaced with new instances rather than cleared, so read-only views
            // handed out earlier keep their old contents.
            lock (this)
            {
                _showOnceNotifications = new();
                _crossBrandInstallStarted = new();
            }

            VerifyEmailUtcLastShown = 0;
            VerifyEmailShowCount = 0;
            // Restores the same one-hour default in ticks that the property starts with.
            VerifyEmailUtcTimeSpanToShow = TimeSpan.FromHours(1).Ticks;
            SentBillingTrialStartForCurrentUser = false;
            LastCompletedSetupShownUtc = 0;
            SentAnyCompleteSetupAppInstalled = false;
            // Emptying the order timestamps makes both 24-hour addon checks return false for the
            // new account.
            AddonOrderPlacedTimestampsUtc.Clear();
            EmailBouncedLastShownUtc = 0;
            LiteDbManager.SaveAsync(this);
        }
        catch (Exception ex)
        {
            Log.Exception(MethodBase.GetCurrentMethod().Name, ex, UnexpectedErrorMessage);
        }
    }
}

/// <summary>
/// Flags stored through UIState.SplitTest. Their JSON keys differ from the property names; for
/// example, ShowPostOnboardingScanWindow uses the key ShowPostSmartScanLightbox. The first three
/// flags default to true and the last three to false.
/// </summary>
[Serializable]
public class SplitTestInfo
{
    [Newtonsoft.Json.JsonPropertyAttribute("ShowSmartScanProgressCookieTrayNotification")]
    public bool ShowOnboardingScanProgressCookieTrayNotification { get; set; } = true;

    [Newtonsoft.Json.JsonPropertyAttribute("ShowSmartScanProgressMalwareTrayNotification")]
    public bool ShowSmartScanProgressMalwareTrayNotification { get; set; } = true;

    [Newtonsoft.Json.JsonPropertyAttribute("ShowPostSmartScanLightbox")]
    public bool ShowPostOnboardingScanWindow { get; set; } = true;

    [Newtonsoft.Json.JsonPropertyAttribute("ShowTrialUserRatingLightbox")]
    public bool ShowTrialUserRatingWindow { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("ShowFreeUserRatingLightbox")]
    public bool ShowFreeUserRatingWindow { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("ShowVpnAddonRatingLightBox")]
    public bool ShowVpnAddonRatingWindow { get; set; }
}
