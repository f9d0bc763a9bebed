namespace GUI.ViewModel.Home
{
    public partial class PasswordMigrationProcessingViewModel
    {
        // Keys of this page's texts in the language resources, its log messages and analytics names.
        private const string CREATE_PASSWORD_FILE_ON_THE_DESKTOP = "CREATE_PASSWORD_FILE_ON_THE_DESKTOP";
        private const string EXPORT_WEB_EXTENSIONS_PASSWORD = "EXPORT_WEB_EXTENSIONS_PASSWORD";
        private const string LIMITED_ERROR = "LIMITED_ERROR";
        private const string PASSWORD_EXPORT_FILE_EXTENSION = ".csv";
        private const string TRIM_RESULT_MSG = "TRIM_RESULT_MSG";
        private const string TRIM_RESULT_MSG_3 = "TRIM_RESULT_MSG_3";
    }
}
