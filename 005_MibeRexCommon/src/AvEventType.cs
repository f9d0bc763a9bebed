namespace MibeRex.Common
{
    /// <summary>
    /// Types of events pushed over the API.
    /// </summary>
    public enum AvEventType
    {
        /// <summary>
        /// Event triggered when web protection status is changed.
        /// </summary>
        StatusChanged,

        /// <summary>
        /// Event triggered when domain has been blacklisted.
        /// </summary>
        DomainBlacklisted,

        /// <summary>
        /// Event triggered when a malicious file has been detected.
        /// </summary>
        FileDetected,

        /// <summary>
        /// Event triggered when url content category matches blocked categories.
        /// </summary>
        WebContentCategoryMatch,

        /// <summary>
        /// Event triggered when there is a issue with the connection certificate.
        /// </summary>
        InvalidCertificate,

        /// <summary>
        /// Event triggered when update status is changed.
        /// </summary>
        UpdateStatusChanged,

        /// <summary>
        /// Event triggered when update is finished.
        /// </summary>
        UpdateFinished,

        /// <summary>
        /// Event triggered when scan status is changed.
        /// </summary>
        ScanStatusChanged,

        /// <summary>
        /// Event triggered when total amount of files to be scanned is known.
        /// </summary>
        TotalFilesCalculated,

        /// <summary>
        /// Event triggered when current scanned file is changed.
        /// </summary>
        CurrentScannedFileChanged,

        /// <summary>
        /// Event triggered when file scan is finished.
        /// </summary>
        FileScanFinished,

        /// <summary>
        /// Event triggered when malware has been found.
        /// </summary>
        MalwareFound,

        /// <summary>
        /// Event triggered when remediation is finished.
        /// </summary>
        RemediationFinished,

        /// <summary>
        /// Event triggered when scan session is finished.
        /// </summary>
        ScanSessionFinished,

        /// <summary>
        /// Event triggered when realtime protection status is changed.
        /// </summary>
        RealtimeProtectionStatusChanged,

        /// <summary>
        /// Event triggered when malware has been detected during realtime protection.
        /// </summary>
        MalwareDetected,

        /// <summary>
        /// Event triggered when realtime protection blocked file access.
        /// </summary>
        FileAccessBlocked,

        /// <summary>
        /// Event triggered when realtime protection remediation is finished.
        /// </summary>
        RealtimeRemediationFinished,

        /// <summary>
        /// Event triggered when reboot is needed to complete action.
        /// </summary>
        RebootNeeded,

        /// <summary>
        /// Event triggered when behavior detection is made.
        /// </summary>
        BehaviorDetection,

        /// <summary>
        /// Event triggered when on-demand quick scan should be triggered.
        /// </summary>
        QuickScanNeeded,

        /// <summary>
        /// Event triggered when quarantine item is added.
        /// </summary>
        QuarantineItemAdded,

        /// <summary>
        /// Event triggered when quarantine item is removed.
        /// </summary>
        QuarantineItemRemoved,

        /// <summary>
        /// Event triggered when windows security center is registered.
        /// </summary>
        WscRegistered,

        /// <summary>
        /// Event reports adding ondemand protection progress count
        /// </summary>
        OndemandScanprogressCount,

        /// <summary>
        /// Event reports commulated count from realtime protection
        /// </summary>
        RealtimeScannedfileCount,

        /// <summary>
        /// Event reports results count of deeper counting if files count in TotalFilesCalculated event was not exact
        /// </summary>
        TotalFilesCalculationCompleted,

        /// <summary>
        /// Event reports a single quarantine item migration.
        /// </summary>
        QuarantineMigrationCompleted,

        /// <summary>
        /// Event triggered when extra authentication user status is changed.
        /// </summary>
        ExtraAuthUserStatusChanged,

        /// <summary>
        /// Event triggered when exclusion list is updated.
        /// </summary>
        ExclusionUpdated,
    }
}
