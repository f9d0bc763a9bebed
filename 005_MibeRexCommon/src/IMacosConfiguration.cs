namespace MibeRex.Common
{
    /// <summary>
    /// Provides access to product configuration for macOs.
    /// Use <see cref="SdkFactory.CreateMacosConfiguration()"/> to create an object of this interface.
    /// </summary>
    public interface IMacosConfiguration
    {
        /// <summary>
        /// Gets environment state.
        /// </summary>
        /// <returns>The environment state.</returns>
        bool GetEnvironmentState();
    }
}
