using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RestSharp;
using Utilizr.Logging;

namespace Utilizr.Rest.Client
{
    /// <summary>
    /// Sends <see cref="ApiRequest{TResponse}"/>s with RestSharp: JSON bodies, JSON responses read
    /// with Newtonsoft.Json. Subclasses add their headers in ApplyClientSpecificHeaders.
    /// </summary>
    public abstract class AbstractRestClient
    {
        private const string LOG_CAT = "RestClient";

        private readonly RestClient _client;
        /// <summary>
        /// Keyed by exact request type. The lookup uses GetType, so subclasses of a registered type
        /// do not match.
        /// </summary>
        private readonly Dictionary<Type, List<Action<object, object>>> _hooks = new Dictionary<Type, List<Action<object, object>>>();

        public string ServiceUrl { get; }

        /// <summary>
        /// Raised with every successful response and the type of its request.
        /// </summary>
        public event Action<object, Type> ResponseReceived;

        /// <summary>
        /// Raised for every unsuccessful HTTP status: method, service URL, endpoint, status, message.
        /// </summary>
        public event Action<string, string, string, HttpStatusCode, string> AnyHttpStatusError;

        /// <summary>
        /// Raised for 401 and 403 responses: status code, message.
        /// </summary>
        public event Action<int, string> AuthenticationError;

        protected AbstractRestClient(string serviceUrl, string userAgent)
        {
            ServiceUrl = serviceUrl;
            var options = new RestClientOptions(serviceUrl)
            {
                UserAgent = userAgent,
            };
            // The service URL becomes the base that each endpoint is resolved against.
            _client = new RestClient(options);
        }

        /// <summary>
        /// Adds headers (signatures, credentials) to each request before it is sent.
        /// </summary>
        protected virtual void ApplyClientSpecificHeaders(Dictionary<string, string> headers, IApiRequest requestObj, string postData)
        {
        }

        /// <summary>
        /// The headers as they may be logged (overriders mask secrets).
        /// </summary>
        protected virtual Dictionary<string, string> GetHeadersForRequestLogging(Dictionary<string, string> headers)
        {
            return headers;
        }

        /// <summary>
        /// Runs the hook after each successful response to a request of type TRequest.
        /// </summary>
        public void AddCustomRequestCompleteHook<TRequest, TResponse>(Action<TRequest, TResponse> hook)
            where TRequest : ApiRequest<TResponse>
        {
            lock (_hooks)
            {
                if (!_hooks.TryGetValue(typeof(TRequest), out var list))
                    _hooks[typeof(TRequest)] = list = new List<Action<object, object>>();
                // Casts back to the hook's own types; safe because the key is exactly TRequest.
                list.Add((req, resp) => hook((TRequest)req, (TResponse)resp));
            }
        }

