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

        public ApiException(int statusCode, string message, Exception innerException = null)
            : base(message, innerException)
        {
            StatusCode = statusCode;
        }
    }
}
