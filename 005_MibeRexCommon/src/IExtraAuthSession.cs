using System;

namespace MibeRex.Common
{
    /// <summary>
    /// Provides extra authentication functionality. Used to monitor the status of the extra authentication.
    /// </summary>
    public interface IExtraAuthSession
    {
        /// <summary>
        /// Raised when user status has changed.
        /// </summary>
        event EventHandler<ExtraAuthUserStatus> UserStatusChanged;

        /// <summary>
        /// Checks if the last known status for the extra authentication session is signed in.
        /// </summary>
        /// <returns><c>true</c> if the user as last known status is signing; otherwise, <c>false</c>.</returns>
        bool IsSignedIn();

        /// <summary>
        /// Signs the user out. Cleans up all locally cached session tokens.
        /// This is a one way operation. If the user wants to sign in again, a new session will need to be started.
        /// Call this method on exit or when extra authentication is disabled/globally changed.
        /// </summary>
        void SignOut();

        /// <summary>
        /// Test hook for the extra authentication session.
        /// </summary>
        /// <param name="config">The configuration passed to the hook.</param>
        /// <returns>The result returned by the hook.</returns>
        string TestHook(string config);
    }
}
