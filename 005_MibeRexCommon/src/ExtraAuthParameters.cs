namespace MibeRex.Common
{
    /// <summary>
    /// Extra authentication settings, needed when the company license asks for extra authentication.
    /// </summary>
    public class ExtraAuthParameters
    {
        public string ExtraAuthConfig { get; set; }

        public IExtraAuthSignInHandler SignInHandler { get; set; }

        /// <summary>
        /// When false, a declined sign-in stops the client from reconnecting.
        /// </summary>
        public bool RetryConnectAfterSignInError { get; set; }
    }
}
