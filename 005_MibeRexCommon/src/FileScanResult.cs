namespace MibeRex.Common
{
    /// <summary>
    /// Represents result of file scanning.
    /// </summary>
    public enum FileScanResult
    {
        /// <summary>
        /// File is successfully scanned.
        /// </summary>
        Success,

        /// <summary>
        /// File is excluded from scanning.
        /// </summary>
        Excluded,

        /// <summary>
        /// File is not scanned due to an error.
        /// </summary>
        Error,

        /// <summary>
        /// Engine repair is triggered due to instability.
        /// </summary>
        Repaired
    }
}
