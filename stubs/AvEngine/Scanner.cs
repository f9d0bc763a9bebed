// Stand-in for the AV engine that MibeRex connects to: the on-demand scanner.

using Grpc.Core;
using Torroren.Sdk;

namespace AvEngine;

/// <summary>
/// Runs one scan at a time on a background task and reports what it does as events.
/// Predefined scans: a quick scan covers the temp folder, a full scan the user's home folder;
/// the other templates have nothing to scan here.
/// </summary>
public sealed class Scanner(EventHub events, QuarantineStore quarantine, Exclusions exclusions)
{
    private readonly object _lock = new();
    private readonly ManualResetEventSlim _running = new(true);
    private CancellationTokenSource _stop;
    private Task _task = Task.CompletedTask;
    private ScanStatus _status = ScanStatus.Stopped;

    public static ScanSettings DefaultSettings() => new()
    {
        IsProtectionBackendScanEnabled = true,
        IsEngineRepairEnabled = false,
        DeleteInfectedFile = true,
        QuarantineInfectedFileBeforeDeletion = true,
        IsUrlBackendScanEnabled = true,
        IsArchiveScanEnabled = true,
        ArchiveMaxSize = 100UL * 1024 * 1024,
        ArchiveTotalMaxSize = 1024UL * 1024 * 1024,
        ArchiveMaxRecursion = 8,
        ArchiveMaxRatio = 100,
        ArchiveMaxCount = 10000,
        EnableCpuThrottling = 0,
        FileScanPolicy = FileScanPolicy.FileScanTypeOptimized,
        ArchiveScanOption = ArchiveScanOption.ArchiveScanModeDefault,
    };

    public void Start(IEnumerable<string> paths, IEnumerable<ScanTemplates> templates, ScanSettings settings)
    {
        var roots = new List<string>();
        foreach (var path in paths.Select(LongPath.Strip))
        {
            if (string.IsNullOrWhiteSpace(path) || (!File.Exists(path) && !Directory.Exists(path)))
                throw new RpcException(new Status(StatusCode.InvalidArgument, $"Path does not exist: {path}"));
            roots.Add(Path.GetFullPath(path));
        }

        foreach (var template in templates)
        {
            if (template == ScanTemplates.CansQuickSystem)
                roots.Add(Path.GetTempPath());
            else if (template == ScanTemplates.CansFullSystem)
                roots.Add(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
        }

        settings ??= DefaultSettings();

        lock (_lock)
        {
            if (_status is ScanStatus.Running or ScanStatus.Paused or ScanStatus.PreparingToPause)
                throw new RpcException(new Status(StatusCode.FailedPrecondition, "A scan is already running."));

            _status = ScanStatus.Running;
            _stop = new CancellationTokenSource();
            _running.Set();
            var stop = _stop.Token;
            var scanRoots = roots.Distinct().ToList();
            _task = Task.Run(() => Run(scanRoots, settings, stop));
        }
    }

    public void Pause()
    {
        lock (_lock)
        {
            if (_status != ScanStatus.Running)
                throw new RpcException(new Status(StatusCode.FailedPrecondition, "No scan is running."));
            _running.Reset();
            SetStatus(ScanStatus.Paused);
        }
    }

    public void Resume()
    {
        lock (_lock)
        {
            if (_status != ScanStatus.Paused)
                throw new RpcException(new Status(StatusCode.FailedPrecondition, "No scan is paused."));
            SetStatus(ScanStatus.Running);
            _running.Set();
        }
    }

    public void Stop()
    {
        lock (_lock)
        {
            _stop?.Cancel();
            _running.Set();
        }
    }

    private void SetStatus(ScanStatus status)
    {
        _status = status;
        events.Publish(new Event { ScanStatusChanged = new EventScanStatusChanged { Status = status } });
    }

    private void Run(List<string> roots, ScanSettings settings, CancellationToken stop)
    {
        lock (_lock) SetStatus(ScanStatus.Running);

        var summary = new ScanSummary();
        var files = new List<string>();
        foreach (var root in roots)
            Collect(root, files, summary);

        summary.TotalAmountOfFilesToBeScanned = (ulong)files.Count;
        events.Publish(new Event { TotalFilesCalculated = new EventTotalFilesCalculated { Count = (ulong)files.Count } });
        events.Publish(new Event { TotalFilesCalculationCompleted = new EventTotalFilesCalculationFinished { Count = (ulong)files.Count } });

        foreach (var file in files)
        {
            _running.Wait();
            if (stop.IsCancellationRequested)
                break;

            events.Publish(new Event { CurrentScannedFileChanged = new EventCurrentScannedFileChanged { FilePath = file } });

            bool infected = false;
            var result = FileScanResult.Success;
            try
            {
                infected = EicarDetector.IsInfected(file);
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                result = FileScanResult.Error;
                summary.ScanErrorFilesCount++;
            }

            if (infected)
            {
                summary.DetectedFilesCount++;
                events.Publish(new Event { MalwareFound = new EventMalwareFound { MalwareItem = new MalwareItem { FilePath = file, MalwareName = EicarDetector.MalwareName } } });
                if (settings.DeleteInfectedFile)
                    Remediate(file, settings, summary);
            }
            else if (result == FileScanResult.Success)
            {
                summary.CleanFilesCount++;
            }

            summary.ScannedFilesCount++;
            events.Publish(new Event { FileScanFinished = new EventFileScanFinished { FileItem = new FileItem { FilePath = file, ScanResult = result } } });
            events.Publish(new Event { OndemandScanprogressCount = new EventScanProgressCount { Count = summary.ScannedFilesCount } });
        }

        var end = stop.IsCancellationRequested ? ScanStatus.Stopped : ScanStatus.Finished;
        summary.EndScanStatus = end;
        // The status changes before the session is reported, so a client may start the next scan
        // as soon as it hears of this one's end.
        lock (_lock) _status = end;
        events.Publish(new Event { ScanSessionFinished = new EventScanSessionFinished { ScanStatistic = summary } });
        events.Publish(new Event { ScanStatusChanged = new EventScanStatusChanged { Status = end } });
    }

    private void Remediate(string file, ScanSettings settings, ScanSummary summary)
    {
        var item = quarantine.Remediate(file, settings.QuarantineInfectedFileBeforeDeletion);
        if (item.Success)
            summary.RemediationSuccessCount++;
        else
            summary.RemediationFailedCount++;

        events.Publish(new Event { RemediationFinished = new EventRemediationFinished { RemediationItem = item } });
    }

    private void Collect(string root, List<string> files, ScanSummary summary)
    {
        if (exclusions.IsExcluded(root))
        {
            if (Directory.Exists(root)) summary.ExcludedFolderCount++;
            else summary.ExcludedFilesCount++;
            return;
        }

        if (File.Exists(root))
        {
            // A FIFO, socket or device is not read: its read may block for ever.
            if (EicarDetector.IsRegularFile(root))
                files.Add(root);
            return;
        }

        IEnumerable<string> entries;
        try
        {
            entries = Directory.EnumerateFileSystemEntries(root).ToList();
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            summary.ScanErrorFilesCount++;
            return;
        }

        foreach (var entry in entries)
        {
            FileAttributes attributes;
            try
            {
                attributes = File.GetAttributes(entry);
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                summary.ScanErrorFilesCount++;
                continue;
            }

            // Links are not followed, so a scan never leaves its folders or loops.
            if (attributes.HasFlag(FileAttributes.ReparsePoint))
                continue;
            Collect(entry, files, summary);
        }
    }
}
