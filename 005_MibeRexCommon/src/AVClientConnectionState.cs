namespace MibeRex.Common
{
    /// <summary>
    /// Connection states.
    /// </summary>
    public enum AVClientConnectionState
    {
        /// <summary>
        /// SDK is disconnected.
        /// </summary>
        Disconnected,

        /// <summary>
        /// SDK is waiting for messages from service.
        /// </summary>
        Connecting,

        /// <summary>
        /// SDK has established connection with the backend.
        /// </summary>
        Connected,

        Reconnecting
    }
}
