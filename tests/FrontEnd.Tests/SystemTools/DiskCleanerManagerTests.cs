using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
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

        [Fact]
        public async Task CleansOfOneScanFromSeveralCallsAtOnceCleanItOnlyOnce()
        {
            var user = new JunkCleanerUser { TemporaryFolder = _dir, WinDir = _dir, LocalAppData = _dir, HomeDrive = _dir, ThreadCount = 1 };
            var scans = new List<Task<JunkCleanerScanSummary>>();
            var cleanedPerScan = new List<int>();

            for (int i = 0; i < 5; i++)
            {
                var start = new StartJunkCleanerRequest { ScannerId = Guid.NewGuid().ToString(), UserContext = user };
                scans.Add(new DiskCleanerManager().StartDiskScan(start, (f, n, b) => { }, (f, n, b) => { }));
                var remove = new RemoveScanDetectionsRequest { ScannerId = start.ScannerId };
                int ready = 0;
                bool go = false;

                // Each call to the service gets its own manager, as gRPC makes one service per call.
                var calls = Enumerable.Range(0, 4).Select(_ => Task.Factory.StartNew(() =>
                {
                    var manager = new DiskCleanerManager();
                    Interlocked.Increment(ref ready);
                    while (!Volatile.Read(ref go)) { }
                    try
                    {
                        manager.CleanScanDetections(remove, (f, ok, c, b, fc, fb, p) => { });
                        return 1;
                    }
                    catch (InvalidOperationException)
                    {
                        return 0;
                    }
                }, TaskCreationOptions.LongRunning)).ToList();
                SpinWait.SpinUntil(() => Volatile.Read(ref ready) == calls.Count);
                Volatile.Write(ref go, true);
                cleanedPerScan.Add((await Task.WhenAll(calls)).Sum());
            }
            await Task.WhenAll(scans);

            Assert.All(cleanedPerScan, cleaned => Assert.Equal(1, cleaned));
        }
    }
}
