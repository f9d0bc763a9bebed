namespace Utilizr.Logging
{
    public static class Defaults
    {
        /// <summary>
        /// Time format of log records.
        /// </summary>
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
    }
}
