using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace Utilizr.Rest.Client
{
    /// <summary>
    /// A request whose JSON response is read as TResponse.
    /// </summary>
    public abstract class ApiRequest<TResponse> : IApiRequest
    {
        /// <summary>
        /// Replaces secrets in logged copies of requests and responses.
        /// </summary>
        public const string Mask = "********";

        protected ApiRequest(object body = null)
        {
            Body = body;
        }

        public abstract string Endpoint { get; }

        public virtual Method Method => Method.Get;

        public virtual string MethodLogStr => Method.ToString().ToUpperInvariant();

        public bool LogRequest { get; set; } = true;

        public object Body { get; protected set; }

        /// <summary>
        /// The response the last execution read, before PostProcessing.
        /// </summary>
        [JsonIgnore]
        public TResponse Response { get; internal set; }

        /// <summary>
        /// Headers only this request sends, on top of the client's.
        /// </summary>
        public virtual Dictionary<string, string> GetExtraRequestSpecificHeaders()
        {
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Runs after a successful response was read; may throw to fail the request.
        /// </summary>
        public virtual void PostProcessing(TResponse response)
        {
        }

        /// <summary>
        /// What is logged in place of the body; overriders mask secrets on a copy.
        /// </summary>
        public virtual object GetObjectForRequestLogging()
        {
            return Body;
        }

        /// <summary>
        /// A deep copy of the response, for overriders to mask before it is logged.
        /// </summary>
        public virtual TResponse GetObjectForResponseLogging()
        {
            if (Response == null)
                return default;
            return JsonConvert.DeserializeObject<TResponse>(JsonConvert.SerializeObject(Response));
        }

        /// <summary>
        /// Text for the ApiException thrown on an unsuccessful status code; null for the default text.
        /// </summary>
        public virtual string GetCustomApiExceptionDescriptionOnUnsuccessfulStatusCode(HttpStatusCode statusCode, TResponse response)
        {
            return null;
        }

        /// <summary>
        /// The URL with the value of the named query parameter masked.
        /// </summary>
        protected static string MaskUrlQueryParameter(string url, string parameterName)
        {
            if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(parameterName))
                return url;

            return Regex.Replace(url, "([?&]" + Regex.Escape(parameterName) + "=)[^&#]*", "$1" + Mask);
        }

        /// <summary>
        /// The JSON text with the value of every property of that name masked. Text that is not
        /// JSON is masked whole.
        /// </summary>
        protected static string MaskRawJsonProperty(string json, string propertyName)
        {
            if (string.IsNullOrEmpty(json) || string.IsNullOrEmpty(propertyName))
                return json;

            try
            {
                var token = JToken.Parse(json);
                foreach (var prop in ((token as JContainer)?.DescendantsAndSelf() ?? Enumerable.Empty<JToken>()).OfType<JProperty>().Where(p => p.Name == propertyName).ToList())
                    prop.Value = Mask;
                return token.ToString(Formatting.None);
            }
            catch (JsonReaderException)
            {
                return Mask;
            }
        }
    }
}
