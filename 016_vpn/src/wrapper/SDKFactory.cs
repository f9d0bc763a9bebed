namespace vpn.wrapper
{
    /// <summary>
    /// The single place that picks the SDK implementation for a configuration.
    /// </summary>
    public static class SDKFactory
    {
        /// <summary>
        /// Each call returns a new wrapper.
        /// </summary>
        public static ISDKWrapper GetSDK(PangoSDKConfig config)
        {
            return new PangoSdkWrapper(config);
        }
    }
}
