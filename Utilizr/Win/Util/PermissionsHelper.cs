using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Utilizr.Win.Util
{
    public static class PermissionsHelper
    {
        /// <summary>
        /// Gives the folder (and what it holds) an access list of full control for Administrators
        /// and SYSTEM only, no longer inherited from its parent.
        /// </summary>
        public static void AdminFullControlOnly(string directory)
        {
            var info = new DirectoryInfo(directory);
            var security = new DirectorySecurity();
            security.SetAccessRuleProtection(true, false);

            foreach (var sid in new[] { WellKnownSidType.BuiltinAdministratorsSid, WellKnownSidType.LocalSystemSid })
            {
                security.AddAccessRule(new FileSystemAccessRule(
                    new SecurityIdentifier(sid, null),
                    FileSystemRights.FullControl,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None,
                    AccessControlType.Allow));
            }
            info.SetAccessControl(security);
        }
    }
}
