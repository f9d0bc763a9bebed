namespace SecurityService
{
    /// <summary>
    /// Log categories shared by several parts of the service.
    /// </summary>
    internal static class LogCategory
    {
        public const string SSApp = "ssapp";
        public const string Analytics = "analytics";
        public const string UnhandledException = "unhandled-exception";
    }
}
