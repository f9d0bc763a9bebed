using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ipc.Protos.JunkCleaner;
using SystemTools.DiskCleaner;
using Xunit;

namespace FrontEnd.Tests.SystemTools
{
    /// <summary>
    /// The junk cleaner's scan and clean rules, over a user whose folders are an empty folder the
    /// test made. Reading each file's details and deleting it go through kernel32
    /// (FindFirstFileW, DeleteFileW), so finding and removing real files is left to Windows.
    /// </summary>
    public class DiskCleanerManagerTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "junk-tests-" + Guid.NewGuid().ToString("N"));

        public DiskCleanerManagerTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public async Task EmptyFolderScanFindsNothingAndItsDetectionsCanBeCleanedOnlyOnce()
        {
            var manager = new DiskCleanerManager();
            var scannerId = Guid.NewGuid().ToString();
            var start = new StartJunkCleanerRequest
            {
                ScannerId = scannerId,
                UserContext = new JunkCleanerUser { TemporaryFolder = _dir, WinDir = _dir, LocalAppData = _dir, HomeDrive = _dir, ThreadCount = 2 },
            };
            int found = 0;

            var summary = await manager.StartDiskScan(start, (f, n, b) => { }, (f, n, b) => found++);

            Assert.Equal(0, found);
            Assert.Equal(0, summary.FoundCount);
            var temp = Assert.Single(summary.IndividualScannersSummary, s => s.ScannerType == JunkCleanerType.TemporaryFiles);
            Assert.Equal(0, temp.FoundCount);

            // The id stays taken until its detections are cleaned.
            await Assert.ThrowsAsync<InvalidOperationException>(() => manager.StartDiskScan(start, (f, n, b) => { }, (f, n, b) => { }));

            var remove = new RemoveScanDetectionsRequest { ScannerId = scannerId };
            remove.DeleteCategories.Add(JunkCleanerType.TemporaryFiles);
            var removal = await manager.CleanScanDetections(remove, (f, ok, c, b, fc, fb, p) => { });
            Assert.Equal(0, removal.RemovedCount + removal.RemovedFailureCount);

            var again = await Assert.ThrowsAsync<InvalidOperationException>(() => manager.CleanScanDetections(remove, (f, ok, c, b, fc, fb, p) => { }));
            Assert.Contains("rescan", again.Message);
        }
    }
}
