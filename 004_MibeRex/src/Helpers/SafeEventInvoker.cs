/*
 * Runs a caller-supplied event handler or action, catches any exception it throws, and logs it
 * with the event name instead of letting it reach the calling code. Three overloads cover a plain
 * EventHandler (invoked with EventArgs.Empty), a generic EventHandler<TEventArgs> and a
 * parameterless Action. A null handler or null logger is skipped.
 */
using System;
using Microsoft.Extensions.Logging;

namespace MibeRex.Helpers;

/// <summary>
/// Safely invokes user-provided event handlers while keeping internal SDK state healthy.
/// </summary>
public static class SafeEventInvoker
{
    public static void SafeInvoke(ILogger? logger, EventHandler? handler, object? sender, string eventName)
    {
        try
        {
            // For a multicast delegate, an exception from one subscriber stops the remaining
            // subscribers for this invocation; only that exception is logged.
            handler?.Invoke(sender, EventArgs.Empty);
        }
        catch (Exception ex)
        {
            logger?.LogError(ex,
                "User handler for event {eventName} threw an exception. Exception: {message}",
                eventName,
                ex.Message);
        }
    }

    public static void SafeInvoke<TEventArgs>(ILogger? logger,
        EventHandler<TEventArgs>? handler,
        object? sender,
        TEventArgs args,
        string eventName)
    {
        try
        {
            handler?.Invoke(sender, args);
        }
        catch (Exception ex)
        {
            logger?.LogError(ex,
                "User handler for event {eventName} threw an exception. Exception: {message}",
                eventName,
                ex.Message);
        }
    }

    public static void SafeInvoke(ILogger? logger, Action? action, string eventName)
    {
        try
        {
            action?.Invoke();
        }
        catch (Exception ex)
        {
            logger?.LogError(ex,
                "User handler for event {eventName} threw an exception. Exception: {message}",
                eventName,
                ex.Message);
        }
    }

}
