// Stand-in for the AV engine that MibeRex connects to: the state behind the services.

namespace AvEngine;

/// <summary>
/// The engine's state: events, exclusions, quarantine, scanner and the settings the services keep.
/// </summary>
public sealed class Engine
{
    public Engine(string dataFolder, IEnumerable<string> watchFolders = null)
    {
        Directory.CreateDirectory(dataFolder);
        Events = new EventHub();
        Exclusions = new Exclusions(Events);
        Quarantine = new QuarantineStore(Path.Combine(dataFolder, "quarantine"), Events, Exclusions);
        Scanner = new Scanner(Events, Quarantine, Exclusions);
        Realtime = new RealtimeWatcher((watchFolders ?? []).Select(Path.GetFullPath).ToList(), Events, Quarantine, Exclusions, () => QuarantineEnabled) { Enabled = true };
    }

    public EventHub Events { get; }

    public Exclusions Exclusions { get; }

    public QuarantineStore Quarantine { get; }

    public Scanner Scanner { get; }

    public RealtimeWatcher Realtime { get; }

    public bool RealTimeProtectionEnabled
    {
        get => Realtime.Enabled;
        set => Realtime.Enabled = value;
    }

    public object Lock { get; } = new();

    // Settings the services keep and report; real-time protection reads QuarantineEnabled.
    public bool BehaviorDetectionsEnabled { get; set; } = true;
    public bool UrlBackendScanEnabled { get; set; } = true;
    public bool ProtectionBackendScanEnabled { get; set; } = true;
    public bool QuarantineEnabled { get; set; } = true;
    public bool ArchiveScanEnabled { get; set; } = true;
    public List<string> FilteredFileExtensions { get; set; } = new(DefaultFilteredFileExtensions);
    public bool NetGuardActive { get; set; }
    public bool TlsProxyEnabled { get; set; }
    public bool BackendUrlAnalysisEnabled { get; set; } = true;
    public HashSet<string> PermittedDomains { get; } = new(StringComparer.OrdinalIgnoreCase);
    public HashSet<string> PermittedUrls { get; } = new(StringComparer.Ordinal);
    public string DomainBlockPage { get; set; } = string.Empty;
    public string MalwareBlockPage { get; set; } = string.Empty;
    public string CategoryBlockPage { get; set; } = string.Empty;
    public string ExtraAuthConfig { get; set; } = string.Empty;
    public string ClientName { get; set; } = string.Empty;
    public string ClientVersion { get; set; } = string.Empty;
    public bool UpdateRunning { get; set; }
    public DateTime LastLiveUpdate { get; set; } = DateTime.Now;
    public string WscExpirationDate { get; set; } = string.Empty;
    public bool FreeFunctionality { get; set; }

    public static readonly string[] DefaultFilteredFileExtensions = { ".exe", ".dll", ".com", ".scr", ".bat", ".cmd", ".js", ".vbs", ".ps1", ".zip", ".txt" };

    public const string Version = "1.0.0";
}
