using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Utilizr.Logging.Handlers;

namespace Utilizr.Logging.Loggers
{
    /// <summary>
    /// A named logger that formats records and passes them to its handlers
    /// (and to the root logger's handlers when it propagates).
    /// </summary>
    public class Logger
    {
        public string Name { get; }
        public LoggingLevel Level { get; set; }
        public bool Propagate { get; set; }
        public List<Handler> Handlers { get; } = new List<Handler>();

        public Logger(string logger_name, LoggingLevel level = LoggingLevel.Debug, bool propagate = false)
        {
            Name = logger_name;
            Level = level;
            Propagate = propagate;
        }

        /// <summary>
        /// Compares the numeric enum values, so aliases count as their shared value.
        /// </summary>
        public bool IsEnabledFor(LoggingLevel level) => level >= Level;

        public void Message(LoggingLevel level, string message, params object[] args)
        {
            Write(level, null, message, args);
        }

        public void Info(string message, params object[] args) => Write(LoggingLevel.Info, null, message, args);

        public void Exception(Exception ex, string message = null, params object[] args)
        {
            Write(LoggingLevel.Error, null, JoinException(message, args, ex), null);
        }

        internal static string JoinException(string message, object[] args, Exception ex)
        {
            var text = FormatMessage(message, args);
            // With no message text, only the exception is written. Otherwise the exception follows
            // on the next line.
            return string.IsNullOrEmpty(text) ? ex?.ToString() : text + Environment.NewLine + ex;
        }

        internal static string FormatMessage(string message, object[] args)
        {
            // Without args the message is used verbatim, so literal braces are fine.
            if (message == null || args == null || args.Length == 0)
                return message;
            try
            {
                return string.Format(CultureInfo.InvariantCulture, message, args);
            }
            catch (FormatException)
            {
                // A malformed format keeps the raw message. "x {0" with args 1, 2 gives "x {0 1,
                // 2".
                return message + " " + string.Join(", ", args);
            }
        }

        internal void Write(LoggingLevel level, string category, string message, object[] args)
        {
            if (!IsEnabledFor(level))
                return;

            var text = FormatMessage(message, args);
            // The level is padded to 7 characters, the length of "Warning", so messages line up.
            var line = string.Format(CultureInfo.InvariantCulture, "{0:" + Defaults.DateFormat + "} [{1}] {2,-7} {3}{4}",
                DateTime.Now, Thread.CurrentThread.ManagedThreadId, level, string.IsNullOrEmpty(category) ? "" : category + ": ", text);

            Handler[] handlers;
            // Handlers are copied under the lock, then emitted without holding it.
            lock (Handlers)
            {
                handlers = Handlers.ToArray();
            }
            foreach (var handler in handlers)
            {
                if (level >= handler.Level)
                    handler.Emit(level, line);
            }

            // Skipped for the root itself, which would otherwise write every line twice. Only the
            // root's handler levels apply here, not the root's own level.
            if (Propagate && !ReferenceEquals(this, Log.Root))
            {
                foreach (var handler in Log.Root.Handlers.ToArray())
                {
                    if (level >= handler.Level)
                        handler.Emit(level, line);
                }
            }
        }
    }
}
