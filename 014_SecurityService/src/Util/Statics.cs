namespace SecurityService.Util
{
    /// <summary>
    /// Registry locations Windows keeps its setup state in, read to tell audit mode.
    /// </summary>
    internal static class Statics
    {
        public const string STRINGIFY_COMMA = ", ";
        /// <summary>HKLM key of the image state.</summary>
        public const string SETUP_STATE_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Setup\State";
        /// <summary>Its value name.</summary>
        public const string IMAGE_STATE_VALUE = "ImageState";
        /// <summary>The image state Windows reports while in audit mode.</summary>
        public const string IMAGE_STATE_UNDEPLOYABLE = "IMAGE_STATE_UNDEPLOYABLE";
        /// <summary>HKLM key of the setup status.</summary>
        public const string SETUP_STATUS_KEY = @"SYSTEM\Setup\Status";
        /// <summary>Its DWORD value, greater than zero while booted into audit mode.</summary>
        public const string AUDIT_BOOT_VALUE = "AuditBoot";
    }
}
