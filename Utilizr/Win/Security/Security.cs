using System.Security.Principal;

namespace Utilizr.Win.Security
{
    public static class Security
    {
        /// <summary>
        /// Whether this process runs elevated as a member of Administrators.
        /// </summary>
        public static bool IsAdmin()
        {
            using var identity = WindowsIdentity.GetCurrent();
            return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
