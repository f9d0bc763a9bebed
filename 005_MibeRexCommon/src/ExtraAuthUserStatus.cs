namespace MibeRex.Common
{
    /// <summary>
    /// Extra required authentication user status.
    /// </summary>
    public enum ExtraAuthUserStatus
    {
        /// <summary>
        /// User is signed out.
        /// </summary>
        SignedOut,

        /// <summary>
        /// User is signed in.
        /// </summary>
        SignedIn
    }
}
