namespace Utilizr.Logging
{
    /// <summary>
    /// Severity of a log record; a logger writes records at or above its own level.
    /// Upper-case names are aliases of the same values.
    /// </summary>
    public enum LoggingLevel
    {
        Trace = 0,
        TRACE = Trace,
        Diag = 5,
        DIAG = Diag,
        Debug = 10,
        DEBUG = Debug,
        Info = 20,
        INFO = Info,
        Minimal = 25,
        MINIMAL = Minimal,
        Warning = 30,
        WARNING = Warning,
        Error = 40,
        ERROR = Error,
        Fatal = 50,
        FATAL = Fatal,
    }
}
