namespace MibeRex.Common
{
    /// <summary>
    /// Types of on-demand/full/quick scanner's status.
    /// </summary>
    public enum ScanStatus
    {
        /// <summary>
        /// Scan is running.
        /// </summary>
        Running,

        /// <summary>
        /// Scan is stopped.
        /// </summary>
        Stopped,

        /// <summary>
        /// Scan is finished.
        /// </summary>
        Finished,

        /// <summary>
        /// Scan is finished with errors.
        /// </summary>
        Error,

        /// <summary>
        /// Scan is paused.
        /// </summary>
        Paused,

        /// <summary>
        /// Scan is preparing to pause.
        /// </summary>
        PreparingToPause,
    }
}
