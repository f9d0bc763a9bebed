namespace MibeRex.Common
{
    /// <summary>
    /// The result of an extra authentication sign-in.
    /// </summary>
    public class ExtraAuthSignInResult
    {
        public string RefreshToken { get; set; }
    }
}
