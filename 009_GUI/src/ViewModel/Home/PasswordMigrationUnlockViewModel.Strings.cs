namespace GUI.ViewModel.Home
{
    public partial class PasswordMigrationUnlockViewModel
    {
        // Keys of this page's texts in the language resources, its log messages and analytics names.
        private const string CLEAR_PASSWORD_AND_CONTINUE = "CLEAR_PASSWORD_AND_CONTINUE";
        private const string ENTER_MASTER_PASSWORD_PASSWORD = "ENTER_MASTER_PASSWORD_PASSWORD";
        private const string IMPORT_NEW_EXTENSION_PASSWORD_FROM_EXTENSION2 = "IMPORT_NEW_EXTENSION_PASSWORD_FROM_EXTENSION2";
        private const string INCORRECT_PASSWORD = "INCORRECT_PASSWORD";
        private const string LIMITED_ERROR = "LIMITED_ERROR";
        private const string PASSWORD_NEEDED = "PASSWORD_NEEDED";
        private const string SKIP_THIS_STEP = "SKIP_THIS_STEP";
    }
}
