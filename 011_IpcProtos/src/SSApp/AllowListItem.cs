using System;
using Utilizr.Win.FileSystem;

namespace Ipc.Protos.SSApp
{
    public sealed partial class AllowListItem : SelectableItem
    {
        /// <summary>
        /// The host of a website entry: the scheme, path, query and port of an address are dropped
        /// and the host is lower-cased, so "https://Example.com/a?b" gives "example.com"; text that
        /// is not an address is trimmed and lower-cased.
        /// </summary>
        public static string SantiseUrl(string url)
        {
            var trimmed = (url ?? string.Empty).Trim();
            var withScheme = trimmed.Contains("://") ? trimmed : "http://" + trimmed;
            return Uri.TryCreate(withScheme, UriKind.Absolute, out var uri) && !string.IsNullOrEmpty(uri.Host)
                ? uri.Host.ToLowerInvariant()
                : trimmed.ToLowerInvariant();
        }

        /// <summary>Nothing of an allow list item is translated, so there is nothing to redo.</summary>
        public void InvalidateLocale()
        {
        }

        /// <summary>The item's name as a full path in \\?\ form, for file, folder and process items.</summary>
        public string NameUnc => PathHelper.UncFullPath(Name);

        public bool IsFileOrFolderExclusion() => Type == AllowedItemType.File || Type == AllowedItemType.Folder;

        public bool IsProcessExclusion() => Type == AllowedItemType.Process;

        public bool IsWebsiteExclusion() => Type == AllowedItemType.Website || Type == AllowedItemType.TemporaryWebsite;
    }
}
