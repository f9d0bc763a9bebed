namespace MibeRex.Common
{
    /// <summary>
    /// Specifies when access of each file will be checked by Av service.
    /// </summary>
    public enum OnAccessScanState
    {
        /// <summary>
        /// Realtime protection is disabled.
        /// </summary>
        Disabled,

        /// <summary>
        /// Realtime protection is on.
        /// </summary>
        Enabled
    }
}
