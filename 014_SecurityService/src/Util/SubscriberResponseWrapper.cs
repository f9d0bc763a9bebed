/*
 * Feeds a blocking queue of subscription responses that a consumer drains with Take. Add sends
 * blocked-file detections and antivirus enable-state updates through one-second windows before
 * they are queued, and queues every other response at once. Detections arriving within a window
 * are merged into a single response. Enable-state updates within a window collapse to the last one
 * received. Because the flushes run on thread-pool tasks, a debounced response can reach the queue
 * after an immediate response that arrived later.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ipc.Protos.Antivirus;
using Ipc.Protos.SSApp;
using Utilizr.Logging;

namespace SecurityService.Util
{
    // This class batches detection events since they can come in rapid succession
    // When an event is added, we check if we currently have cached events within 1 second
    // if we do cache them, if we don't, start a task to wait one second and then batch the cache
    // It's assumed the service is the only thread calling the Add method, we take items from the queue
    // on the _webSocketResponse thread
    internal class SubscriberResponseWrapper
    {
        /// <summary>
        /// Both locks are static, so all instances share these two locks, not just the calls made
        /// on one object.
        /// </summary>
        private static readonly object BATCH_LOCK = new();
        private static readonly object FILO_LOCK = new();

        /// <summary>
        /// The default backing store of BlockingCollection is a FIFO queue with no capacity limit,
        /// so Add never blocks.
        /// </summary>
        private readonly BlockingCollection<SubscribeResponse> _queue;
        /// <summary>
        /// Null means no detection window is open. Non-null means a delayed task is pending and
        /// will flush this object.
        /// </summary>
        private DetectedFiles _cachedBatchDetections;
        /// <summary>
        /// Null has the same meaning for enable states. A stack is used so that the flush pops the
        /// newest state.
        /// </summary>
        private Stack<AntivirusEnableState>? _avEnableStateStack;

        public SubscriberResponseWrapper(string subscriberKey)
        {
            _queue = new BlockingCollection<SubscribeResponse>();
        }

        public void Add(SubscribeResponse response)
        {
            if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.FilesBlocked)
            {
                HandleDetections(response.FilesBlocked);
                return;
            }

            if (response.UpdateCase == SubscribeResponse.UpdateOneofCase.AntivirusEnableState)
            {
                HandleAvEnableState(response.AntivirusEnableState);
                return;
            }

            _queue.Add(response);
        }

        /// <summary>
        /// Blocks the calling thread until an item is available.
        /// </summary>
        public SubscribeResponse Take()
        {
            return _queue.Take();
        }

        private void HandleDetections(DetectedFiles filesBlocked)
        {
            lock (BATCH_LOCK)
            {
                // The first detection opens a window, and that same object collects the later
                // files. Example: messages with 1, 2 and 3 files at 0, 300 and 800 ms become one
                // 6-file response near 1000 ms, and a message at 1200 ms opens a new window.
                if (_cachedBatchDetections is null)
                {
                    _cachedBatchDetections = filesBlocked;
                    Task.Run(async () =>
                    {
                        await Task.Delay(TimeSpan.FromMilliseconds(1000));
                        // Re-taking the lock keeps a concurrent Add from appending between the
                        // enqueue and the reset to null.
                        lock (BATCH_LOCK)
                        {
                            _queue.Add(new SubscribeResponse { FilesBlocked = _cachedBatchDetections });
                            // Logs only when more than one file was queued, which can also happen
                            // with a single incoming message that lists several files.
                            if (_cachedBatchDetections.Files.Count > 1)
                            {
                                Log.Info(nameof(SubscriberResponseWrapper), $"Batched {_cachedBatchDetections.Files.Count} detections", Array.Empty<object>());
                            }

                            _cachedBatchDetections = null;
                        }
                    });
                    return;
                }

                _cachedBatchDetections.Files.AddRange(filesBlocked.Files);
            }
        }

        private void HandleAvEnableState(AntivirusEnableState antivirusEnableState)
        {
            lock (FILO_LOCK)
            {
                if (_avEnableStateStack is null)
                {
                    _avEnableStateStack = new Stack<AntivirusEnableState>();
                    _avEnableStateStack.Push(antivirusEnableState);
                    Task.Run(async () =>
                    {

                        await Task.Delay(TimeSpan.FromSeconds(1));
                        lock (FILO_LOCK)
                        {
                            // Pop yields the latest state and the older ones are discarded.
                            // Example: Off, On, Off within one second queue only Off.
                            var latest = _avEnableStateStack.Pop();
                            _queue.Add(new SubscribeResponse { AntivirusEnableState = latest });
                            // After the pop, Count is the number of discarded states, so a log
                            // needs at least three updates in the window. With Off, On, Off, the
                            // count is 2.
                            if (_avEnableStateStack.Count > 1)
                            {
                                Log.Info(nameof(SubscriberResponseWrapper), $"{_avEnableStateStack.Count} spurious AV state changes", Array.Empty<object>());
                            }

                            // Resetting to null drops the discarded states and lets the next
                            // update open a new window.
                            _avEnableStateStack = null;
                        }

                    });
                    return;
                }

                _avEnableStateStack.Push(antivirusEnableState);
            }
        }
    }
}
