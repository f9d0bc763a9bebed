/*
 * Describes the JSON envelope every API call returns: a Meta status block, a list of Messages and
 * a Data section. The request classes in this library each declare their reply as BaseResponse of
 * their own response type. Data carries fixed user, versions, plan and i18n fields beside the
 * generic response field. Callers read Result to reach that typed payload, so Data must be
 * non-null when Result is read.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using DorveNia.Api.Requests;

namespace DorveNia.Api
{
    public class BaseResponse<TResponse> : IBaseResponse
    {
        [JsonProperty("meta")]
        public Meta Meta { get; set; }

        [JsonProperty("messages")]
        public List<Message> Messages { get; set; }

        [JsonProperty("data")]
        public Data<TResponse> Data { get; set; }

        /// <summary>
        /// Exposes Data through the non-generic IData interface, so code holding only an
        /// IBaseResponse can still reach it; it is never serialized.
        /// </summary>
        [JsonIgnore]
        public IData IData => Data;

        /// <summary>
        /// The actual result of the request.
        /// </summary>
        /// <remarks>
        /// For example, could be <c>VersionResponse</c>.
        /// </remarks>
        [JsonIgnore]
        public TResponse Result => Data.Response;
    }

    public class Message
    {
        [JsonProperty("text")]
        public string Text { get; set; } = string.Empty;

        [JsonProperty("type")]
        public string Type { get; set; } = string.Empty;
    }

    public class Meta
    {
        /// <summary>
        /// The API status code.
        /// </summary>
        [JsonProperty("statusCode")]
        public int StatusCode { get; set; }

        /// <summary>
        /// The API status message.
        /// </summary>
        [JsonProperty("statusMessage")]
        public string StatusMessage { get; set; } = string.Empty;

        /// <summary>
        /// May be null.
        /// </summary>
        [JsonProperty("count")]
        public long? Count { get; set; }

        /// <summary>
        /// Turns a missing count into 0, e.g. a null Count gives 0 while a Count of 5 gives 5.
        /// </summary>
        public long SafeCount => Count ?? 0;
    }

    public class Data<TResponse> : IData
    {
        [JsonProperty("user")]
        public UserResponse User { get; set; }

        [JsonProperty("versions")]
        public VersionResponse Versions { get; set; }

        [JsonProperty("plan")]
        public PlanResponse Plan { get; set; }

        [JsonProperty("response")]
        public TResponse Response { get; set; }

        [JsonProperty("i18n")]
        public Dictionary<string, Dictionary<string, string>> I18n { get; set; }
    }
}
