using System.Threading.Tasks;

namespace MibeRex.Common
{
    /// <summary>
    /// Handles the sign in process by informing the user that he needs to sign in with his fat client.
    /// </summary>
    public interface IExtraAuthSignInHandler
    {
        /// <summary>
        /// Informs the user that extra authentication is needed, and why.
        /// Then tries to sign in the user with his fat client and returns the result.
        /// </summary>
        Task<ExtraAuthSignInResult> TrySignInAsync();
    }
}
