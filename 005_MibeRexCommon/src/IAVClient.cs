using System;
using MibeRex.Common.Exceptions;

namespace MibeRex.Common
{
    /// <summary>
    /// Main client on the SDK side.
    /// it is used to monitor AvProduct and initialize all the interfaces described in
    /// <see cref="SdkFactory"/>.
    /// Proper initialization sequence:
    /// 1. Create an instance of AvClient using <see cref="SdkFactory.CreateAVClient()"/>
    /// 2. Subscribe for events <see cref="ConnectionStateChanged"/> and <see cref="OnError"/>
    /// 3. Initialize the client using method <see cref="Start(AVClientStartOptions)"/>
    /// </summary>
    /// Proper deinitialization sequence:
    /// 1. Dispose all instances created using <see cref="SdkFactory"/>
    /// 2. Call <see cref="Stop"/>
    public interface IAVClient : IDisposable
    {
        /// <summary>
        /// Event triggered when connection status between SDK and AV service is changed.
        /// </summary>
        event EventHandler<AVClientConnectionState> ConnectionStateChanged;

        /// <summary>
        /// Event triggered when error condition is detected.
        /// </summary>
        event EventHandler<MibeRexException> OnError;

        /// <summary>
        /// Event triggered when the number of dropped events has changed.
        /// </summary>
        event EventHandler DroppedEventsCountChanged;

        /// <summary>
        /// Gets SDK version.
        /// </summary>
        string SdkVersion { get; }

        /// <summary>
        /// Gets a value indicating whether SDK is connected to the service.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Gets SDK events dropped count.
        /// </summary>
        long DroppedEventsCount { get; }

        /// <summary>
        /// Checks if there is connectivity with the service.
        /// </summary>
        /// <exception cref="MibeRexException">
        /// There is no connectivity with the service.
        /// </exception>
        void CheckHealth();

        /// <summary>
        /// Sends request to initialize SDK. 
        /// Result of the initialization is reported through event <see cref="ConnectionStateChanged"/>.
        /// </summary>
        void Start(AVClientStartOptions options);

        /// <summary>
        /// Deinitializes the SDK.
        /// </summary>
        void Stop();
    }
}
