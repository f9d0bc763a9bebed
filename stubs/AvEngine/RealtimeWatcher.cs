// Stand-in for the AV engine that MibeRex connects to: real-time protection of the watched folders.

using Torroren.Sdk;

namespace AvEngine;

/// <summary>
/// While on, watches the folders given at start (with their subfolders): a file created or changed
/// there that holds the EICAR test string is reported, then quarantined (deleted when the quarantine
/// is off) as the on-demand scanner does. Off, nothing is watched.
/// </summary>
public sealed class RealtimeWatcher(IReadOnlyList<string> folders, EventHub events, QuarantineStore quarantine, Exclusions exclusions, Func<bool> quarantineEnabled)
{
    private readonly object _lock = new();
    private List<FileSystemWatcher> _watchers;

    public bool Enabled
    {
        get { lock (_lock) return _watchers != null; }
        set
        {
            lock (_lock)
            {
                if (value && _watchers == null)
                {
                    _watchers = folders.Select(Watch).ToList();
                }
                else if (!value && _watchers != null)
                {
                    _watchers.ForEach(w => w.Dispose());
                    _watchers = null;
                }
            }
        }
    }

    private FileSystemWatcher Watch(string folder)
    {
        var watcher = new FileSystemWatcher(folder) { IncludeSubdirectories = true };
        watcher.Created += (_, e) => Check(e.FullPath);
        watcher.Changed += (_, e) => Check(e.FullPath);
        watcher.EnableRaisingEvents = true;
        return watcher;
    }

    private void Check(string path)
    {
        lock (_lock)
        {
            if (_watchers == null || exclusions.IsExcluded(path) || !File.Exists(path) || !EicarDetector.IsRegularFile(path))
                return;
            try
            {
                if (!EicarDetector.IsInfected(path))
                    return;
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                return;
            }

            events.Publish(new Event { MalwareDetected = new EventMalwareDetected { ScanItem = new OnAccessMalwareFound { FilePath = path, MalwareName = EicarDetector.MalwareName } } });
            var item = quarantine.Remediate(path, quarantineEnabled());
            events.Publish(new Event { RealtimeRemediationFinished = new EventRealTimeRemediationFinished { RemediationItem = item } });
        }
    }
}
