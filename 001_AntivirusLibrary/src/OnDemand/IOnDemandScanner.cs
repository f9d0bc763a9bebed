/*
 * Describes an on-demand scanner that is driven by Start, Stop, Pause, Resume or StartCustomized
 * and reports back through events whose handlers return Task. Each event passes the scanner's id
 * along with its data. Properties expose running state, progress, timing and results. Detections
 * and remediations collect in blocking collections that other threads can read.
 */
using Ipc.Protos.Antivirus;
using MibeRex.Common;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using MalwareItem = MibeRex.Common.MalwareItem;

namespace AntivirusLibrary.OnDemand;

public interface IOnDemandScanner : IDisposable
{
    event OnDemandScannerStartingStateDelegate StartingState;
    event OnDemandScannerProgressDelegate Progress;
    event OnDemandScannerCompleteDelegate Complete;
    event OnDemandScannerDetectionDelegate Detection;
    event OnDemandScannerUnexpectedDisconnectDelegate UnexpectedDisconnect;

    OnDemandScanRequest ScanRequest { get; }

    string ScannerId { get; }
    bool IsScanning { get; }
    bool IsPaused { get; }
    double ScanPercent { get; }
    bool Cancelled { get; }
    /// <summary>
    /// Both times are nullable, so a scan can lack a start or finish time.
    /// </summary>
    DateTime? StartedUtc { get; }
    DateTime? FinishedUtc { get; }
    OnDemandScanType ScanType { get; }
    string LastFile { get; }
    string AnalyticsScanSource { get; }
    bool IsScheduledScan { get; }
    OnDemandScanProgressSummary Results { get; }
    ScanSummary ScanSummary { get; }

    /// <summary>
    /// A BlockingCollection lets items be added and taken concurrently from different threads.
    /// </summary>
    BlockingCollection<MalwareItem> Detections { get; }
    BlockingCollection<RemediationItem> Remediated { get; }

    VirusDetectedAction VirusDetectedAction { get; }

    void Start();
    void Stop();
    void Pause();
    void Resume();
    void StartCustomized(ScanSettings scanConfiguration);
}

#region Delegates

/// <summary>
/// Because handlers return Task, whoever raises the event can await each subscriber.
/// </summary>
public delegate Task OnDemandScannerStartingStateDelegate(
    string scannerId,
    OnDemandScanStartingState state
);

public delegate Task OnDemandScannerStartFailureDelegate(string scannerId, Exception ex);

public delegate Task OnDemandScannerProgressDelegate(
    string scannerId,
    string nextFile,
    double percentage
);

public delegate Task OnDemandScannerCompleteDelegate(
    string scannerId,
    OnDemandScanRequest scanRequest,
    OnDemandScanProgressSummary results
);

public delegate Task OnDemandScannerDetectionDelegate(
    string scannerId,
    MalwareItem malwareItem,
    VirusDetectedAction actionTaken
);

public delegate Task OnDemandScannerUnexpectedDisconnectDelegate(string scannerId);

#endregion
