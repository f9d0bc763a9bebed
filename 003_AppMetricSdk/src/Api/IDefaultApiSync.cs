using System;
using System.Net.Sockets;
using AppMetricSdk.Client;
using AppMetricSdk.Model;

namespace AppMetricSdk.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDefaultApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <exception cref="AppMetricSdk.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        void MpCollectPost(string apiSecret, string measurementId, MpCollectPostRequest mpCollectPostRequest, int operationIndex = 0);

        /// <exception cref="AppMetricSdk.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> MpCollectPostWithHttpInfo(string apiSecret, string measurementId, MpCollectPostRequest mpCollectPostRequest, int operationIndex = 0);
        /// <exception cref="AppMetricSdk.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="platform">Platform: ANDROID | IOS</param>
        /// <param name="coreTechnology">Core Technology: NATIVE | UNITY | MAUI | FLUTTER</param>
        /// <param name="brand">Brand (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>V1FirebaseCredentialGet200Response</returns>
        V1FirebaseCredentialGet200Response V1FirebaseCredentialGet(string platform, string coreTechnology, string brand = default, int operationIndex = 0);

        /// <exception cref="AppMetricSdk.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="platform">Platform: ANDROID | IOS</param>
        /// <param name="coreTechnology">Core Technology: NATIVE | UNITY | MAUI | FLUTTER</param>
        /// <param name="brand">Brand (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of V1FirebaseCredentialGet200Response</returns>
        ApiResponse<V1FirebaseCredentialGet200Response> V1FirebaseCredentialGetWithHttpInfo(string platform, string coreTechnology, string brand = default, int operationIndex = 0);
        #endregion Synchronous Operations
    }
}
