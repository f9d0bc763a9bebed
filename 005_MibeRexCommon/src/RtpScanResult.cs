namespace MibeRex.Common
{
    /// <summary>
    /// Represents results of RTP scanning.
    /// </summary>
    public enum RtpScanResult
    {
        /// <summary>
        /// File that is scanned, is not malware.
        /// </summary>
        Clean = 0,

        /// <summary>
        /// File that is scanned, is malware.
        /// </summary>
        Malware = 1,

        /// <summary>
        /// Error occurred during processing a file.
        /// </summary>
        Error = 2
    }
}
