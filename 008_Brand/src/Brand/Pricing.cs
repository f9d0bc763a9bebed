namespace Brand
{
    /// <summary>
    /// Pricing texts of the brand, passed to L._I with their arguments.
    /// </summary>
    public static class Pricing
    {
        /// <summary>
        /// The brand display name given as the first argument.
        /// </summary>
        public const string BRAND_NAME = "{0}";
    }
}
