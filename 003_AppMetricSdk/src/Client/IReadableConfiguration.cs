using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace AppMetricSdk.Client
{
    /// <summary>
    /// Represents a readable-only configuration contract.
    /// </summary>
    public interface IReadableConfiguration
    {
        /// <summary>
        /// Gets the access token.
        /// </summary>
        /// <value>Access token.</value>
        String AccessToken { get; }

        /// <summary>
        /// Gets the API key.
        /// </summary>
        /// <value>API key.</value>
        IDictionary<String, String> ApiKey { get; }

        /// <summary>
        /// Gets the API key prefix.
        /// </summary>
        /// <value>API key prefix.</value>
        IDictionary<String, String> ApiKeyPrefix { get; }

        /// <summary>
        /// Gets the base path.
        /// </summary>
        /// <value>Base path.</value>
        String BasePath { get; }

        /// <summary>
        /// Gets the date time foramt.
        /// </summary>
        /// <value>Date time foramt.</value>
        String DateTimeFormat { get;}

        /// <summary>
        /// Gets the default header.
        /// </summary>
        /// <value>Default header.</value>
        [Obsolete("Use DefaultHeaders instead.")]
        IDictionary<String, String> DefaultHeader { get; }

        /// <summary>
        /// Gets the default headers.
        /// </summary>
        /// <value>Default headers.</value>
        IDictionary<String, String> DefaultHeaders { get; }

        /// <summary>
        /// Gets the temp folder path.
        /// </summary>
        /// <value>Temp folder path.</value>
        String TempFolderPath { get; }

        /// <summary>
        /// Gets the HTTP connection timeout
        /// </summary>
        /// <value>HTTP connection timeout.</value>
        TimeSpan Timeout { get; }

        /// <summary>
        /// Gets the proxy.
        /// </summary>
        /// <value>Proxy.</value>
        WebProxy Proxy { get; }

        /// <summary>
        /// Gets the user agent.
        /// </summary>
        /// <value>User agent.</value>
        String UserAgent { get; }

        /// <summary>
        /// Gets the username.
        /// </summary>
        /// <value>Username.</value>
        String Username { get; }

        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <value>Password.</value>
        String Password { get; }

        /// <summary>
        /// Gets a value indicating whether we should use credentials for proxy or not
        /// </summary>
        /// <value>True by default</value>
        bool UseDefaultCredentials { get; }

        /// <summary>
        /// Gets the operation servers.
        /// </summary>
        /// <value>Operation servers.</value>
        public IReadOnlyDictionary<string, List<IReadOnlyDictionary<string, object>>> OperationServers { get; }

        /// <summary>
        /// Gets the API key with prefix.
        /// </summary>
        /// <param name="apiKeyIdentifier">API key identifier (authentication scheme).</param>
        /// <returns>API key with prefix.</returns>
        string GetApiKeyWithPrefix(string apiKeyIdentifier);

        /// <summary>
        /// Gets the operation server URL.
        /// </summary>
        /// <param name="operation">Operation.</param>
        /// <param name="index">Index of the operation servers.</param>
        /// <returns>Operation server URL.</returns>
        string GetOperationServerUrl(string operation, int index);

        /// <summary>
        /// Gets the X509 Certificate collection.
        /// </summary>
        /// <value>The client certificates.</value>
        X509CertificateCollection ClientCertificates { get; }

        /// <summary>
        /// Gets the callback to handle remote certificate validation.
        /// </summary>
        RemoteCertificateValidationCallback RemoteCertificateValidationCallback { get; }
    }
}
