using System;
using System.Collections.Generic;

namespace MibeRex.Common
{
    /// <summary>
    /// Provides methods to trigger on-demand scan or stop it.
    /// </summary>
    /// <example>
    /// Example of customized scan:
    /// <code>
    /// var onDemandScanner = avClient.CreateOnDemandScanner();
    /// onDemandScanner.StartCustomized(settings, new List&lt;string&gt; {FileName});
    /// </code>.
    /// </example>
    public interface IOnDemandScanner
    {
        /// <summary>
        /// Event triggered when scan status is changed.
        /// </summary>
        event EventHandler<ScanStatus> StatusChanged;

        /// <summary>
        /// Event triggered when current scanned file is changed.
        /// </summary>
        event EventHandler<string> CurrentScannedFileChanged;

        /// <summary>
        /// Event triggered when file scan is finished.
        /// </summary>
        event EventHandler<FileItem> FileScanFinished;

        /// <summary>
        /// Event triggered when malware has been found.
        /// </summary>
        event EventHandler<MalwareItem> MalwareFound;

        /// <summary>
        /// Event triggered when remediation is finished.
        /// </summary>
        event EventHandler<RemediationItem> RemediationFinished;

        /// <summary>
        /// Event triggered when scan session is finished.
        /// </summary>
        event EventHandler<ScanSummary> ScanSessionFinished;

        /// <summary>
        /// Event that reports adding OnDemand progress count.
        /// </summary>
        event EventHandler<ulong> ScanProgressCountChanged;

        /// <summary>
        /// Event triggered when total amount of files to be scanned is known.
        /// </summary>
        event EventHandler<ulong> TotalAmountOfFilesToBeScannedCalculated;

        /// <summary>
        /// Event that reports results count of deeper counting if files count in TotalFilesCalculated event was not exact.
        /// </summary>
        event EventHandler<ulong> TotalFilesCalculationCompleted;

        /// <summary>
        /// Gets the default scan settings used in on-demand / quick & full system scan.
        /// </summary>
        ScanSettings DefaultSettings { get; }

        /// <summary>
        /// Starts on-demand scan with customized settings.
        /// </summary>
        /// <param name="predefinedScans">Prefefined locations that should be scanned.</param>
        /// <param name="paths">File paths to be scanned.</param>
        /// <param name="scanConfiguration">List of scanning options.</param>
        void StartCustomized(IList<ScanTemplates> predefinedScans, IList<string> paths, ScanSettings scanConfiguration);

        /// <summary>
        /// Triggers stop of ongoing scan.
        /// </summary>
        void StopScan();

        /// <summary>
        /// Triggers pause of ongoing scan that is in Running state.
        /// </summary>
        void PauseScan();

        /// <summary>
        /// Triggers resume of ongoing scan that is in Paused state.
        /// </summary>
        void ResumeScan();

        /// <summary>
        /// Gets current status of on-demand scan.
        /// </summary>
        /// <returns>Current scanner status.</returns>
        ScannerStatus GetScannerStatus();
    }
}
