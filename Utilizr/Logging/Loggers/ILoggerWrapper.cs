using System;
using Microsoft.Extensions.Logging;

namespace Utilizr.Logging.Loggers
{
    /// <summary>
    /// Microsoft.Extensions.Logging logger that writes through <see cref="Log"/>.
    /// </summary>
    public class ILoggerWrapper : ILogger
    {
        private readonly string _category;

        public ILoggerWrapper(string category = null)
        {
            _category = category;
        }

        /// <summary>
        /// LogLevel.None maps above Fatal, to 51.
        /// </summary>
        public static LoggingLevel GetLogLevel(LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.Trace: return LoggingLevel.Trace;
                case LogLevel.Debug: return LoggingLevel.Debug;
                case LogLevel.Information: return LoggingLevel.Info;
                case LogLevel.Warning: return LoggingLevel.Warning;
                case LogLevel.Error: return LoggingLevel.Error;
                case LogLevel.Critical: return LoggingLevel.Fatal;
                default: return LoggingLevel.Fatal + 1;
            }
        }

        /// <summary>
        /// Compared only with the root level. None is never enabled.
        /// </summary>
        public bool IsEnabled(LogLevel logLevel) => logLevel != LogLevel.None && GetLogLevel(logLevel) >= Logging.Log.Level;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (!IsEnabled(logLevel))
                return;

            // Without a formatter, the state's ToString is the message.
            var message = formatter != null ? formatter(state, exception) : state?.ToString();
            if (exception != null)
                Logging.Log.Exception(GetLogLevel(logLevel), _category, exception, message);
            else
                Logging.Log.Message(GetLogLevel(logLevel), _category, message);
        }

        /// <summary>
        /// Scopes are not supported; null is returned.
        /// </summary>
        public IDisposable BeginScope<TState>(TState state) => null;
    }
}
