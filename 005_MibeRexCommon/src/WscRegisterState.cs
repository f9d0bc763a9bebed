namespace MibeRex.Common
{
    /// <summary>
    /// Types of Windows Security Center state.
    /// </summary>
    public enum WscRegisterState
    {
        /// <summary>
        /// Windows Security Center is registered.
        /// </summary>
        Registered,

        /// <summary>
        /// Windows Security Center is unregistered.
        /// </summary>
        Unregistered
    }
}