        public TResponse Execute<TResponse>(ApiRequest<TResponse> request)
        {
            // Task.Run keeps the awaits off the caller's synchronization context, so blocking a UI
            // thread here does not deadlock. GetResult rethrows ApiException unwrapped.
            return Task.Run(() => ExecuteAsync(request)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Sends the request and returns its response. Throws ApiException when no response arrives
        /// or its status is unsuccessful.
        /// </summary>
        public async Task<TResponse> ExecuteAsync<TResponse>(ApiRequest<TResponse> request)
        {
            // Serialized once; the same text goes to the header hook and into the body.
            var postData = request.Body == null ? null : JsonConvert.SerializeObject(request.Body);

            var headers = new Dictionary<string, string>();
            var extra = request.GetExtraRequestSpecificHeaders();
            if (extra != null)
            {
                // The request's headers go in first, so client headers with the same key replace
                // them.
                foreach (var kv in extra)
                    headers[kv.Key] = kv.Value;
            }
            // postData is passed so a signature can cover the exact body text sent.
            ApplyClientSpecificHeaders(headers, request, postData);

            var restRequest = new RestRequest(request.Endpoint, request.Method);
            // Headers with empty keys or null values are skipped.
            foreach (var kv in headers.Where(h => !string.IsNullOrEmpty(h.Key) && h.Value != null))
                restRequest.AddHeader(kv.Key, kv.Value);
            if (postData != null)
                restRequest.AddStringBody(postData, ContentType.Json);

            if (request.LogRequest)
            {
                try
                {
                    // Overrides get a copy, so they can mask it in place.
                    Log.Debug(LOG_CAT, "{0} {1} headers: {2} body: {3}",
                        request.MethodLogStr,
                        request.Endpoint,
                        JsonConvert.SerializeObject(GetHeadersForRequestLogging(new Dictionary<string, string>(headers))),
                        JsonConvert.SerializeObject(request.GetObjectForRequestLogging()));
                }
                catch (Exception ex)
                {
                    // A failure to log never fails the request.
                    Log.Exception(LoggingLevel.Debug, LOG_CAT, ex, "Could not log request {0}", request.Endpoint);
                }
            }

            var response = await _client.ExecuteAsync(restRequest).ConfigureAwait(false);
            var statusCode = (int)response.StatusCode;

            // Status 0 on an incomplete response means nothing came back, for example on DNS
            // failure or timeout. Such failures surface with StatusCode 0.
            if (response.ResponseStatus != ResponseStatus.Completed && statusCode == 0)
            {
                throw new ApiException(0, $"No response from {request.Endpoint}: {response.ErrorMessage}", response.ErrorException);
            }

            if (!response.IsSuccessStatusCode)
            {
                // The error body is read as TResponse when it parses, and default otherwise. It is
                // then handed to the custom description.
                TResponse errorBody = default;
                try
                {
                    if (!string.IsNullOrEmpty(response.Content))
                        errorBody = JsonConvert.DeserializeObject<TResponse>(response.Content);
                }
                catch (JsonException)
                {
                }

                var message = request.GetCustomApiExceptionDescriptionOnUnsuccessfulStatusCode(response.StatusCode, errorBody)
                    ?? $"{request.MethodLogStr} {request.Endpoint} returned {statusCode} {response.StatusDescription}";

                // Logged at Info, not Error.
                Log.Info(LOG_CAT, "{0} {1} failed with {2}", request.MethodLogStr, request.Endpoint, statusCode);
                AnyHttpStatusError?.Invoke(request.MethodLogStr, ServiceUrl, request.Endpoint, response.StatusCode, message);
                // The events are raised before the throw, on the thread running this method.
                if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden)
                    AuthenticationError?.Invoke(statusCode, message);
                throw new ApiException(statusCode, message);
            }

            TResponse result;
            try
            {
                // An empty body gives default(TResponse).
                result = string.IsNullOrEmpty(response.Content) ? default : JsonConvert.DeserializeObject<TResponse>(response.Content);
            }
            catch (JsonException ex)
            {
                throw new ApiException(statusCode, $"Invalid response from {request.Endpoint}", ex);
            }

            // Set before response logging, which copies Response.
            request.Response = result;
            if (request.LogRequest)
            {
                try
                {
                    Log.Debug(LOG_CAT, "{0} {1} response {2}: {3}", request.MethodLogStr, request.Endpoint, statusCode,
                        JsonConvert.SerializeObject(request.GetObjectForResponseLogging()));
                }
                catch (Exception ex)
                {
                    Log.Exception(LoggingLevel.Debug, LOG_CAT, ex, "Could not log response of {0}", request.Endpoint);
                }
            }

            // May throw; then ResponseReceived and the hooks do not run.
            request.PostProcessing(result);

            ResponseReceived?.Invoke(result, request.GetType());

            // Copied under the lock and run outside it, so a hook may register further hooks.
            List<Action<object, object>> hooks = null;
            lock (_hooks)
            {
                if (_hooks.TryGetValue(request.GetType(), out var list))
                    hooks = list.ToList();
            }
            if (hooks != null)
            {
                foreach (var hook in hooks)
                    hook(request, result);
            }

            return result;
        }
    }
}
