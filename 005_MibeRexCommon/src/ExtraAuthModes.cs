namespace MibeRex.Common
{
    /// <summary>
    /// Represents the modes to can be used to require extra authentication to perform specific operations.
    /// </summary>
    public static class ExtraAuthModes
    {
        /// <summary>
        /// No extra authentication required.
        /// </summary>
        public const string None = null;

        /// <summary>
        /// Authentication through the provider's authentication service.
        /// </summary>
        public const string PangoAuth = "pango_auth";
    }
}
