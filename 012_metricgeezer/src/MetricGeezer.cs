/*
 * Process-wide static entry point for metric reporting. Init builds the single instance: it sets
 * up the API client from the detected platform, OS version, architecture and brand, and starts a
 * MetricQueue that batches and sends events in the background. Send asks the caller's function for
 * an event, merges in properties gathered from ApplyInfo handlers, attaches a copy of the current
 * user status and enqueues it. The other public calls do nothing until Init has succeeded.
 * Shutdown marks the instance closed and disposes the queue, which writes unsent items to a temp
 * file.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using AppMetricSdk.Api;
using AppMetricSdk.Client;
using AppMetricSdk.Model;
using Newtonsoft.Json;
using HelperClient;
using Microsoft.Extensions.Logging;

namespace metric_geezer
{
    public class MetricGeezer
    {
        private static MetricGeezer _instance;
        private MetricGeezerOptions _options;
        private Client _apiClient;
        private MetricQueue _metricQueue;
        private bool _shutdown;
        private MetricUserStatus _currentUserStatus;

        /// <summary>
        /// Throws instead of returning null, so the static members check IsInitialised or _instance
        /// before reaching it.
        /// </summary>
        internal static MetricGeezer Instance
        {
            get
            {
                if (_instance == null)
                {
                    throw new MetricGeezerException("MetricGeezer must be initialised before use, please call Init.");
                }

                return _instance;
            }
        }

        internal MetricGeezerOptions Options
        {
            get
            {
                return _options;
            }
        }

        internal Client ApiClient
        {
            get
            {
                return _apiClient;
            }
        }

        public static event EventHandler<AdditionalInfoEventArgs> ApplyInfo;

        internal MetricQueue MetricQueue
        {
            get
            {
                return _metricQueue;
            }
        }

        /// <summary>
        /// Read from the queue's counters; 0 before a successful Init.
        /// </summary>
        public static long SentCount
        {
            get
            {
                return _instance?.MetricQueue?.Sent ?? 0;
            }
        }

        public static long BatchesSentCount
        {
            get
            {
                return _instance?.MetricQueue?.BatchesSent ?? 0;
            }
        }

        public static event EventHandler EventsSent;

        /// <summary>
        /// Sanitize runs first to fill in a missing ProductVersion or ClientId, and ClientId
        /// generation can throw. Any throw here, including from Converters on an unsupported
        /// platform or brand, is caught and logged by Init.
        /// </summary>
        private MetricGeezer(MetricGeezerOptions options)
        {
            //check config and sanitize
            _options = options;
            _options.Sanitize();

            if (_options.ProductVersion == null)
            {
                throw new MetricGeezerException("product version cannot be null");
            }

            if(_options.ClientId == null)
            {
                throw new MetricGeezerException("clientid cannot be null");
            }

            _currentUserStatus = new MetricUserStatus();

            //setup metrics client with monitoring disabled so we can manage queue behaviour
            _apiClient = new Client(GlobalConfiguration.Instance.BasePath, _options.ProductVersion, Converters.GetPlatformEnum(), Converters.GetMetricsOsEasyVerison(), Environment.OSVersion.Version,
                Converters.GetArch(), Converters.ToCoreTechnology(_options.Brand), _options.Brand.ToString().ToLowerInvariant(), _options.ClientId, _options.Logger);

            _metricQueue = new MetricQueue(this);
            // OnSent runs inside the queue's send step. Swallowing handler exceptions here stops a
            // throwing EventsSent subscriber from making that step report failure and resend a
            // batch that already went out.
            _metricQueue.BatchSent += (s, e) =>
            {
                try
                {
                    OnSent();
                }catch(Exception) { }
            }; 
        }

        public static void Init(MetricGeezerOptions options)
        {
            try
            {
                // Each call replaces the stored instance; a failed call leaves whatever was stored
                // before in place.
                _instance = new MetricGeezer(options);
            }
            catch (Exception ex)
            {
                options?.Logger?.LogError("{message}", ex.Message);
            }
        }

        public static void Pause()
        {
            if (!IsInitialised())
            {
                return;
            }

            Instance?._metricQueue?.Pause();
        }

        /// <summary>
        /// Whether Init succeeded; it never throws.
        /// </summary>
        static bool IsInitialised()
        {
            if (_instance == null)
            {
                return false;
            }
            return true;
        }

        public static void Resume()
        {
            if (!IsInitialised())
            {
                return;
            }

            Instance?._metricQueue?.Resume();
        }

        public static void SetUserStatus(string userid, UserPropertyBillingStatusEnum billingStatus)
        {
            // A null or non-numeric id becomes 0, which the queue sends as not authenticated,
            // since only ids above 0 count as authed.
            int id = 0;
            if(Int32.TryParse(userid, out var parsedId))
            {
                id = parsedId;
            }

            SetUserStatus(id, billingStatus);
        }

        public static void SetUserStatus(int userId, UserPropertyBillingStatusEnum billingStatus)
        {
            if (!IsInitialised())
            {
                return;
            }

            // SendImpl takes a Copy of this status when it enqueues, so a change here affects only
            // events sent afterwards.
            Instance._currentUserStatus.BillingStatus = billingStatus;
            Instance._currentUserStatus.UserId = userId;
        }

        public static void ClearUser()
        {
            SetUserStatus(0, UserPropertyBillingStatusEnum.Unknown);
        }

        /// <summary>
        /// Setting _shutdown first makes later Send calls return early. Dispose then cancels
        /// processing, waits up to two seconds for the worker and writes any queued items to the
        /// temp file.
        /// </summary>
        public static void Shutdown(bool dumpEvents)
        {
            if (_instance == null)
            {
                return;
            }

            Instance._shutdown = true;

            if (_instance?._metricQueue == null)
            {
                return;
            }


            //we need to stop all processing at this point and not worry about sending
            _instance._metricQueue.Dispose();
        }


        /// <summary>
        /// Handler info is gathered first, then the event is built, then the event's own properties
        /// are copied over it. On a key clash the event wins, e.g. handler {"a":1} and event
        /// {"a":2} give "a"=2. If the handlers throw, the event is still queued with only its own
        /// properties.
        /// </summary>
        private void SendImpl(Func<EventFactory, MpCollectPostRequestEventsInner> sendAction)
        {
            Dictionary<string, object> additionalInfo = new Dictionary<string, object>();

            try
            {
                additionalInfo = OnApplyInfo();
            }
            catch(Exception ex)
            {
                _options.Logger?.LogError("{message}", ex.Message);
            }

            var metric = sendAction(_apiClient.EventFactory);

            //add additional info to params
            foreach (var kv in metric.Params.AdditionalProperties)
            {
                additionalInfo[kv.Key] = kv.Value;
            }

            //this will add synchronized kv to all dicts
            metric.Params.AdditionalProperties = additionalInfo;

            //add to queue
            _metricQueue.Add(new MetricQueueItem(metric, _currentUserStatus.Copy()));
        }

        /// <summary>
        /// Exceptions from the caller's function, the merge or the queue are logged and dropped, so
        /// a failed event is simply lost.
        /// </summary>
        public static void Send(Func<EventFactory, MpCollectPostRequestEventsInner> sendAction)
        {
            if (!IsInitialised())
            {
                return;
            }

            try
            {
                if(Instance._shutdown)
                {
                    return;
                }

                Instance.SendImpl(sendAction);
            }
            catch(Exception ex)
            {
                _instance?._options?.Logger?.LogError("{message}", ex.Message); ;
            }
        }

        /// <summary>
        /// Every subscriber writes into the same args.Info, so a key set by a later handler
        /// overwrites an earlier one. With no subscribers, the empty dictionary is returned.
        /// </summary>
        protected virtual Dictionary<string, object> OnApplyInfo()
        {
            AdditionalInfoEventArgs args = new AdditionalInfoEventArgs();

            if(ApplyInfo == null)
            {
                return args.Info;
            }

            ApplyInfo?.Invoke(this, args);
            return args.Info;
        }

        protected virtual void OnSent()
        {
            EventsSent?.Invoke(this, EventArgs.Empty);
        }
    }
}
