namespace MibeRex.Common
{
    /// <summary>
    /// Represents the possible ways to decide if a file should be scanned or not.
    /// </summary>
    public enum FileScanPolicy
    {
        /// <summary>
        /// When this policy is used, we will take into account factors like the size of the file, known safe extensions, etc.
        /// to decide if a file should be scanned or not.
        /// </summary>
        Optimized,

        /// <summary>
        /// When this policy is used, all files are scanned without any exceptions.
        /// </summary>
        AllFiles,
    }
}
