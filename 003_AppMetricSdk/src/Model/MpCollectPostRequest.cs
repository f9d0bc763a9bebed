using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace AppMetricSdk.Model
{
    /// <summary>
    /// MpCollectPostRequest
    /// </summary>
    [DataContract(Name = "_mp_collect_post_request")]
    public partial class MpCollectPostRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MpCollectPostRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected MpCollectPostRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="MpCollectPostRequest" /> class.
        /// </summary>
        /// <param name="clientId">clientId (required).</param>
        /// <param name="userId">userId.</param>
        /// <param name="timestampMicros">timestampMicros.</param>
        /// <param name="userProperties">userProperties.</param>
        /// <param name="consent">consent.</param>
        /// <param name="events">events (required).</param>
        public MpCollectPostRequest(string clientId = default(string), string userId = default(string), long timestampMicros = default(long), MpCollectPostRequestUserProperties userProperties = default(MpCollectPostRequestUserProperties), MpCollectPostRequestConsent consent = default(MpCollectPostRequestConsent), List<MpCollectPostRequestEventsInner> events = default(List<MpCollectPostRequestEventsInner>))
        {
            this.ClientId = clientId;
            this.UserId = userId;
            this.TimestampMicros = timestampMicros;
            this.UserProperties = userProperties;
            this.Consent = consent;
            this.Events = events;
        }

        /// <summary>
        /// Gets or Sets ClientId
        /// </summary>
        [DataMember(Name = "client_id", IsRequired = true, EmitDefaultValue = true)]
        public string ClientId { get; set; }

        /// <summary>
        /// Gets or Sets UserId
        /// </summary>
        [DataMember(Name = "user_id", EmitDefaultValue = false)]
        public string UserId { get; set; }

        /// <summary>
        /// Gets or Sets TimestampMicros
        /// </summary>
        [DataMember(Name = "timestamp_micros", EmitDefaultValue = false)]
        public long TimestampMicros { get; set; }

        /// <summary>
        /// Gets or Sets UserProperties
        /// </summary>
        [DataMember(Name = "user_properties", EmitDefaultValue = false)]
        public MpCollectPostRequestUserProperties UserProperties { get; set; }

        /// <summary>
        /// Gets or Sets Consent
        /// </summary>
        [DataMember(Name = "consent", EmitDefaultValue = false)]
        public MpCollectPostRequestConsent Consent { get; set; }

        /// <summary>
        /// Gets or Sets Events
        /// </summary>
        [DataMember(Name = "events", IsRequired = true, EmitDefaultValue = true)]
        public List<MpCollectPostRequestEventsInner> Events { get; set; }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
    }

}
