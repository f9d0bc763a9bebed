// Keys the password pages are registered and looked up under (view names, analytics names and the
// language resources' keys); the value of each is its name.
namespace AMI.Generated.Constants
{
    public static class AMIConstants
    {
        public const string PANE_VIEW_PASSWORD = "PANE_VIEW_PASSWORD";
        public const string PASSWORD_VAULT_MIGRATION_FAILED = "PASSWORD_VAULT_MIGRATION_FAILED";
    }
}

namespace AMI.Generated.ViewConstants
{
    public static class ViewConstants
    {
        public static class IO
        {
            public const string TITLE_PASSWORD = "TITLE_PASSWORD";
        }

        public static class HW
        {
            public const string NAV_BTN_PASSWORD = "NAV_BTN_PASSWORD";
        }
    }
}
