/*
 * Adapts Microsoft.Extensions.Logging's ILogger<T> onto a Utilizr Logger that writes each category
 * to its own rotating log file. AvLoggerFactory keeps one AvLogger per type T and names the
 * category after typeof(T).Name, so that name is also the log file name. The constructor creates
 * the log folder first and logs the error instead of throwing if it cannot. Log maps the level
 * through ILoggerWrapper.GetLogLevel and passes on the formatted string, and BeginScope always
 * returns a shared NullScope.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using MibeRex.Common;
using HelperClient.Loggers;
using Microsoft.Extensions.Logging;
using Utilizr.Logging;
using Utilizr.Logging.Handlers;
using Utilizr.Logging.Loggers;
using LoggingLevel = Utilizr.Logging.LoggingLevel;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;

namespace AntivirusLibrary.Logging;

/// <summary>
/// Bridges Microsoft.Extensions.Logging calls from the engine into a file logger per category,
/// stored in MibeRexLogs under the app log directory.
/// </summary>
internal class AvLogger<T> : ILogger<T>
{
    private readonly string _category;
    public string EngineLogFolderName => "MibeRexLogs";

    public string LogFileLocation { get; } =
        Path.Combine(Utilizr.Info.AppInfo.LogDirectory!, "MibeRexLogs");

    private readonly Logger _avEngineLogger;
    public AvLogger(string category)
    {
        try
        {
            if (!Directory.Exists(LogFileLocation))
                Directory.CreateDirectory(LogFileLocation);
        }
        catch (Exception ex)
        {
            Utilizr.Logging.Log.Exception(ex, $"MibeRexLogs - {LogFileLocation} - Cannot create engine log file path for engine{category}");
        }

        _category = category;
        string logfile = Path.Combine(LogFileLocation, $"{_category}.log");

        // The logger runs at Debug. Its handler rolls over at 100L * 1024 * 1024 = 104,857,600
        // bytes, and the long literal keeps that product in 64-bit arithmetic.
        _avEngineLogger = new Logger(_category, Utilizr.Logging.LoggingLevel.Debug, true)
        {
            Handlers = { new RotatingFileHandler(logfile,
                100L * 1024 * 1024,
                2, true, false) }
        };
    }

    public bool IsEnabled(LogLevel logLevel)
    {
        // Compares the numeric values of the mapped level and the logger's level. With the Debug
        // level set above, any mapped level whose value is at or above Debug's counts as enabled.
        return (int)ILoggerWrapper.GetLogLevel(logLevel) >= (int)_avEngineLogger.Level;
    }

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
    {
        // IsEnabled is not checked here. The eventId is dropped, and the exception only reaches
        // the output through the formatter.
        _avEngineLogger.Message(ILoggerWrapper.GetLogLevel(logLevel), formatter(state, exception));
    }

    public IDisposable BeginScope<TState>(TState state)
    {
        return NullScope.Instance;
    }
}

public class AvLoggerFactory
{
    public static AvLoggerFactory Instance => _instance ??= new AvLoggerFactory();
    private static AvLoggerFactory? _instance;
    private readonly ConcurrentDictionary<Type, object> _loggers = new();

    private AvLoggerFactory()
    {
    }

    internal static ILogger<T> GetLogger<T>()
    {
        return Instance._GetLogger<T>();
    }

    private ILogger<T> _GetLogger<T>()
    {
        // Keyed by Type, so every request for the same T shares one logger and one file. The cast
        // holds because the value stored for typeof(T) is always an AvLogger<T>.
        return (ILogger<T>)_loggers.GetOrAdd(typeof(T), _ => new AvLogger<T>(typeof(T).Name));
    }
}
