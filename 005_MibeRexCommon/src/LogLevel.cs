namespace MibeRex.Common
{
    /// <summary>
    /// Defines the amount of information contained in logs.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Value 0, so an unset or default LogLevel reads as Unspecified rather than Basic.
        /// </summary>
        Unspecified,

        /// <summary>
        /// Basic logging only.
        /// </summary>
        Basic,

        /// <summary>
        /// Advanced logging, detailed.
        /// </summary>
        Advanced,

        /// <summary>
        /// Verbose logging.
        /// </summary>
        Verbose,
    }
}
