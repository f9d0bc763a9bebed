using System;
using System.Collections.Generic;

namespace MibeRex.Common
{
    /// <summary>
    /// Controls Real-time protection.
    /// Use <see cref="MibeRex.Common.SdkFactory.CreateRealTimeProtection"/> to create an object of this interface.
    /// </summary>
    public interface IRealTimeProtection
    {
        /// <summary>
        /// Event triggered when on-access scan status is changed.
        /// </summary>
        event EventHandler<OnAccessScanState> StatusChanged;

        /// <summary>
        /// Event triggered when malware is detected.
        /// </summary>
        event EventHandler<OnAccessMalwareFound> OnMalwareDetected;

        /// <summary>
        /// Event triggered when access to malware file is blocked.
        /// </summary>
        event EventHandler<OnAccessFileBlocked> OnFileAccessBlocked;

        /// <summary>
        /// Event triggered when remediation is finished.
        /// </summary>
        event EventHandler<RemediationItem> RemediationFinished;

        /// <summary>
        /// Event triggered when there is need of reboot.
        /// </summary>
        event EventHandler RebootNeeded;
        
        /// <summary>
        /// Event triggered when behavior detection is raised.
        /// </summary>
        event EventHandler<OnAccessBehaviourDetect> OnBehaviorDetection;

        /// <summary>
        /// Event triggered when on-demand quick scan is needed.
        /// </summary>
        event EventHandler QuickScanNeeded;

        /// <summary>
        /// Event that reports commulated cont from RTP.
        /// </summary>
        event EventHandler<ulong> RealTimeScannedFileCountChanged;

        /// <summary>
        /// Gets or sets a value indicating archives settings.
        /// </summary>
        ArchivesSettings ArchiveSettings { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether behavior detection is enabled or disabled.
        /// </summary>
        bool IsBehaviorDetectionsEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether URL backend scanning will be enabled.
        /// </summary>
        bool IsUrlBackendScanEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether additional scanning will be taken in the cloud if file is unknown.
        /// </summary>
        bool IsProtectionBackendScanEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether quarantine is enabled.
        /// </summary>
        bool IsQuarantineEnabled { get; set; }

        /// <summary>
        /// Gets a list with default filtered file extensions.
        /// </summary>
        /// <returns>Default filtered file extensions</returns>
        IList<string> GetDefaultFilteredFileExtensions();

        /// <summary>
        /// Gets a list with the current filtered file extensions.
        /// </summary>
        /// <returns>Current filtered file extensions</returns>
        IList<string> GetFilteredFileExtensions();

        /// <summary>
        /// Sets a custom filter for realtime scanner.
        /// </summary>
        /// <param name="extensions">Additional list of file extensions to be used for filtering</param>
        void SetFilteredFileExtensions(IList<string> extensions);

        /// <summary>
        /// Gets indication whether real-time protection is enabled.
        /// </summary>
        /// <returns><b>true</b> if real-time protection is enabled; otherwise <b>false</b>.</returns>
        bool IsProtectionEnabled();

        /// <summary>
        /// Disables real-time protection.
        /// </summary>
        void DisableProtection();

        /// <summary>
        /// Enables real-time protection.
        /// </summary>
        void EnableProtection();
    }
}
