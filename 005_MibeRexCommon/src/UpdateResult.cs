namespace MibeRex.Common
{
    /// <summary>
    /// Possible update results.
    /// </summary>
    public enum UpdateResult
    {
        /// <summary>
        /// Update successful
        /// </summary>
        Success,

        /// <summary>
        /// Update successful and client application reload is needed.
        /// </summary>
        SuccessReloadNeeded,

        /// <summary>
        /// Error in download.
        /// </summary>
        DownloadError,

        /// <summary>
        /// Update already running.
        /// </summary>
        UpdateAlreadyRunning,

        /// <summary>
        /// Antivirus Engine is busy.
        /// The service is doing stress suite where format of containers is updated and other important parts of the antivirus.
        /// You are advised to try update later.
        /// </summary>
        EndpointProtectionServiceBusy,

        /// <summary>
        /// Internal error of update.
        /// You are advised to try update later.
        /// </summary>
        InternalError,

        /// <summary>
        /// No space left on device.
        /// Free some space, and then retry the update.
        /// </summary>
        NoSpaceOnDevice,

        /// <summary>
        /// Engine download failed.
        /// </summary>
        EngineDownloadError,

        /// <summary>
        /// Definition update failed.
        /// </summary>
        DeltaDownloadError,

        /// <summary>
        /// Engine internal error.
        /// </summary>
        EngineInternalError,

        /// <summary>
        /// Definition internal error.
        /// </summary>
        DeltaInternalError,

        /// <summary>
        /// Update backup error.
        /// </summary>
        UpdateBackupError
    }
}
