using System;

namespace MibeRex.Common
{
    /// <summary>
    /// Controls updates of Av backend.
    /// Use <see cref="MibeRex.Common.SdkFactory.CreateAvEngineControl"/> to create an object of this interface.
    /// </summary>
    public interface IAvEngineControl
    {
        /// <summary>
        /// Event triggered when update status is changed.
        /// Event will contain UpdateStatus if update is in progress.
        /// </summary>
        event EventHandler<UpdateStatus> StatusChanged;

        /// <summary>
        /// Event triggered when update is finished.
        /// </summary>
        event EventHandler<UpdateResult> UpdateFinished;

        /// <summary>
        /// Event triggered when error happens during update.
        /// </summary>
        event EventHandler UpdateError;

        /// <summary>
        /// Gets current version of Av backend in format "x.y.z.w".
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Gets product version of Av backend.
        /// </summary>
        string ProductVersion { get; }

        /// <summary>
        /// Gets current version of antivirus definitions.
        /// </summary>
        string MalwareDbVersion { get; }

        /// <summary>
        /// Gets current version of drivers.
        /// </summary>
        string DriversVersion { get; }

        /// <summary>
        /// Gets date of last successful software update.
        /// </summary>
        DateTime DeltaPublishDate { get; }

        /// <summary>
        /// Gets date of last successful virus update definition.
        /// </summary>
        DateTime LiveUpdateDate { get; }

        /// <summary>
        /// Sets client app name and version.
        /// </summary>
        /// <param name="clientName">The name of the client.</param>
        /// <param name="clientVersion">The version of the client.</param>
        void SetClientApp(string clientName, string clientVersion);

        /// <summary>
        /// Gets the name and version of the client.
        /// </summary>
        /// <returns>Struct <see cref="ClientAppInfo"/> containing the name and version, or empty structure if client name is not set.</returns>
        ClientAppInfo GetClientApp();

        /// <summary>
        /// Gets indication whether update is running.
        /// </summary>
        /// <returns><b>true</b> if update is running; otherwise <b>false</b>.</returns>
        bool IsUpdateRunning();

        /// <summary>
        /// Starts update of Av backend.
        /// </summary>
        /// <returns><b>true</b> if update is started successfully; otherwise <b>false</b>.</returns>
        bool StartUpdate();

        /// <summary>
        /// Stops ongoing update of Av backend.
        /// </summary>
        /// <returns><b>true</b> if update is stopped successfully; otherwise <b>false</b>.</returns>
        bool StopUpdate();

        /// <summary>
        /// Enables automatic update of Av backend.
        /// </summary>
        /// <param name="updateInterval">Update interval in seconds (0 is update at service restart).</param>
        /// <returns><b>true</b> if auto update is enabled successfully; otherwise <b>false</b>.</returns>
        bool EnableAutoUpdate(int updateInterval);

        /// <summary>
        /// Disables automatic update of Av backend.
        /// </summary>
        /// <returns><b>true</b> if auto update is disabled successfully; otherwise <b>false</b>.</returns>
        bool DisableAutoUpdate();

        /// <summary>
        /// Gets status of automatic update.
        /// </summary>
        /// <returns>Autoupdate status e.g. <see cref="AutoUpdateStatus.Enabled"/>.</returns>
        AutoUpdateStatus GetAutoUpdateStatus();

        /// <summary>
        /// Gets the error code of the last update.
        /// </summary>
        /// <returns>Error code.</returns>
        int GetLastUpdateErrorCode();

        /// <summary>
        /// Invokes uninstall.
        /// </summary>
        /// <param name="retainSettings">retain backend settings on uninstall.</param>
        /// <returns>Error code.</returns>
        int InvokeUninstall(bool retainSettings);
    }
}
