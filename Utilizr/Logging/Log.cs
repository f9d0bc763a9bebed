using System;
using System.Collections.Concurrent;
using Utilizr.Logging.Handlers;
using Utilizr.Logging.Loggers;

namespace Utilizr.Logging
{
    /// <summary>
    /// Process-wide logging through the root logger. BasicConfigure attaches the log file;
    /// records are written as "time [thread] LEVEL category: message".
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// One logger per name for the life of the process.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Logger> _loggers = new ConcurrentDictionary<string, Logger>();

        /// <summary>
        /// Until BasicConfigure runs, the root has no handlers, so records are dropped.
        /// </summary>
        public static Logger Root { get; private set; } = new Logger("default", LoggingLevel.Info);

        public static LoggingLevel Level
        {
            get => Root.Level;
            set => Root.Level = value;
        }

        /// <summary>
        /// Sends the root logger's records to the given file (creating its folder), replacing any
        /// handlers attached before. With rotate the file is rotated at 10 MB keeping 5 backups.
        /// </summary>
        public static void BasicConfigure(string filename, string loggerName = "default", string format = null, LoggingLevel level = LoggingLevel.Info, bool rotate = false)
        {
            // A new root replaces the old one. Named loggers reach whichever logger is Log.Root
            // when they write.
            var root = new Logger(loggerName ?? "default", level);
            // 10L * 1024 * 1024 = 10,485,760 bytes.
            root.Handlers.Add(rotate
                ? new RotatingFileHandler(filename, 10L * 1024 * 1024, 5)
                : new FileHandler(filename));
            Root = root;
        }

        public static Logger GetLogger(string name)
        {
            // The level is copied from the root only on the first request; later changes to
            // Log.Level leave existing named loggers unchanged.
            return _loggers.GetOrAdd(name, n => new Logger(n, Root.Level, true));
        }

        public static Microsoft.Extensions.Logging.ILogger CreateILogger(string category = null)
        {
            return new ILoggerWrapper(category);
        }

        public static void Message(LoggingLevel level, string category, string message, params object[] args) => Root.Write(level, category, message, args);

        public static void Debug(string category, string message, params object[] args) => Root.Write(LoggingLevel.Debug, category, message, args);

        public static void Info(string category, string message, params object[] args) => Root.Write(LoggingLevel.Info, category, message, args);
        /// <summary>
        /// A null args value skips string.Format, so braces in the message are written as they are.
        /// </summary>
        public static void Info(string message) => Root.Write(LoggingLevel.Info, null, message, null);

        public static void Warning(string category, string message, params object[] args) => Root.Write(LoggingLevel.Warning, category, message, args);
        public static void Warning(string message) => Root.Write(LoggingLevel.Warning, null, message, null);

        public static void Error(string category, string message, params object[] args) => Root.Write(LoggingLevel.Error, category, message, args);
        public static void Error(string message) => Root.Write(LoggingLevel.Error, null, message, null);

        /// <summary>
        /// Logs the message followed by the details (exceptions in full).
        /// </summary>
        public static void Error(string message, object[] details) =>
            Root.Write(LoggingLevel.Error, null, details == null || details.Length == 0 ? message : message + ": " + string.Join(" | ", details), null);

        public static void Exception(Exception e) => Exception(LoggingLevel.Error, null, e, null);
        public static void Exception(Exception ex, string message, params object[] args) => Exception(LoggingLevel.Error, null, ex, message, args);
        public static void Exception(string category, Exception ex) => Exception(LoggingLevel.Error, category, ex, null);
        public static void Exception(string category, Exception ex, string message, params object[] args) => Exception(LoggingLevel.Error, category, ex, message, args);
        /// <summary>
        /// Logs under the source's name: a method's name, otherwise the object's type name.
        /// </summary>
        public static void Exception(object source, Exception ex) =>
            Exception(LoggingLevel.Error, source is System.Reflection.MemberInfo member ? member.Name : source?.GetType().Name, ex, null);

        public static void Exception(LoggingLevel level, Exception ex, string message = null, params object[] args) => Exception(level, null, ex, message, args);

        public static void Exception(LoggingLevel level, string category, Exception ex, string message = null, params object[] args)
        {
            // The joined text is passed with null args, so braces in the exception text are never
            // formatted.
            Root.Write(level, category, Logger.JoinException(message, args, ex), null);
        }
    }
}
