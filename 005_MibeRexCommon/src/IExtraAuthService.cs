namespace MibeRex.Common
{
    /// <summary>
    /// Provides extra authentication functionality. Used to start and monitor extra authentication session.
    /// </summary>
    public interface IExtraAuthService
    {
        /// <summary>
        /// Requests an extra authentication session to be started.
        /// Can return <see cref="ExtraAuthSignInResult.Canceled" /> if the user cancels the sign in process on portal.
        /// </summary>
        ExtraAuthSignInResult SignIn(string extraAuthConfig, string userName, string password);

        /// <summary>
        /// Gets the extra authentication mode configured for a specific company License.
        /// </summary>
        /// <param name="companyLicense">The company license.</param>
        /// <returns><see cref="ExtraAuthModes" /> used by provided license.</returns>
        string GetExtraAuthMode(string companyLicense);
    }
}
