namespace MibeRex.Common
{
    /// <summary>
    /// Access MibeRex logging settings and control MibeRex logging.
    /// Use <see cref="SdkFactory"/> to create an object of this interface.
    /// </summary>
    public interface ILogSettings
    {
        /// <summary>
        /// Gets the logging level of MibeRex.
        /// </summary>
        /// <returns>The logging level of MibeRex.</returns>
        LogLevel GetLogLevel();

        /// <summary>
        /// Sets the logging level of MibeRex.
        /// </summary>
        /// <param name="level">The new logging level of MibeRex.</param>
        void SetLogLevel(LogLevel level);
    }
}
