namespace MibeRex.Common
{
    /// <summary>
    /// Status of migrating an item to quarantine.
    /// </summary>
    public enum MigrationStatus
    {
        /// <summary>
        /// Item migration succeeded.
        /// </summary>
        Success,

        /// <summary>
        /// Item migration failed.
        /// </summary>
        Failed,

        /// <summary>
        /// Quarantined item not found.
        /// </summary>
        FileNotFound,

        /// <summary>
        /// Item metadata was not valid.
        /// </summary>
        InvalidData,

        /// <summary>
        /// Not enough free disk space for migration.
        /// </summary>
        NoDiskSpace,
    }
}
