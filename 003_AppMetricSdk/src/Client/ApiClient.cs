using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace AppMetricSdk.Client
{
    /// <summary>
    /// Provides a default implementation of an Api client (both synchronous and asynchronous implementations),
    /// encapsulating general REST accessor use cases.
    /// </summary>
    public partial class ApiClient : ISynchronousClient, IAsynchronousClient
    {
        private readonly string _baseUrl;

        private readonly HttpClient _httpClient;

        /// <summary>
        /// Specifies the settings on a <see cref="JsonSerializer" /> object.
        /// These settings can be adjusted to accommodate custom serialization rules.
        /// </summary>
        public JsonSerializerSettings SerializerSettings { get; set; } = new JsonSerializerSettings
        {
            // OpenAPI generated types generally hide default constructors.
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ContractResolver = new DefaultContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy
                {
                    OverrideSpecifiedNames = false
                }
            }
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiClient" />
        /// </summary>
        /// <param name="basePath">The target service's base path in URL format.</param>
        /// <exception cref="ArgumentException"></exception>
        public ApiClient(string basePath)
        {
            if (string.IsNullOrEmpty(basePath))
                throw new ArgumentException("basePath cannot be empty");

            _baseUrl = basePath;
            _httpClient = new HttpClient();
        }

        /// <summary>
        /// Provides all logic for constructing a new HttpRequestMessage.
        /// At this point, all information for querying the service is known. Here, it is simply
        /// mapped into the HttpRequestMessage.
        /// </summary>
        /// <param name="method">The http verb.</param>
        /// <param name="path">The target path (or resource).</param>
        /// <param name="options">The additional request options.</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with
        /// GlobalConfiguration has been done before calling this method.</param>
        /// <returns>[private] A new HttpRequestMessage instance.</returns>
        /// <exception cref="ArgumentNullException"></exception>
        private HttpRequestMessage NewRequest(
            System.Net.Http.HttpMethod method,
            string path,
            RequestOptions options,
            IReadableConfiguration configuration)
        {
            if (path == null) throw new ArgumentNullException("path");
            if (options == null) throw new ArgumentNullException("options");
            if (configuration == null) throw new ArgumentNullException("configuration");

            var baseUrl = configuration.GetOperationServerUrl(options.Operation, options.OperationIndex) ?? _baseUrl;

            var uri = new StringBuilder(baseUrl.TrimEnd('/')).Append(path);
            var separator = '?';
            foreach (var queryParam in options.QueryParameters)
            {
                foreach (var value in queryParam.Value)
                {
                    uri.Append(separator).Append(Uri.EscapeDataString(queryParam.Key)).Append('=').Append(Uri.EscapeDataString(value));
                    separator = '&';
                }
            }

            var request = new HttpRequestMessage(method, uri.ToString());

            if (configuration.UserAgent != null)
            {
                request.Headers.TryAddWithoutValidation("User-Agent", configuration.UserAgent);
            }

            foreach (var headerParam in configuration.DefaultHeaders)
            {
                request.Headers.TryAddWithoutValidation(headerParam.Key, headerParam.Value);
            }

            string contentType = null;
            foreach (var headerParam in options.HeaderParameters)
            {
                if (string.Equals(headerParam.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    contentType = headerParam.Value.FirstOrDefault();
                    continue;
                }

                request.Headers.TryAddWithoutValidation(headerParam.Key, headerParam.Value);
            }

            if (options.Data != null)
            {
                var body = options.Data as string ?? JsonConvert.SerializeObject(options.Data, SerializerSettings);
                request.Content = new StringContent(body, Encoding.UTF8, contentType ?? "application/json");
            }

            return request;
        }

        private async Task<ApiResponse<T>> ToApiResponse<T>(HttpResponseMessage response, CancellationToken cancellationToken)
        {
            var rawContent = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

            var headers = new Multimap<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var responseHeader in response.Headers.Concat(response.Content.Headers))
            {
                foreach (var value in responseHeader.Value)
                {
                    headers.Add(responseHeader.Key, value);
                }
            }

            T data = default;
            if (response.IsSuccessStatusCode && !string.IsNullOrEmpty(rawContent))
            {
                var mediaType = response.Content.Headers.ContentType?.MediaType;
                if (typeof(T) == typeof(string) || (typeof(T) == typeof(object) && !ClientUtils.IsJsonMime(mediaType)))
                {
                    data = (T)(object)rawContent;
                }
                else
                {
                    data = JsonConvert.DeserializeObject<T>(rawContent, SerializerSettings);
                }
            }

            return new ApiResponse<T>(response.StatusCode, headers, data, rawContent)
            {
                ErrorText = response.ReasonPhrase,
                Cookies = new List<Cookie>()
            };
        }

        private async Task<ApiResponse<T>> ExecAsync<T>(
            System.Net.Http.HttpMethod method,
            string path,
            RequestOptions options,
            IReadableConfiguration configuration,
            CancellationToken cancellationToken)
        {
            var config = Configuration.MergeConfigurations(GlobalConfiguration.Instance, configuration);

            using var request = NewRequest(method, path, options, config);
            using var timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            if (config.Timeout > TimeSpan.Zero)
            {
                timeoutSource.CancelAfter(config.Timeout);
            }

            try
            {
                using var response = await _httpClient.SendAsync(request, timeoutSource.Token).ConfigureAwait(false);
                return await ToApiResponse<T>(response, timeoutSource.Token).ConfigureAwait(false);
            }
            catch (HttpRequestException e)
            {
                // No response was received; a status code of 0 carries the transport error.
                return new ApiResponse<T>(0, new Multimap<string, string>(), default, null) { ErrorText = e.Message };
            }
            catch (OperationCanceledException e) when (!cancellationToken.IsCancellationRequested)
            {
                return new ApiResponse<T>(0, new Multimap<string, string>(), default, null) { ErrorText = "Request timed out: " + e.Message };
            }
        }

        #region IAsynchronousClient

        /// <summary>
        /// Make a HTTP GET request (async).
        /// </summary>
        /// <param name="path">The target path (or resource).</param>
        /// <param name="options">The additional request options.</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with
        /// GlobalConfiguration has been done before calling this method.</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>A Task containing ApiResponse</returns>
        public Task<ApiResponse<T>> GetAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default)
        {
            return ExecAsync<T>(System.Net.Http.HttpMethod.Get, path, options, configuration, cancellationToken);
        }

        /// <summary>
        /// Make a HTTP POST request (async).
        /// </summary>
        /// <param name="path">The target path (or resource).</param>
        /// <param name="options">The additional request options.</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with
        /// GlobalConfiguration has been done before calling this method.</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>A Task containing ApiResponse</returns>
        public Task<ApiResponse<T>> PostAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default)
        {
            return ExecAsync<T>(System.Net.Http.HttpMethod.Post, path, options, configuration, cancellationToken);
        }

        #endregion IAsynchronousClient

        #region ISynchronousClient

        /// <summary>
        /// Make a HTTP GET request (synchronous).
        /// </summary>
        /// <param name="path">The target path (or resource).</param>
        /// <param name="options">The additional request options.</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with
        /// GlobalConfiguration has been done before calling this method.</param>
        /// <returns>A Task containing ApiResponse</returns>
        public ApiResponse<T> Get<T>(string path, RequestOptions options, IReadableConfiguration configuration = null)
        {
            return ExecAsync<T>(System.Net.Http.HttpMethod.Get, path, options, configuration, default).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Make a HTTP POST request (synchronous).
        /// </summary>
        /// <param name="path">The target path (or resource).</param>
        /// <param name="options">The additional request options.</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with
        /// GlobalConfiguration has been done before calling this method.</param>
        /// <returns>A Task containing ApiResponse</returns>
        public ApiResponse<T> Post<T>(string path, RequestOptions options, IReadableConfiguration configuration = null)
        {
            return ExecAsync<T>(System.Net.Http.HttpMethod.Post, path, options, configuration, default).GetAwaiter().GetResult();
        }

        #endregion ISynchronousClient
    }
}
