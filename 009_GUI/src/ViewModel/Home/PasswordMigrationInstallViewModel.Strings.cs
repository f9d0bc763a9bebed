namespace GUI.ViewModel.Home
{
    public partial class PasswordMigrationInstallViewModel
    {
        // Keys of this page's texts in the language resources, its log messages and analytics names.
        private const string AUTOFILL = "AUTOFILL";
        private const string AUTOFILL_DESCRIPTION = "AUTOFILL_DESCRIPTION";
        private const string BECAUSE_WE_UNDERSTAND_THAT_IT_IS_IMPORTANT_TO_CLEAR_SENSITIVE_DATA = "BECAUSE_WE_UNDERSTAND_THAT_IT_IS_IMPORTANT_TO_CLEAR_SENSITIVE_DATA";
        private const string CLEAR_SENSITIVE_DATA = "CLEAR_SENSITIVE_DATA";
        private const string DELETE = "DELETE";
        private const string DONE_EVEN_IF_I_HAVE_NO_PASSWORDS = "DONE_EVEN_IF_I_HAVE_NO_PASSWORDS";
        private const string INSTALL_EXTENSION = "INSTALL_EXTENSION";
        private const string INSTALL_EXTENSION_TO_PASSWORD_MANAGER_2 = "INSTALL_EXTENSION_TO_PASSWORD_MANAGER_2";
        /// <summary>
        /// The same value appears in the other password migration view models, so they all share
        /// one key.
        /// </summary>
        private const string LIMITED_ERROR = "LIMITED_ERROR";
        /// <summary>
        /// Unlike the keys around it, this value is not its own name. It holds the file extension
        /// ".csv", so the name and the value must not be made to match.
        /// </summary>
        private const string PASSWORD_EXPORT_FILE_EXTENSION = ".csv";
        private const string PASSWORD_EXPORT_FILE_NOT_FOUND = "PASSWORD_EXPORT_FILE_NOT_FOUND";
        private const string PASSWORD_MANAGER = "PASSWORD_MANAGER";
        private const string PASSWORD_MIGRATION_VIEW = "PASSWORD_MIGRATION_VIEW";
        private const string PASSWORD_MIGRATION_VIEW_PREFIX = "PASSWORD_MIGRATION_VIEW_PREFIX";
        private const string PASSWORD_VAULT_MIGRATION = "PASSWORD_VAULT_MIGRATION";
        private const string READ_NOW = "READ_NOW";
        private const string READ_SECURE_MESSAGE = "READ_SECURE_MESSAGE";
        private const string SENSITIVE_DATA = "SENSITIVE_DATA";
        private const string STORED_PASSWORDS_FOUND = "STORED_PASSWORDS_FOUND";
        private const string USER_NOT_FOUND = "USER_NOT_FOUND";
    }
}
