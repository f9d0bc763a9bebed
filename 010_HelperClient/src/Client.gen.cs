/*
 * Sends analytics events for one client through an AppMetric SDK API, using endpoint and secret
 * values fetched from a credential API. HourlyCredentialUpdate fills the shared _credentials and
 * creates _eventApi, and SendEvents or SendEventsAsync refuse to post until that has succeeded
 * with sending enabled. Before sending, AddBuiltinEvents inserts derived page_view events and
 * BatchEvents splits the list into requests. Each request comes from DefaultRequest, which copies
 * the current user id and user properties, so UpdateUser and the additional-property methods
 * affect only requests built after they run.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AppMetricSdk.Model;
using Microsoft.Extensions.Logging;

namespace HelperClient
{
    public class Client
    {
        /// <summary>
        /// Converted by name from the public enums passed to the constructor, and used for the
        /// credential query and the log messages.
        /// </summary>
        private readonly AppMetricSdk.Model.MpCollectPostRequestEventsInnerParams.PlatformEnum _platform;
        private readonly AppMetricSdk.Model.MpCollectPostRequestEventsInnerParams.CoreTechnologyEnum _coreTechnology;
        private readonly string _clientId;
        /// <summary>
        /// Empty until UpdateUser stores the numeric id as text.
        /// </summary>
        private string _userId;
        private AppMetricSdk.Model.MpCollectPostRequestUserPropertiesAuthed.ValueEnum _authed;
        private AppMetricSdk.Model.MpCollectPostRequestUserPropertiesBillingStatus.ValueEnum _billingStatus;
        private readonly string _brand;
        private Dictionary<string, object> _additionalUserProperties;
        /// <summary>
        /// Bound once to the credential host, whereas _eventApi stays null until a credential
        /// response carries an endpoint.
        /// </summary>
        private AppMetricSdk.Api.DefaultApi _credentialApi;

        /// <summary>
        /// Starts as a disabled placeholder with empty strings, so Enabled and HasCredentials are
        /// both false before the first successful fetch.
        /// </summary>
        private AppMetricSdk.Model.V1FirebaseCredentialGet200Response _credentials;

        private AppMetricSdk.Api.DefaultApi _eventApi;
        /// <summary>
        /// MinValue means no fetch has succeeded yet; a failed fetch leaves it unchanged.
        /// </summary>
        private DateTime _lastCredentialUpdate = DateTime.MinValue;
        private readonly ILogger _logger;


        public EventFactory EventFactory { get; }

        /// <summary>
        /// Initialize a per-client sender for an Appmetric CAEP/CBEP
        /// </summary>
        /// <param name="credentialApiHost">Hostname for the Appmetric app's credential API</param>
        public Client(string credentialApiHost,
        System.Version productVersion,
        PlatformEnum platform,
        double platformMajorVersion,
        System.Version platformFullVersion,
        string platformArchitechture,
        CoreTechnologyEnum coreTechnology,
        string brand,
        string clientId,
        ILogger? logger = null)
        {
            // Enum.Parse matches the name case-insensitively and throws ArgumentException if the
            // SDK enum has no member with that name.
            _platform = Enum.Parse<AppMetricSdk.Model.MpCollectPostRequestEventsInnerParams.PlatformEnum>(platform.ToString(), true);
            _coreTechnology = Enum.Parse<AppMetricSdk.Model.MpCollectPostRequestEventsInnerParams.CoreTechnologyEnum>(coreTechnology.ToString(), true);
            _brand = brand;
            _clientId = clientId;
            _userId = "";
            _credentialApi = new AppMetricSdk.Api.DefaultApi(credentialApiHost);
            _credentials = new AppMetricSdk.Model.V1FirebaseCredentialGet200Response(false, "", "", "", "");

            _authed = MpCollectPostRequestUserPropertiesAuthed.ValueEnum.UNKNOWN;
            _billingStatus = MpCollectPostRequestUserPropertiesBillingStatus.ValueEnum.UNKNOWN;
            _additionalUserProperties = new Dictionary<string, object>();

            // The factory receives the converted SDK enums, so built events carry the same
            // platform values as the credential query.
            this.EventFactory = new EventFactory(productVersion, _platform, platformMajorVersion, platformFullVersion, platformArchitechture, _coreTechnology, logger);
            _logger = logger;
        }

        /// <summary>
        /// Fetch fresh configuration and credentials from the central server.
        /// </summary>
        public async Task HourlyCredentialUpdate()
        {
            try
            {
                // Credentials are looked up by platform name, core technology name and brand.
                var response = await this._credentialApi.V1FirebaseCredentialGetAsync(_platform.ToString(), _coreTechnology.ToString(), _brand);

                //	The only way this method can throw is if we can't re-initialize the
                //	Api for a _new_ event endpoint, so guard that.
                if (_credentials.EventEndpoint != response.EventEndpoint)
                {
                    var endpointUrl = new Uri(response.EventEndpoint);
                    _eventApi = new AppMetricSdk.Api.DefaultApi(endpointUrl.GetLeftPart(UriPartial.Authority));
                }

                // Stored only after _eventApi is rebuilt, so a bad endpoint URI leaves the
                // previous credentials in place.
                _credentials = response;
                _lastCredentialUpdate = DateTime.UtcNow;

                if (!_credentials.Enabled)
                {
                    _logger?.LogWarning($"Metric API Responded with enabled=false for {_platform}/{_coreTechnology}");
                }
            }
            catch (AppMetricSdk.Client.ApiException err)
            {
                _logger?.LogWarning($"Failed to fetch credentials for {_platform}/{_coreTechnology} (HTTP Code: {err.ErrorCode}). Metrics will not be sent.");
                // _eventApi is kept, but the disabled placeholder makes both send methods refuse
                // until a later fetch succeeds.
                _credentials = new AppMetricSdk.Model.V1FirebaseCredentialGet200Response(false, "", "", "", "");
            }

        }

        public bool Enabled
        {
            get { return _credentials.Enabled; }
        }

        public bool HasCredentials
        {
            // Checks only for a non-empty endpoint, so it can be true while Enabled is false.
            get { return !string.IsNullOrEmpty(_credentials.EventEndpoint); }
        }

        public DateTime LastCredentialUpdate
        {
            get { return _lastCredentialUpdate; }
        }


        /// <summary>
        /// Setup Static User Data for all sent events. 
        /// </summary>
        public void UpdateUser(int userId, UserPropertyAuthedEnum authed, UserPropertyBillingStatusEnum billingStatus)
        {
            // For example, 42 is stored as "42".
            _userId = userId.ToString();
            _authed = Enum.Parse<AppMetricSdk.Model.MpCollectPostRequestUserPropertiesAuthed.ValueEnum>(authed.ToString(), true);
            _billingStatus = Enum.Parse<AppMetricSdk.Model.MpCollectPostRequestUserPropertiesBillingStatus.ValueEnum>(billingStatus.ToString(), true);

        }


        public void SetAdditionalUserProperty(string key, object value)
        {
            // An invalid key is cleaned rather than rejected; it is dropped only when cleaning
            // leaves nothing.
            if (!Validation.ValidUserPropertyName(key))
            {
                _logger?.LogWarning("Invalid user property key: " + key);
                key = Validation.CleanUserPropertyName(key);
                if (key.Length == 0)
                {
                    _logger?.LogWarning("Empty user property key after cleaning: " + key);
                    return;
                }
            }

            if (!Validation.ValidUserPropertyValue(value))
            {
                _logger?.LogWarning($"Invalid user property value: {value}");
                // The cleaned value is stored in place of the original, not discarded.
                value = Validation.CleanUserPropertyValue(value);
            }

            // The indexer replaces any earlier value under the same key.
            this._additionalUserProperties[key] = value;
        }

        public void RemoveAdditionalUserProperty(string key)
        {
            // The key is cleaned first so it matches how SetAdditionalUserProperty stored it;
            // removing an absent key does nothing.
            this._additionalUserProperties.Remove(Validation.CleanUserPropertyName(key));
        }

        public void ClearAdditionalUserProperties()
        {
            this._additionalUserProperties.Clear();
        }

        /// <summary>
        /// Send a batch of events
        /// </summary>
        public void SendEvents(List<AppMetricSdk.Model.MpCollectPostRequestEventsInner> events)
        {

            // Both checks are needed: Enabled reflects the last response, while _eventApi is null
            // if no endpoint was ever received.
            if (!_credentials.Enabled || _eventApi == null)
            {
                _logger?.LogWarning($"Refusing to send event(s) without valid credentials for {_platform}/{_coreTechnology}");
                return;
            }

            // Derived events are added before batching, so they count toward each request's
            // limits.
            events = AddBuiltinEvents(events);
            foreach (var request in this.BatchEvents(events))
            {
                // Batches are posted one after another; an exception from a post leaves the
                // remaining batches unsent.
                _eventApi.MpCollectPost(this._credentials.ApiSecret, this._credentials.MeasurementId, request);
            }
        }

        public async Task SendEventsAsync(List<AppMetricSdk.Model.MpCollectPostRequestEventsInner> events)
        {

            if (!_credentials.Enabled || _eventApi == null)
            {
                _logger?.LogWarning($"Refusing to send event(s) without valid credentials for {_platform}/{_coreTechnology}");
                return;
            }

            events = AddBuiltinEvents(events);
            foreach (var request in this.BatchEvents(events))
            {
                // Same flow as SendEvents, with each batch awaited before the next is posted.
                await _eventApi.MpCollectPostAsync(this._credentials.ApiSecret, this._credentials.MeasurementId, request);
            }
        }

        public AppMetricSdk.Model.MpCollectPostRequest DefaultRequest()
        {
            // Built fresh on each call, so every batch reflects the user state at the time it is
            // built.
            AppMetricSdk.Model.MpCollectPostRequestUserProperties? userProperties = new AppMetricSdk.Model.MpCollectPostRequestUserProperties(
                new AppMetricSdk.Model.MpCollectPostRequestUserPropertiesBrand(this._brand),
                new AppMetricSdk.Model.MpCollectPostRequestUserPropertiesAuthed(this._authed),
                new AppMetricSdk.Model.MpCollectPostRequestUserPropertiesBillingStatus(this._billingStatus)
            );
            foreach ((string user_key, object user_value) in _additionalUserProperties)
            {
                userProperties.AdditionalProperties.Add(user_key, user_value);
            }

            // Both consent fields are sent as "DENIED".
            AppMetricSdk.Model.MpCollectPostRequestConsent? consent = new AppMetricSdk.Model.MpCollectPostRequestConsent("DENIED", "DENIED");

            // The timestamp is 0 and the events list starts empty for BatchEvents to fill.
            return new AppMetricSdk.Model.MpCollectPostRequest(
                clientId: _clientId,
                userId: _userId,
                timestampMicros: 0,
                userProperties: userProperties,
                consent: consent,
                events: new List<AppMetricSdk.Model.MpCollectPostRequestEventsInner>()
            );
        }

        public List<MpCollectPostRequestEventsInner> AddBuiltinEvents(List<MpCollectPostRequestEventsInner> events)
        {
            List<MpCollectPostRequestEventsInner> modified_events = new List<MpCollectPostRequestEventsInner>();
            foreach (var event_ in events)
            {
                // A page_view is derived from each behaviour_view, copying its timestamp, using
                // view_name as page_title, a fixed engagement time of 1000000, and source as
                // page_referrer when present.
                if (event_.Name == "behaviour_view")
                {
                    var page_view = EventFactory.DefaultEvent("page_view");
                    page_view.TimestampMicros = event_.TimestampMicros;
                    page_view.Params.AdditionalProperties.Add("page_title", event_.Params.AdditionalProperties["view_name"]);
                    page_view.Params.AdditionalProperties.Add("engagement_time_msec", 1000000);
                    if (event_.Params.AdditionalProperties.TryGetValue("source", out var source))
                    {
                        page_view.Params.AdditionalProperties.Add("page_referrer", source);
                    }

                    modified_events.Add(page_view);
                }
                // The original is always kept after any derived event, e.g. [a, behaviour_view]
                // becomes [a, page_view, behaviour_view].
                modified_events.Add(event_);
            }

            return modified_events;
        }
        /// <summary>
        /// Split events up into chunks of at most 25 events, and under 120KB each.
        /// </summary>
        public List<AppMetricSdk.Model.MpCollectPostRequest> BatchEvents(List<AppMetricSdk.Model.MpCollectPostRequestEventsInner> events)
        {
            var batchedRequests = new List<AppMetricSdk.Model.MpCollectPostRequest>();
            var currentRequest = this.DefaultRequest();

            foreach (var e in events)
            {
                // Each event is validated and appended before the limits are checked, so the event
                // that reaches a limit stays in the request being closed; the size check
                // serialises the whole request on every event.
                currentRequest.Events.Add(this.EventFactory.ValidateAndCleanEvent(e));

                if (currentRequest.Events.Count >= Validation.EventLimit || currentRequest.ToJson().Length >= Validation.RequestBodykBLimit)
                {
                    batchedRequests.Add(currentRequest);
                    currentRequest = this.DefaultRequest();
                }
            }

            // Adds the last partial request; an empty input produces an empty list and therefore
            // no posts.
            if (currentRequest.Events.Count > 0)
            {
                batchedRequests.Add(currentRequest);
            }

            return batchedRequests;
        }


    }
}
