namespace Utilizr.Logging
{
    /// <summary>
    /// Severity of a log record; a logger writes records at or above its own level.
    /// Upper-case names are aliases of the same values.
    /// </summary>
    public enum LoggingLevel
    {
        Trace = 0,
        Diag = 5,
        Debug = 10,
        DEBUG = Debug,
        Info = 20,
        INFO = Info,
        Minimal = 25,
        Warning = 30,
        Error = 40,
        Fatal = 50,
    }
}
