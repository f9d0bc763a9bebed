using System.Threading;
using System.Threading.Tasks;
using AppMetricSdk.Model;
using AppMetricSdk.Client;

using Newtonsoft.Json;

using System;
using System.Diagnostics.CodeAnalysis;
using AppMetricSdk.Model;

namespace AppMetricSdk.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class DefaultApi : IDefaultApi
    {
        /// <summary>
        /// Starts as a delegate that always returns null, so a response never becomes an exception
        /// until a constructor installs the default factory.
        /// </summary>
        private AppMetricSdk.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultApi"/> class
        /// using Configuration object.
        /// </summary>
        public DefaultApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultApi"/> class
        /// using Configuration object.
        /// </summary>
        public DefaultApi(String basePath)
        {
            // Values from the global configuration are merged with a configuration holding only
            // the given base path; a null base path here leaves the merged base path to come from
            // the global instance.
            this.Configuration = AppMetricSdk.Client.Configuration.MergeConfigurations(
                AppMetricSdk.Client.GlobalConfiguration.Instance,
                new AppMetricSdk.Client.Configuration { BasePath = basePath }
            );
            // The synchronous and asynchronous clients are separate instances built from the same
            // merged base path, so replacing one later does not change the other.
            this.Client = new AppMetricSdk.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new AppMetricSdk.Client.ApiClient(this.Configuration.BasePath);
            // Every constructor installs the default factory, replacing the null-returning initial
            // delegate; set ExceptionFactory afterwards to change how failed responses are turned
            // into exceptions.
            this.ExceptionFactory = AppMetricSdk.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultApi"/> class
        /// using a Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration.</param>
        public DefaultApi(AppMetricSdk.Client.Configuration configuration)
        {
            // A null configuration is rejected before merging, so only the global configuration
            // can never be used alone through this constructor.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The global instance is merged with the caller's configuration, so settings the
            // caller leaves unset come from GlobalConfiguration.
            this.Configuration = AppMetricSdk.Client.Configuration.MergeConfigurations(
                AppMetricSdk.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new AppMetricSdk.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new AppMetricSdk.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = AppMetricSdk.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultApi"/> class
        /// using a Configuration object
        /// </summary>
        /// <param name="client">An instance of ApiClient</param>
        public DefaultApi(AppMetricSdk.Client.ISynchronousClient client, AppMetricSdk.Client.IAsynchronousClient asyncClient, AppMetricSdk.Client.IReadableConfiguration configuration)
        {
            // All three dependencies are required; they are stored as given with no merge with the
            // global configuration, unlike the other constructors.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            this.ExceptionFactory = AppMetricSdk.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the AsynchronousClient
        /// </summary>
        /// <value>An instance of the IAsynchronousClient</value>
        public AppMetricSdk.Client.IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// Gets the ISynchronousClient
        /// </summary>
        /// <value>An instance of the ISynchronousClient</value>
        public AppMetricSdk.Client.ISynchronousClient Client { get; set; }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Reads from Configuration, not from the clients, so after Configuration is replaced
            // this can differ from the base path the clients were built with.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public AppMetricSdk.Client.IReadableConfiguration Configuration { get; set; }

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public AppMetricSdk.Client.ExceptionFactory ExceptionFactory
        {
            get
            {
                // A delegate with more than one target is refused here because only one returned
                // exception could be thrown; reading the property then throws
                // InvalidOperationException, so every call that checks ExceptionFactory fails
                // until a single-target delegate is assigned.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <exception cref="AppMetricSdk.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        public void MpCollectPost(string apiSecret, string measurementId, MpCollectPostRequest mpCollectPostRequest, int operationIndex = 0)
        {
            // The response is discarded, so a failure surfaces only as an exception from the
            // factory; with a null factory a failed post returns silently.
            MpCollectPostWithHttpInfo(apiSecret, measurementId, mpCollectPostRequest, operationIndex);
        }

        /// <exception cref="AppMetricSdk.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public AppMetricSdk.Client.ApiResponse<Object> MpCollectPostWithHttpInfo(string apiSecret, string measurementId, MpCollectPostRequest mpCollectPostRequest, int operationIndex = 0)
        {
            // verify the required parameter 'apiSecret' is set
            if (apiSecret == null)
                throw new AppMetricSdk.Client.ApiException(400, "Missing required parameter 'apiSecret' when calling DefaultApi->MpCollectPost");
            // verify the required parameter 'measurementId' is set
            if (measurementId == null)
                throw new AppMetricSdk.Client.ApiException(400, "Missing required parameter 'measurementId' when calling DefaultApi->MpCollectPost");
            // verify the required parameter 'mpCollectPostRequest' is set
            if (mpCollectPostRequest == null)
                throw new AppMetricSdk.Client.ApiException(400, "Missing required parameter 'mpCollectPostRequest' when calling DefaultApi->MpCollectPost");

            AppMetricSdk.Client.RequestOptions requestOptions = new AppMetricSdk.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                "application/json"
            };
            // No accepted types are given because the response body is not read; with an empty
            // list no Accept header is added.
            string[] _accepts = new string[] {
            };

            var contentType = AppMetricSdk.Client.ClientUtils.SelectHeaderContentType(_contentTypes);

            if (contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", contentType);

            // to determine the Accept header
            var accept = AppMetricSdk.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (accept != null)
                requestOptions.HeaderParameters.Add("Accept", accept);

            // The secret and measurement id travel as query parameters named api_secret and
            // measurement_id, not as headers or in the body.
            requestOptions.QueryParameters.Add(AppMetricSdk.Client.ClientUtils.ParameterToMultiMap("", "api_secret", apiSecret));
            requestOptions.QueryParameters.Add(AppMetricSdk.Client.ClientUtils.ParameterToMultiMap("", "measurement_id", measurementId));
            // The request object is the body, sent with the JSON content type chosen above.
            requestOptions.Data = mpCollectPostRequest;

            // Operation and OperationIndex together can select a server for this call from the
            // configuration's operation servers; index 0 is the default.
            requestOptions.Operation = "DefaultApi.MpCollectPost";
            requestOptions.OperationIndex = operationIndex;

            // make the HTTP request
            var response = this.Client.Post<Object>("/mp/collect", requestOptions, this.Configuration);

            // A null factory skips the check, so the raw response is returned whatever its status
            // code; a factory that returns null for a response has the same effect.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("MpCollectPost", response);
                if (exception != null) throw exception;
            }

            return response;
        }

        /// <exception cref="AppMetricSdk.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task MpCollectPostAsync(string apiSecret, string measurementId, MpCollectPostRequest mpCollectPostRequest, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context, which avoids deadlocks when a caller blocks on the task.
            await MpCollectPostWithHttpInfoAsync(apiSecret, measurementId, mpCollectPostRequest, operationIndex, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="AppMetricSdk.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (void)</returns>
        public async System.Threading.Tasks.Task<AppMetricSdk.Client.ApiResponse<Object>> MpCollectPostWithHttpInfoAsync(string apiSecret, string measurementId, MpCollectPostRequest mpCollectPostRequest, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'apiSecret' is set
            if (apiSecret == null)
                throw new AppMetricSdk.Client.ApiException(400, "Missing required parameter 'apiSecret' when calling DefaultApi->MpCollectPost");
            // verify the required parameter 'measurementId' is set
            if (measurementId == null)
                throw new AppMetricSdk.Client.ApiException(400, "Missing required parameter 'measurementId' when calling DefaultApi->MpCollectPost");
            // verify the required parameter 'mpCollectPostRequest' is set
            if (mpCollectPostRequest == null)
                throw new AppMetricSdk.Client.ApiException(400, "Missing required parameter 'mpCollectPostRequest' when calling DefaultApi->MpCollectPost");

            AppMetricSdk.Client.RequestOptions requestOptions = new AppMetricSdk.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                "application/json"
            };
            string[] _accepts = new string[] {
            };

            var contentType = AppMetricSdk.Client.ClientUtils.SelectHeaderContentType(_contentTypes);

            if (contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", contentType);

            // to determine the Accept header
            var accept = AppMetricSdk.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (accept != null)
                requestOptions.HeaderParameters.Add("Accept", accept);

            requestOptions.QueryParameters.Add(AppMetricSdk.Client.ClientUtils.ParameterToMultiMap("", "api_secret", apiSecret));
            requestOptions.QueryParameters.Add(AppMetricSdk.Client.ClientUtils.ParameterToMultiMap("", "measurement_id", measurementId));
            requestOptions.Data = mpCollectPostRequest;

            requestOptions.Operation = "DefaultApi.MpCollectPost";
            requestOptions.OperationIndex = operationIndex;

            // make the HTTP request
            var response = await this.AsynchronousClient.PostAsync<Object>("/mp/collect", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs after the awaited request completes, so cancellation surfaces from PostAsync
            // before the factory sees any response.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("MpCollectPost", response);
                if (exception != null) throw exception;
            }

            return response;
        }

        /// <exception cref="AppMetricSdk.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="platform">Platform: ANDROID | IOS</param>
        /// <param name="coreTechnology">Core Technology: NATIVE | UNITY | MAUI | FLUTTER</param>
        /// <param name="brand">Brand (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>V1FirebaseCredentialGet200Response</returns>
        public V1FirebaseCredentialGet200Response V1FirebaseCredentialGet(string platform, string coreTechnology, string brand = default, int operationIndex = 0)
        {
            // Returns only the body; if the factory returns no exception for a failed response,
            // Data may be null or default.
            ApiResponse<V1FirebaseCredentialGet200Response> localVarResponse = V1FirebaseCredentialGetWithHttpInfo(platform, coreTechnology, brand, operationIndex);
            return localVarResponse.Data;
        }

        /// <exception cref="AppMetricSdk.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="platform">Platform: ANDROID | IOS</param>
        /// <param name="coreTechnology">Core Technology: NATIVE | UNITY | MAUI | FLUTTER</param>
        /// <param name="brand">Brand (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of V1FirebaseCredentialGet200Response</returns>
        public AppMetricSdk.Client.ApiResponse<V1FirebaseCredentialGet200Response> V1FirebaseCredentialGetWithHttpInfo(string platform, string coreTechnology, string brand = default, int operationIndex = 0)
        {
            // verify the required parameter 'platform' is set
            if (platform == null)
                throw new AppMetricSdk.Client.ApiException(400, "Missing required parameter 'platform' when calling DefaultApi->V1FirebaseCredentialGet");
            // verify the required parameter 'coreTechnology' is set
            if (coreTechnology == null)
                throw new AppMetricSdk.Client.ApiException(400, "Missing required parameter 'coreTechnology' when calling DefaultApi->V1FirebaseCredentialGet");

            AppMetricSdk.Client.RequestOptions requestOptions = new AppMetricSdk.Client.RequestOptions();

            // A GET has no body, so no content type is listed and no Content-Type header is added.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var contentType = AppMetricSdk.Client.ClientUtils.SelectHeaderContentType(_contentTypes);

            if (contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", contentType);

            // to determine the Accept header
            var accept = AppMetricSdk.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (accept != null)
                requestOptions.HeaderParameters.Add("Accept", accept);

            requestOptions.QueryParameters.Add(AppMetricSdk.Client.ClientUtils.ParameterToMultiMap("", "platform", platform));
            // The query key uses a hyphen, core-technology, unlike the camel-case parameter name.
            requestOptions.QueryParameters.Add(AppMetricSdk.Client.ClientUtils.ParameterToMultiMap("", "core-technology", coreTechnology));
            // Brand is optional: when null it is left out of the query entirely rather than sent
            // empty; an empty string is still sent.
            if (brand != null)
            {
                requestOptions.QueryParameters.Add(AppMetricSdk.Client.ClientUtils.ParameterToMultiMap("", "brand", brand));
            }

            // This operation name is the key used to look up operation-specific servers together
            // with OperationIndex.
            requestOptions.Operation = "DefaultApi.V1FirebaseCredentialGet";
            requestOptions.OperationIndex = operationIndex;

            // make the HTTP request
            var response = this.Client.Get<V1FirebaseCredentialGet200Response>("/v1/firebase-credential", requestOptions, this.Configuration);

            // Same rule as the post: the response is thrown only when the factory returns a
            // non-null exception.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("V1FirebaseCredentialGet", response);
                if (exception != null) throw exception;
            }

            return response;
        }

        /// <exception cref="AppMetricSdk.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="platform">Platform: ANDROID | IOS</param>
        /// <param name="coreTechnology">Core Technology: NATIVE | UNITY | MAUI | FLUTTER</param>
        /// <param name="brand">Brand (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of V1FirebaseCredentialGet200Response</returns>
        public async System.Threading.Tasks.Task<V1FirebaseCredentialGet200Response> V1FirebaseCredentialGetAsync(string platform, string coreTechnology, string brand = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // Awaiting the full response and returning Data keeps the same error handling as the
            // WithHttpInfo form.
            ApiResponse<V1FirebaseCredentialGet200Response> localVarResponse = await V1FirebaseCredentialGetWithHttpInfoAsync(platform, coreTechnology, brand, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <exception cref="AppMetricSdk.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="platform">Platform: ANDROID | IOS</param>
        /// <param name="coreTechnology">Core Technology: NATIVE | UNITY | MAUI | FLUTTER</param>
        /// <param name="brand">Brand (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (V1FirebaseCredentialGet200Response)</returns>
        public async System.Threading.Tasks.Task<AppMetricSdk.Client.ApiResponse<V1FirebaseCredentialGet200Response>> V1FirebaseCredentialGetWithHttpInfoAsync(string platform, string coreTechnology, string brand = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'platform' is set
            if (platform == null)
                throw new AppMetricSdk.Client.ApiException(400, "Missing required parameter 'platform' when calling DefaultApi->V1FirebaseCredentialGet");
            // verify the required parameter 'coreTechnology' is set
            if (coreTechnology == null)
                throw new AppMetricSdk.Client.ApiException(400, "Missing required parameter 'coreTechnology' when calling DefaultApi->V1FirebaseCredentialGet");

            AppMetricSdk.Client.RequestOptions requestOptions = new AppMetricSdk.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var contentType = AppMetricSdk.Client.ClientUtils.SelectHeaderContentType(_contentTypes);

            if (contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", contentType);

            // to determine the Accept header
            var accept = AppMetricSdk.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (accept != null)
                requestOptions.HeaderParameters.Add("Accept", accept);

            requestOptions.QueryParameters.Add(AppMetricSdk.Client.ClientUtils.ParameterToMultiMap("", "platform", platform));
            requestOptions.QueryParameters.Add(AppMetricSdk.Client.ClientUtils.ParameterToMultiMap("", "core-technology", coreTechnology));
            // Same optional handling as the synchronous call, so both forms build identical query
            // strings.
            if (brand != null)
            {
                requestOptions.QueryParameters.Add(AppMetricSdk.Client.ClientUtils.ParameterToMultiMap("", "brand", brand));
            }

            requestOptions.Operation = "DefaultApi.V1FirebaseCredentialGet";
            requestOptions.OperationIndex = operationIndex;

            // make the HTTP request
            var response = await this.AsynchronousClient.GetAsync<V1FirebaseCredentialGet200Response>("/v1/firebase-credential", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked after the awaited request, matching the synchronous path so both raise the
            // same exceptions for the same response.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("V1FirebaseCredentialGet", response);
                if (exception != null) throw exception;
            }

            return response;
        }
    }
}
