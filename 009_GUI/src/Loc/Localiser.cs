namespace Loc.Localise
{
    /// <summary>
    /// The generated localiser of the store pages: each member is the key of a text in the
    /// language resources, which L._I / L._ look up in the current language.
    /// </summary>
    public static class Localiser_c599b083a6e942f7a5850340f2603ce2
    {
        /// <summary>
        /// Each value equals its member name. As consts, the values are copied into callers when
        /// those compile.
        /// </summary>
        public const string AdvancedSettingsSectionHeaderNavigationPrivacy = "AdvancedSettingsSectionHeaderNavigationPrivacy";
        public const string CompleteYourSetupMessage = "CompleteYourSetupMessage";
        public const string CompleteYourSetupTitle = "CompleteYourSetupTitle";
        public const string DismissPrefix = "DismissPrefix";
        public const string MetricLocationGroup_StoreMenu = "MetricLocationGroup_StoreMenu";
        public const string MyAvailableSuiteTitle = "MyAvailableSuiteTitle";
        public const string NavMenuProductOptionsBlockAdsBullet = "NavMenuProductOptionsBlockAdsBullet";
        public const string NavMenuProductOptionsBlockAdsTitle = "NavMenuProductOptionsBlockAdsTitle";
        public const string NavMenuProductOptionsEncryption = "NavMenuProductOptionsEncryption";
        public const string NavMenuProductOptionsIconData = "NavMenuProductOptionsIconData";
        public const string NavMenuProductOptionsMessage = "NavMenuProductOptionsMessage";
        public const string NavMenuProductOptionsPrivacySettingsBullet = "NavMenuProductOptionsPrivacySettingsBullet";
        public const string NavMenuProductOptionsTitle = "NavMenuProductOptionsTitle";
        public const string NavMenuProductOptionsViewOptionsBullet = "NavMenuProductOptionsViewOptionsBullet";
        public const string NavMenuProductOptionsViewOptionsTitle = "NavMenuProductOptionsViewOptionsTitle";
        public const string NavMenuWebShield = "NavMenuWebShield";
        public const string NotPartOfYourSuiteMessage = "NotPartOfYourSuiteMessage";
        public const string NotPartOfYourSuiteTitle = "NotPartOfYourSuiteTitle";
        public const string OpenIdentityProtectionLink = "OpenIdentityProtectionLink";
        public const string RecommendedProductsTabErrorContentUpdatingHidden = "RecommendedProductsTabErrorContentUpdatingHidden";
        public const string ShareLicenceLink = "ShareLicenceLink";
        public const string SharingBannerButtonText = "SharingBannerButtonText";
        public const string SharingBannerText = "SharingBannerText";
        public const string SharingBannerTitle = "SharingBannerTitle";
        public const string StoreLaunchVpnLink = "StoreLaunchVpnLink";
        public const string StoreMenu = "StoreMenu";
        public const string StoreMenuName = "StoreMenuName";
        public const string StoreNavMenuItemAdvancedSettings = "StoreNavMenuItemAdvancedSettings";
        public const string StoreQuitMessage = "StoreQuitMessage";
        public const string SubscriptionHeaderImg = "SubscriptionHeaderImg";
        public const string VpnStoreBuy = "VpnStoreBuy";
        public const string VpnStoreEnableInApp = "VpnStoreEnableInApp";
        /// <summary>
        /// The member name is used as it stands. Its value is that same text.
        /// </summary>
        public const string _11B_0301_Win_ = "_11B_0301_Win_";
        public const string _PlansView_lbl_removeProduct_error = "_PlansView_lbl_removeProduct_error";
    }
}
