using System.Collections.Generic;
using RestSharp;

namespace Utilizr.Rest.Client
{
    /// <summary>
    /// A request an <see cref="AbstractRestClient"/> can send.
    /// </summary>
    public interface IApiRequest
    {
        /// <summary>Path relative to the client's service URL.</summary>
        string Endpoint { get; }

        Method Method { get; }

        /// <summary>Method name for log lines.</summary>
        string MethodLogStr { get; }

        /// <summary>Whether the request and response are written to the log.</summary>
        bool LogRequest { get; set; }

        /// <summary>Object sent as the JSON body, or null for none.</summary>
        object Body { get; }

        object GetObjectForRequestLogging();

        Dictionary<string, string> GetExtraRequestSpecificHeaders();
    }
}
