using System;
using System.Net;

namespace Utilizr.Rest.Client
{
    /// <summary>
    /// A request that got no response, or an unsuccessful HTTP status code.
    /// </summary>
    public class ApiException : Exception
    {
        /// <summary>HTTP status code; 0 when no response arrived.</summary>
        public int StatusCode { get; }

        public string ResponseContent { get; }

        public string Endpoint { get; }

        public ApiException(int statusCode, string message, string endpoint = null, string responseContent = null, Exception innerException = null)
            : base(message, innerException)
        {
            StatusCode = statusCode;
            Endpoint = endpoint;
            ResponseContent = responseContent;
        }
    }
}
