using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using AppMetricSdk.Model;
using Microsoft.Extensions.Logging;

namespace metric_geezer
{
    /// <summary>
    /// Buffers events on a single long-running consumer that sends them in batches of up to 20,
    /// each batch sharing one user status, and persists unsent items to a temp file.
    /// </summary>
    internal class MetricQueue : IDisposable
    {
        private ConcurrentQueue<MetricQueueItem> _queue;
        private System.Threading.CancellationTokenSource _cancelTokenSource;
        private AsyncManualResetEvent _queueItemAdded;
        private MetricGeezer _geezer;
        private bool _crash = false;

        private Task _processTask;
        private AsyncManualResetEvent _pausingDone;

        internal long QueueLength
        {
            get
            {
                return _queue.Count;
            }
        }
        public long Sent { get; private set; }
        public event EventHandler BatchSent;

        public long BatchesSent { get; set; }

        private DateTime _lastCredentialUpdate = DateTime.UnixEpoch;

        /// <summary>
        /// Backoff used only while credentials are missing, capped at two minutes between polls.
        /// </summary>
        private ExponentialBackoff _backoff = new ExponentialBackoff(maxDelayMs: 120 * 1000);

        public MetricQueue(MetricGeezer geezer)
        {
            _queue = new ConcurrentQueue<MetricQueueItem>();
            _geezer = geezer;
            _cancelTokenSource = new System.Threading.CancellationTokenSource();
            _queueItemAdded = new AsyncManualResetEvent(false);
            // Starts set so the consumer runs until Pause is called.
            _pausingDone = new AsyncManualResetEvent(true);

            // On an unhandled crash, stop the consumer and write the queue to disk; _crash keeps
            // the consumer from dumping a second time.
            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
            {
                try
                {
                    _crash = true;
                    _cancelTokenSource.Cancel();
                    DumpToFile().Wait();
                }
                catch (Exception) { }
            };

            // Process is async, so the returned task completes at its first await rather than when
            // processing ends.
            _processTask = Task.Factory.StartNew(Process, System.Threading.Tasks.TaskCreationOptions.LongRunning);
        }

        public void Pause()
        {
            _pausingDone.Reset();
        }

        public void Resume()
        {
            _pausingDone.Set();
        }

        public void Add(MetricQueueItem item)
        {
            // The check and the enqueue are not atomic, so concurrent callers can push the count
            // slightly past MaxQueueSize.
            if (_queue.Count > _geezer.Options.MaxQueueSize)
            {
                _geezer.Options.Logger?.LogWarning("MetricGeezer queue is full, this event will be discarded");
                return;
            }

            _queue.Enqueue(item);
            _queueItemAdded.Set();
        }

        public void Dispose()
        {
            // Release a paused consumer so it can observe cancellation.
            _pausingDone.Set();
            _cancelTokenSource.Cancel();

            try
            {
                // Waits at most two seconds, then writes whatever is still queued.
                _processTask.Wait(TimeSpan.FromSeconds(2));
            }
            catch
            {
            }

            DumpToFile().Wait();
        }

        private async Task UpdateCredentials()
        {
            try
            {
                await _geezer.ApiClient.HourlyCredentialUpdate();
                // Stamp is only moved on success, so a failed refresh is retried on the next
                // batch.
                _lastCredentialUpdate = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                _geezer.Options.Logger?.LogError("{message}", ex);
            }
        }

        /// <summary>
        /// Tries a refresh only when the client reports disabled; returns whether it is enabled
        /// afterwards.
        /// </summary>
        private async Task<bool> CheckValidCredentials()
        {
            if (!_geezer.ApiClient.Enabled)
            {
                try
                {
                    await UpdateCredentials();
                }
                catch (Exception ex)
                {
                    _geezer.Options.Logger?.LogError(ex, ex.Message);
                }
            }

            return _geezer.ApiClient.Enabled;
        }

