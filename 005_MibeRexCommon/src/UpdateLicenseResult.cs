namespace MibeRex.Common
{
    /// <summary>
    /// Possible license update results.
    /// </summary>
    public enum UpdateLicenseResult
    {
        /// <summary>
        /// License update successful.
        /// </summary>
        Success,

        /// <summary>
        /// License update successful and client application reload is needed.
        /// </summary>
        SuccessReloadNeeded
    }
}
