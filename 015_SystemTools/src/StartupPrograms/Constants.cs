namespace SystemTools.StartupPrograms
{
    /// <summary>
    /// Where Windows keeps what starts with the user: the Run keys, and the shell folder values
    /// naming the per-user and common Startup folders.
    /// </summary>
    public static class Constants
    {
        public const string REGISTRY_HKCU_RUN = @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Run";
        public const string REGISTRY_HKCU_RUN_ONCE = @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\RunOnce";
        public const string REGISTRY_HKLM_RUN = @"HKEY_LOCAL_MACHINE\Software\Microsoft\Windows\CurrentVersion\Run";
        public const string REGISTRY_HKLM_RUN_32 = @"HKEY_LOCAL_MACHINE\Software\WOW6432Node\Microsoft\Windows\CurrentVersion\Run";

        /// <summary>
        /// Replacing the first with the second turns a 64-bit view path into its 32-bit one.
        /// </summary>
        public const string REGISTRY_64_PATH = @"\Software\Microsoft\";
        public const string REGISTRY_32_PATH = @"\Software\WOW6432Node\Microsoft\";

        public const string REGISTRY_STARTUP_FOLDER = @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";
        public const string REGISTRY_COMMON_STARTUP_FOLDER = @"HKEY_LOCAL_MACHINE\Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";
        public const string REGISTRY_ATTRIBUTE_USER_SHELL = "Startup";
        public const string REGISTRY_ATTRIBUTE_COMMON_STARTUP = "Common Startup";

        public const string FILE_PATH_QUOTATION = "\"";
    }
}
