/*
 * Wraps writes to a gRPC server stream so a failed or cancelled write runs a callback instead of
 * throwing. WriteResponse performs one guarded write. The ping methods start a timer that
 * repeatedly writes a caller-built message through it and keeps LastPingFailure in step with the
 * latest outcome. Dispose stops that timer.
 */
using Grpc.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Utilizr.Logging;

namespace SecurityService.Util
{
    internal class SafeReply : IDisposable
    {
        /// <summary>
        /// Messages of errors already logged since the last successful write; repeats are logged at
        /// Info instead of Error.
        /// </summary>
        private readonly List<string> _loggedErrors = new List<string>();

        public bool LastPingFailure { get; private set; }

        public async Task WriteResponse(
            ServerCallContext context,
            Func<Task> safeWrite,
            string disconnectLogMessage = null,
            Action sentCallback = null,
            Action droppedCallback = null)
        {
            try
            {
                // A cancelled call skips the write and counts as dropped.
                if (context.CancellationToken.IsCancellationRequested)
                {
                    droppedCallback?.Invoke();
                    return;
                }
                await safeWrite();

                // A successful write resets the duplicate tracking, so the next failure is logged
                // at Error again.
                _loggedErrors.Clear();
                sentCallback?.Invoke();

            }
            catch (Exception e)
            {
                // Example: two writes failing with the same message log Error then Info; after a
                // success, that message logs Error again.
                bool alreadyWarned = _loggedErrors.Any(p => p == e.Message);
                if (!alreadyWarned)
                    _loggedErrors.Add(e.Message);

                Log.Exception(alreadyWarned ? LoggingLevel.Info : LoggingLevel.Error, e, disconnectLogMessage ?? string.Empty);
                droppedCallback?.Invoke();
            }
        }

        #region KeepAlive timer

        /// <summary>
        /// Create and initialize a safe reply handler,
        /// and start the keep-alive timer
        /// </summary>
        public static SafeReply CreateWithPingResponse<T>(
            ServerCallContext context,
            IServerStreamWriter<T> responseStream,
            Func<T> response,
            string disconnectLogMessage)
        {
            // Fixes both intervals at 60 seconds so a log message can be passed without naming the
            // intervals.
            return CreateWithPingResponse(context, responseStream,
                response, 60 * 1000, 60 * 1000, disconnectLogMessage);
        }

        public static SafeReply CreateWithPingResponse<T>(
            ServerCallContext context,
            IServerStreamWriter<T> responseStream,
            Func<T> response,
            int dueTimeMs = 60000,
            int periodMs = 60000,
            string disconnectLogMessage = null)
        {
            var reply = new SafeReply { LastPingFailure = false };
            reply.CreatePingResponse(
                context, responseStream, response,
                dueTimeMs, periodMs, disconnectLogMessage);
            return reply;
        }

        private Timer _pingTimer;

        public void CreatePingResponse<T>(
            ServerCallContext context,
            IServerStreamWriter<T> responseStream,
            Func<T> response,
            string disconnectLogMessage)
        {
            CreatePingResponse(
                context, responseStream, response, 60 * 1000, 60 * 1000, disconnectLogMessage);
        }

        public void CreatePingResponse<T>(
            ServerCallContext context,
            IServerStreamWriter<T> responseStream,
            Func<T> response,
            int dueTimeMs = 60000,
            int periodMs = 60000,
            string disconnectLogMessage = null)
        {
            // Only one keep-alive timer per instance; a second call throws rather than replacing
            // it.
            if (_pingTimer != null)
                throw new InvalidOperationException($"{nameof(SafeReply)} already has a {nameof(_pingTimer)}.");
            LastPingFailure = false;
            // Each tick builds a fresh message with response() and writes it, and the sent and
            // dropped callbacks set LastPingFailure. Errors from building or writing are caught
            // inside WriteResponse, so the async timer callback does not throw them.
            _pingTimer = new Timer(
                async state => {
                    await WriteResponse(
                        context,
                        () => responseStream.WriteAsync(response()),
                        disconnectLogMessage,
                        () => LastPingFailure = false,
                        () => LastPingFailure = true
                    );
                },
                state: null,
                dueTime: dueTimeMs,
                period: periodMs
            );
        }

        public void Dispose()
        {
            // Stops further keep-alive writes; a write already running may still complete.
            _pingTimer?.Dispose();
        }
        #endregion
    }
}
