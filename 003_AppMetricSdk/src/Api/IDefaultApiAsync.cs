using System;
using System.Threading;
using System.Net.Sockets;
using System.Threading.Tasks;
using AppMetricSdk.Client;
using AppMetricSdk.Model;

namespace AppMetricSdk.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDefaultApiAsync : IApiAccessor
    {
        #region Asynchronous Operations

        /// <exception cref="AppMetricSdk.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task MpCollectPostAsync(string apiSecret, string measurementId, MpCollectPostRequest mpCollectPostRequest, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);

        /// <exception cref="AppMetricSdk.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<AppMetricSdk.Client.ApiResponse<Object>> MpCollectPostWithHttpInfoAsync(string apiSecret, string measurementId, MpCollectPostRequest mpCollectPostRequest, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
        /// <exception cref="AppMetricSdk.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="platform">Platform: ANDROID | IOS</param>
        /// <param name="coreTechnology">Core Technology: NATIVE | UNITY | MAUI | FLUTTER</param>
        /// <param name="brand">Brand (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of V1FirebaseCredentialGet200Response</returns>
        System.Threading.Tasks.Task<V1FirebaseCredentialGet200Response> V1FirebaseCredentialGetAsync(string platform, string coreTechnology, string brand = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);

        /// <exception cref="AppMetricSdk.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="platform">Platform: ANDROID | IOS</param>
        /// <param name="coreTechnology">Core Technology: NATIVE | UNITY | MAUI | FLUTTER</param>
        /// <param name="brand">Brand (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (V1FirebaseCredentialGet200Response)</returns>
        System.Threading.Tasks.Task<AppMetricSdk.Client.ApiResponse<V1FirebaseCredentialGet200Response>> V1FirebaseCredentialGetWithHttpInfoAsync(string platform, string coreTechnology, string brand = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
        #endregion Asynchronous Operations
    }
}
