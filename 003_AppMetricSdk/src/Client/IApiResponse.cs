using System;
using System.Collections.Generic;
using System.Net;

namespace AppMetricSdk.Client
{
    /// <summary>
    /// API Response
    /// </summary>
    public interface IApiResponse
    {
        /// <summary>
        /// Gets or sets the type of the response
        /// </summary>
        /// <value>The type of the response</value>
        Type ResponseType { get; }

        /// <summary>
        /// Gets or sets the body of the API response
        /// </summary>
        /// <value>The body</value>
        object Content { get; }

        /// <summary>
        /// Gets or sets the status code (HTTP status code)
        /// </summary>
        /// <value>The status code.</value>
        HttpStatusCode StatusCode { get; }

        /// <summary>
        /// Gets or sets the HTTP headers
        /// </summary>
        /// <value>HTTP headers</value>
        Multimap<string, string> Headers { get; }

        /// <summary>
        /// Gets or sets any error text defined by the calling client.
        /// </summary>
        /// <value>Any text defined by the calling client.</value>
        String ErrorText { get; set; }

        /// <summary>
        /// Gets or sets any cookies passed along on the response.
        /// </summary>
        /// <value>The cookies.</value>
        List<System.Net.Cookie> Cookies { get; set; }

        /// <summary>
        /// Gets or sets the raw content of the response
        /// </summary>
        /// <value>The raw content.</value>
        string RawContent { get; }
    }
}
