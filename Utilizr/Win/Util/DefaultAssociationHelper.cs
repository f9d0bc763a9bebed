using Microsoft.Win32;

namespace Utilizr.Win.Util
{
    /// <summary>
    /// Where an association is read from.
    /// </summary>
    public enum ASSOCIATIONTYPE
    {
        /// <summary>The user's own choice (Explorer's UserChoice key).</summary>
        USERCHOICE,
    }

    public static class DefaultAssociationHelper
    {
        /// <summary>
        /// The ProgId the current user chose for a file extension (".html") or URL protocol ("http");
        /// null when there is none.
        /// </summary>
        public static string GetProgId(string extensionOrProtocol, ASSOCIATIONTYPE type)
        {
            var path = extensionOrProtocol.StartsWith(".")
                ? $@"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\{extensionOrProtocol}\UserChoice"
                : $@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\{extensionOrProtocol}\UserChoice";

            using var key = Registry.CurrentUser.OpenSubKey(path, false);
            return key?.GetValue("ProgId") as string;
        }
    }
}
