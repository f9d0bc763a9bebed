/*
 * Holds one user's account, plan, upsell and mobile-download state as a LiteDB document, storing
 * each property under the field name its BsonField attribute gives and keying the document by
 * AccountId. Plain properties are read and written directly without locking. The breach-subscribed
 * email list is reached only through three methods that lock on the instance, so replacing the
 * list and reading it cannot interleave. Two static properties marked BsonIgnore build a registry
 * key path from the configured brand name; static initializers run once, so both paths stay fixed
 * for the life of the process.
 */
using System.Collections.Generic;
using LiteDB;
using Newtonsoft.Json;
using DorveNia.Api.Requests;

// ReSharper disable MemberCanBeInternal
// ReSharper disable UnusedAutoPropertyAccessor.Global

namespace SecurityService.Configuration.LocalDisk
{
    /// <summary>
    /// No access modifier is given, so the class is internal to its assembly.
    /// </summary>
    class Account
    {
        /// <summary>
        /// LiteDB treats this ObjectId as the document's _id, so it is the value that lookups and
        /// updates by id match on.
        /// </summary>
        [BsonId]
        public ObjectId AccountId { get; set; }

        [BsonField("PlanCode")]
        public string PlanCode { get; set; }

        [BsonField("PlanName")]
        public string PlanName { get; set; }

        [BsonField("AccountCreatedTimestamp")]
        public long AccountCreatedTimestamp { get; set; }

        [BsonField("PlanExpires")]
        public long PlanExpires { get; set; }

        [BsonField("DiscountPercentage")]
        public int DiscountPercentage { get; set; }

        [BsonField("IsDeviceLicenced")]
        public bool IsDeviceLicenced { get; set; }

        [BsonField("EvaluationLength")]
        public int EvaluationLength { get; set; }

        [BsonField("UserTrialTimestamp")]
        public long UserTrialTimestamp { get; set; }

        [BsonField("PreRenewalEligible")]
        public bool PreRenewalEligible { get; set; }

        [BsonField("PreRenewalDiscount")]
        public double PreRenewalDiscount { get; set; }

        [BsonField("AutoRenewalDisabledTimestamp")]
        public long AutoRenewalDisabledTimestamp { get; set; }

        [BsonField("AutoRenewalHash")]
        public string AutoRenewalHash { get; set; }

        [BsonField("AutoRenewalHashUpdatedUtc")]
        public long AutoRenewalHashUpdatedUtc { get; set; }

        [BsonField("IsChildAccount")]
        public bool IsChildAccount { get; set; }

        [BsonField("ChildAccountCount")]
        public long ChildAccountCount { get; set; }

        [BsonField("ChildDomain")]
        public string ChildDomain { get; set; }

        [BsonField("MobileInstalled")]
        public bool MobileInstalled { get; set; }

        [BsonField("Country")]
        public string Country { get; set; }

        [BsonField("NotificationId")]
        public long NotificationId { get; set; }

        /// <summary>
        /// Private, so callers must go through the locked accessors below. A null value means no
        /// list has been set, and the accessors turn that into an empty list or false.
        /// </summary>
        [BsonField("DataBreachSubscribedEmails")]
        private List<DataBreachSubscribedEmailItem> _dataBreachSubscribedEmailItem;

        [BsonField("EmailBouncedPendingUpdate")]
        public bool EmailBouncedPendingUpdate { get; set; }

        [BsonField("MobileAppDownloadQrCodeAntivirus")]
        public string MobileAppDownloadQrCodeAntivirus { get; set; }

        [BsonField("MobileDownloadQrCodeAntivirusUpdatedUtc")]
        public long MobileDownloadQrCodeAntivirusUpdatedUtc { get; set; }

        [BsonField("MobileAppDownloadQrCodeAdblock")]
        public string MobileAppDownloadQrCodeAdblock { get; set; }

        [BsonField("MobileDownloadQrCodeAdblockUpdatedUtc")]
        public long MobileDownloadQrCodeAdblockUpdatedUtc { get; set; }

        [BsonField("MobileAppDownloadQrCodePassword")]
        public string MobileAppDownloadQrCodePassword { get; set; }

        [BsonField("MobileDownloadQrCodePasswordUpdatedUtc")]
        public long MobileDownloadQrCodePasswordUpdatedUtc { get; set; }

        [BsonField("MobileAppDownloadQrCodeDrive")]
        public string MobileAppDownloadQrCodeDrive { get; set; }

        [BsonField("MobileDownloadQrCodeDriveUpdatedUtc")]
        public long MobileDownloadQrCodeDriveUpdatedUtc { get; set; }

        [BsonField("AntivirusUpsellActive")]
        public bool AntivirusUpsellActive { get; set; }

        [BsonField("AntivirusUpsellExpired")]
        public bool AntivirusUpsellExpired { get; set; }

        [BsonField("AntivirusUpsellExpiryTimestamp")]
        public long AntivirusUpsellExpiryTimestamp { get; set; }

        [BsonField("PasswordExtensionUpsellActive")]
        public bool PasswordExtensionUpsellActive { get; set; }

