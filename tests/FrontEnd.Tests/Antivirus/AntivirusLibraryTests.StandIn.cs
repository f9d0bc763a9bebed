using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AntivirusLibrary;
using Ipc.Protos.Antivirus;
using Ipc.Protos.SSApp;
using Mono.Unix.Native;
using Xunit;

namespace FrontEnd.Tests.Antivirus
{
    /// <summary>
    /// 001's jobs that rest on the engine stand-in's real-time protection (watching the "watched"
    /// folder), its reading of regular files only and its restore beside an occupied place.
    /// </summary>
    public sealed partial class AntivirusLibraryTests
    {
        [Fact]
        public async Task RealtimeManager_ReportsAndQuarantinesAnEicarFileWrittenWhileProtectionIsOn()
        {
            // Continuations run asynchronously, so the awaiting test does not resume inside the
            // detection handler. TrySetResult keeps only the first detection and ignores later
            // ones.
            var detected = new TaskCompletionSource<MalwareEventData>(TaskCreationOptions.RunContinuationsAsynchronously);
            _antivirus.Realtime.RealtimeDetection += data => detected.TrySetResult(data);
            _antivirus.Realtime.Initialise(Preferences());
            _antivirus.Quarantine.Initialise(() => VirusDetectedAction.Quarantine);
            var whileOff = Path.Combine(_root, "watched", "off.com");
            var whileOn = Path.Combine(_root, "watched", "on.com");

            // The file written while protection is off must not be reported. The awaited first
            // detection has to be whileOn, and whileOff must still exist at the end.
            Assert.True(_antivirus.Realtime.SetScanMode(false, false));
            File.WriteAllText(whileOff, Eicar, Encoding.ASCII);
            Assert.True(_antivirus.Realtime.SetScanMode(true, false));
            File.WriteAllText(whileOn, Eicar, Encoding.ASCII);

            var detection = await detected.Task.WaitAsync(Timeout);
            Assert.Equal((whileOn, VirusDetectedAction.Quarantine, true), (detection.FilePath, detection.Action, detection.IsOnAccessDetection));
            // Quarantining finishes after the detection event, so the list is polled until the
            // item shows up.
            Assert.True(SpinWait.SpinUntil(() => QuarantinedItems().Any(p => p.OriginalLocation == whileOn), Timeout));
            Assert.False(File.Exists(whileOn));
            Assert.True(File.Exists(whileOff));
        }

        [Fact]
        public async Task CustomScan_OfAFolderHoldingAFifo_ReadsTheRegularFilesAndFinishes()
        {
            var folder = Directory.CreateDirectory(Path.Combine(_root, "with-fifo")).FullName;
            // mkfifo returns 0 on success. Opening a FIFO for reading blocks until a writer
            // appears, so reaching Finished shows the pipe was skipped.
            Assert.Equal(0, Syscall.mkfifo(Path.Combine(folder, "pipe"), FilePermissions.DEFFILEMODE));
            File.WriteAllText(Path.Combine(folder, "eicar.com"), Eicar, Encoding.ASCII);

            var results = await StartScan(CustomScan(folder)).Complete.Task.WaitAsync(Timeout);

            // A count of 1 scanned means only eicar.com was read; the FIFO is not counted.
            Assert.Equal((OnDemandScanStatus.Finished, 1UL, 1UL), (results.ScanStatus, results.FileScannedCount, results.DetectedCount));
        }

        [Fact]
        public async Task Quarantine_RestoresBesideAFileThatHasTakenTheOriginalPlace()
        {
            var infected = Path.Combine(Directory.CreateDirectory(Path.Combine(_root, "occupied")).FullName, "eicar.com");
            File.WriteAllText(infected, Eicar, Encoding.ASCII);
            _antivirus.Quarantine.Initialise(() => VirusDetectedAction.Quarantine);
            await StartScan(CustomScan(Path.GetDirectoryName(infected))).Complete.Task.WaitAsync(Timeout);
            var item = Assert.Single(QuarantinedItems(), p => p.OriginalLocation == infected);
            // The original path is taken again before the restore, so the restore must not
            // overwrite it.
            File.WriteAllText(infected, "a new file in its place");

            _antivirus.Quarantine.Restore(item, Path.Combine(_root, "desktop"), null, null);

            Assert.Equal("a new file in its place", File.ReadAllText(infected));
            // The restored EICAR content lands under another name in the same folder.
            Assert.Single(Directory.GetFiles(Path.GetDirectoryName(infected)), f => File.ReadAllText(f, Encoding.ASCII) == Eicar);
            Assert.DoesNotContain(QuarantinedItems(), p => p.OriginalLocation == infected);
        }
    }
}
