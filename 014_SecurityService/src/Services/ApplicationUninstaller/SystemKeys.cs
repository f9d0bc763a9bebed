namespace SecurityService.Services.ApplicationUninstaller
{
    /// <summary>
    /// Registry value names the uninstaller looks for in an application's uninstall key.
    /// </summary>
    internal static class SystemKeys
    {
        /// <summary>
        /// Left in an uninstall key by installers with changes still to commit.
        /// </summary>
        public const string HasChangesToCommittedProject = "HasChangesToCommittedProject";
    }
}