        [BsonField("PasswordExtensionUpsellExpired")]
        public bool PasswordExtensionUpsellExpired { get; set; }

        [BsonField("TotalDriveUpsellActive")]
        public bool TotalDriveUpsellActive { get; set; }

        [BsonField("TotalDriveUpsellExpired")]
        public bool TotalDriveUpsellExpired { get; set; }

        [BsonField("TotalCleanerUpsellActive")]
        public bool TotalCleanerUpsellActive { get; set; }

        [BsonField("TotalCleanerUpsellExpired")]
        public bool TotalCleanerUpsellExpired { get; set; }

        /// <summary>
        /// Nullable, so an unset value (null) stays distinct from an explicit false.
        /// </summary>
        [BsonField("ElsaToConfigured")]
        public bool? ElsaToConfigured { get; set; }

        [BsonField("ElsaToPurchased")]
        public long ElsaToPurchased { get; set; }
        
        [BsonField("VpnIsUpsellForBrand")]
        public bool VpnIsUpsellForBrand { get; set; }
        
        [BsonField("VpnUpsellActive")]
        public bool VpnUpsellActive { get; set; }
        
        [BsonField("VpnUpsellExpired")]
        public bool VpnUpsellExpired { get; set; }
        
        [BsonField("VpnDiscountPercentage")]
        public int VpnDiscountPercentage { get; set; }
        
        [BsonField("AdBlockIsUpsellForBrand")]
        public bool AdBlockIsUpsellForBrand { get; set; }
        
        [BsonField("AdBlockUpsellActive")]
        public bool AdBlockUpsellActive { get; set; }
        
        [BsonField("AdBlockUpsellExpired")]
        public bool AdBlockUpsellExpired { get; set; }
        
        [BsonField("AdBlockDiscountPercentage")]
        public int AdBlockDiscountPercentage { get; set; }
        
        [BsonField("PwdVaultIsUpsellForBrand")]
        public bool PwdVaultIsUpsellForBrand { get; set; }
        
        [BsonField("PwdVaultUpsellActive")]
        public bool PwdVaultUpsellActive { get; set; }
        
        [BsonField("PwdVaultUpsellExpired")]
        public bool PwdVaultUpsellExpired { get; set; }
        
        [BsonField("PwdVaultDiscountPercentage")]
        public int PwdVaultDiscountPercentage { get; set; }
        
        
        [BsonField("IdProtectIsUpsellForBrand")]
        public bool IdProtectIsUpsellForBrand { get; set; }
        
        [BsonField("IdProtectUpsellActive")]
        public bool IdProtectUpsellActive { get; set; }
        
        [BsonField("IdProtectUpsellExpired")]
        public bool IdProtectUpsellExpired { get; set; }
        
        [BsonField("IdProtectDiscountPercentage")]
        public int IdProtectDiscountPercentage { get; set; }

        [BsonField("NotifyMergeUser")]
        public bool NotifyMergeUser { get; set; }

        [BsonField("DisplayEmail")]
        public string DisplayEmail { get; set; }

        /// <summary>
        /// Neither static path is written into the account document. The subkey is relative to the
        /// current-user hive and takes its brand segment from the loaded brand configuration's
        /// BrandName.
        /// </summary>
        [BsonIgnore]
        public static string AppRegistrySubkeyPath { get; } = $@"Software\{Utilizr.Util.Loadable<Brand.Config>.Instance.BrandName}\cmax";
        /// <summary>
        /// The same subkey, prefixed with the current-user hive name.
        /// </summary>
        [BsonIgnore]
        public static string AppRegistryFullKeyPath { get; } = $@"HKEY_CURRENT_USER\{AppRegistrySubkeyPath}";
        
        /// <summary>
        /// Returns the stored list itself, not a copy, so a caller that changes it changes the
        /// account's list without holding the lock. When nothing has been set, it returns a fresh
        /// empty list that is not stored; anything added to that result is lost unless it is passed
        /// back through SetBreachSubscribedEmails.
        /// </summary>
        public List<DataBreachSubscribedEmailItem> GetBreachSubscribedEmails()
        {
            lock (this)
            {
                return _dataBreachSubscribedEmailItem ?? new List<DataBreachSubscribedEmailItem>();
            }
        }

        /// <summary>
        /// Replaces the reference under the lock and keeps the caller's list as given, so later
        /// changes to that list show through. Passing null clears it: the getter then returns an
        /// empty list and HasBreachSubscribedEmails returns false.
        /// </summary>
        public void SetBreachSubscribedEmails(List<DataBreachSubscribedEmailItem> subscribedEmails)
        {
            lock (this)
            {
                _dataBreachSubscribedEmailItem = subscribedEmails;
            }
        }

        public bool HasBreachSubscribedEmails()
        {
            lock (this)
            {
                // A null list turns the lifted comparison into null > 0, which is false. A list
                // with one item gives 1 > 0, which is true.
                return _dataBreachSubscribedEmailItem?.Count > 0;
            }
        }
    }
}
