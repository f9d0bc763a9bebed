namespace metric_geezer.Schema
{
    // Names of the metric schema the store pages send with their events.

    public static class UILocation
    {
        public const string PageStore = "page_store";
        public const string TotalDriveStoreListingPage = "total_drive_store_listing_page";
        public const string IdentityProtectionStoreListingPage = "identity_protection_store_listing_page";
    }

    public static class Behaviour
    {
        public const string Clicked_Install = "clicked_install";
    }

    public static class Component
    {
        public const string TotalDriveStoreListing = "total_drive_store_listing";
        public const string TotalCouponStoreListing = "total_coupon_store_listing";
    }

    public static class Control
    {
        public const string BtnInstall = "btn_install";
    }
}

namespace metric_geezer.Constants
{
    public static class UI_element
    {
        public const string TotalDrive = "total_drive";
        public const string IdentityProtection = "identity_protection";
    }
}

namespace metric_geezer.Constants
{
    /// <summary>
    /// Analytics view names of the store pages that name them here.
    /// </summary>
    public static class View
    {
        public const string STORE_DRIVE = "store_drive";
        public const string STORE_IDPROTECT = "store_idprotect";
    }
}
