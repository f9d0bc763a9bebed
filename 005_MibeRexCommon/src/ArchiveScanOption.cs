namespace MibeRex.Common
{
    /// <summary>
    /// Defines type of archive that will be scanned
    /// </summary>
    public enum ArchiveScanOption
    {
        /// <summary>
        /// All supported archives will be scanned
        /// </summary>
        All,

        /// <summary>
        /// Default types of archives will be scanned “pdf”, "chm", "rar", "zip", "cab", "gz", "7z", "jar",
        /// "rar_sfx", "tar", "ace", "nsis", "arj", "autoit", "innosetup".
        /// This is the default setting.
        /// </summary>
        Default,

        /// <summary>
        /// This option will enable scanning of archives not excluded with the Excluded Archive Types property.
        /// </summary>
        EnableExcludedArchiveTypes,
    }
}
