namespace MibeRex.Common
{
    /// <summary>
    /// Webcontrol protection status.
    /// </summary>
    public enum ProtectionStatus
    {
        /// <summary>
        /// Protection is inactive
        /// </summary>
        Inactive,

        /// <summary>
        /// Protection is active
        /// </summary>
        Active
    }
}