        public async Task Process()
        {
            // Refresh before restoring leftovers so the first batch has credentials.
            await UpdateCredentials();

            try
            {
                await ProcessLeftovers();
            }
            catch (Exception e)
            {
                _geezer.Options.Logger?.LogError("{message}", e.Message);
            }

            List<MetricQueueItem> batch = new List<MetricQueueItem>();

            while (!_cancelTokenSource.IsCancellationRequested)
            {
                batch.Clear();

                //check for valid creds on boot or if there was a 401 response
                if (!await CheckValidCredentials())
                {
                    _geezer.Options.Logger?.LogWarning("geezer processing is paused until valid credentials received.");

                    try
                    {
                        //do exponential backoff delay to poll for credentials until the end of days
                        await _backoff.Sleep(_cancelTokenSource.Token);
                    }
                    catch(TaskCanceledException) { }

                    continue;
                }

                // Credentials are valid again, so the next outage starts backing off from the
                // shortest delay.
                _backoff.Reset();

                while (batch.Count < 20)
                {
                    // Blocks here while paused, between items, so a partial batch is held rather
                    // than sent.
                    await _pausingDone.WaitAsync();

                    //if we already have items in batch and next queue item is different status then send batch
                    if (batch.Count > 0 && _queue.TryPeek(out var next) && !batch[0].Status.SameStatus(next.Status))
                    {
                        break;
                    }

                    // Reset before TryDequeue, so an Add between TryDequeue and the wait still
                    // sets the event and wakes the consumer.
                    _queueItemAdded.Reset();

                    if (!_queue.TryDequeue(out var dequeued))
                    {

                        //if we have no items but we already have items in batch then break out and send
                        //else wait for queue items to arrive
                        await WaitForItems(batch.Count > 0 ? _geezer.Options.BufferTime : null);

                        //after waiting check if we're done and cancelled
                        if (_cancelTokenSource.IsCancellationRequested)
                        {
                            // Stops collecting and sends what is already in the batch; the outer
                            // loop then ends.
                            break;
                        }

                        //check if item on queue can be added
                        if (_queue.TryPeek(out _))
                        {
                            //if the status matches add item to batch
                            //if status not matches it will be sent in batch next loop
                            continue;
                        }

                        //if there is no queue item after delay break out and send whats in batch
                        break;
                    }

                    batch.Add(dequeued);
                }

                //send batch
                if (batch.Count > 0)
                {
                    //try up to three times then give up
                    for (int i = 0; i < 3; i++)
                    {
                        var success = await SendBatch(batch);

                        if (success)
                            break;
                    }
                }
            }

            // The crash handler has already dumped the queue.
            if (_crash)
            {
                return;
            }

            await DumpToFile();
        }

        private async Task WaitForItems(TimeSpan? timeout = null)
        {
            // With no timeout the wait ends only on a new item; cancellation ends only the delay
            // branch.
            timeout ??= System.Threading.Timeout.InfiniteTimeSpan;
            await Task.WhenAny(_queueItemAdded.WaitAsync(), Task.Delay(timeout.Value, _cancelTokenSource.Token));
        }

        private async Task<bool> SendBatch(List<MetricQueueItem> batch)
        {
            if (batch == null || batch.Count == 0)
            {
                return true;
            }

            try
            {
                //we know item[0] is always the same user status as the previous batch
                //the item[n] is only breaking if the user status changes

                var userStatus = batch[0].Status;
                // A positive user id counts as signed in; zero or negative counts as anonymous.
                _geezer.ApiClient.UpdateUser(userStatus.UserId, userStatus.UserId > 0 ? HelperClient.UserPropertyAuthedEnum.Authed : HelperClient.UserPropertyAuthedEnum.NotAuthed, userStatus.BillingStatus);

                // Refreshes credentials once an hour has passed since the last successful update.
                if ((DateTime.UtcNow - _lastCredentialUpdate).TotalHours >= 1)
                {
                    await UpdateCredentials();
                }

                await _geezer.ApiClient.SendEventsAsync(batch.Select(i => i.Evt).ToList());

                Sent += batch.Count;
                BatchesSent++;
                OnBatchSent();
                return true;
            }
            catch (Exception ex)
            {
                _geezer.Options.Logger?.LogError("{message}", ex.Message);
            }

            //idempotent retry basically
            return false;
        }

        /// <summary>
        /// Restores events saved by a previous run, then deletes the file so they are not loaded
        /// twice.
        /// </summary>
        internal async Task ProcessLeftovers()
        {
            var file = GetTempFilePath();

            if (!System.IO.File.Exists(file))
            {
                return;
            }

            var json = await System.IO.File.ReadAllTextAsync(file);

            var items = JsonConvert.DeserializeObject<List<MetricQueueItem>>(json);

            if (items == null || items.Count == 0)
            {
                return;
            }

            // Leftovers go in behind any events queued since start, without checking MaxQueueSize.
            await Task.Run(() =>
            {
                foreach (var item in items)
                {
                    _queue.Enqueue(item);
                }
            });

            try
            {
                System.IO.File.Delete(file);
            }
            catch { }
        }

        /// <summary>
        /// Empties the queue into the temp file; an empty queue leaves any existing file untouched.
        /// </summary>
        internal async Task DumpToFile()
        {
            var file = GetTempFilePath();
            var all = new List<MetricQueueItem>();

            while (_queue.TryDequeue(out var item))
            {
                all.Add(item);
            }

            if (all.Count == 0)
            {
                return;
            }

            var json = JsonConvert.SerializeObject(all);

            //overwrite file
            await System.IO.File.WriteAllTextAsync(file, json);
        }

        /// <summary>
        /// Name is brand, then entry assembly name plus "_", then "metric-geezer.queue", so each
        /// app and brand keeps its own file.
        /// </summary>
        internal string GetTempFilePath()
        {
            string tempDir = System.IO.Path.GetTempPath();
            string filename = _geezer.Options.Brand.ToString();

            var appname = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name;
            if(!string.IsNullOrEmpty(appname))
            {
                filename += appname + "_";
            }

            //resulting filename is safe for filesystems
            filename += "metric-geezer.queue";

            var file = System.IO.Path.Combine(tempDir, filename);
            System.Console.WriteLine(file);

            return file;
        }

        protected virtual void OnBatchSent()
        {
            BatchSent?.Invoke(this, EventArgs.Empty);
        }
    }
}
