using Utilizr.Win.FileSystem;

namespace Ipc.Protos.SSApp
{
    public sealed partial class AllowListItem
    {
        /// <summary>The item's name as a full path in \\?\ form, for file, folder and process items.</summary>
        public string NameUnc => PathHelper.UncFullPath(Name);

        public bool IsFileOrFolderExclusion() => Type == AllowedItemType.File || Type == AllowedItemType.Folder;

        public bool IsProcessExclusion() => Type == AllowedItemType.Process;

        public bool IsWebsiteExclusion() => Type == AllowedItemType.Website || Type == AllowedItemType.TemporaryWebsite;
    }
}
