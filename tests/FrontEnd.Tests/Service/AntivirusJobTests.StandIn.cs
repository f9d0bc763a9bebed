using System.IO;
using System.Threading.Tasks;
using Ipc.Protos.SSApp;
using Xunit;

namespace FrontEnd.Tests.Service
{
    public sealed partial class AntivirusJobTests
    {
        [Fact]
        public async Task AllowListedFolderIsLeftOutOfTheScan()
        {
            var add = new AddAllowListItemRequest();
            // The folder is allow-listed before it exists; its path must match the one the scan
            // creates exactly.
            add.AllowListItems.Add(new AllowListItem { Name = Path.Combine(_root, "allowed"), Type = AllowedItemType.Folder });
            await new SSApp.SSAppClient(_host.Channel).AddAllowListItemAsync(add);

            var scan = await ScanFolderWithEicar("allowed");

            Assert.Equal(0UL, scan.Final.Results.DetectedCount);
            // The EICAR file is neither reported nor quarantined.
            Assert.True(File.Exists(scan.Infected));
        }
    }
}
