using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace AppMetricSdk.Model
{
    /// <summary>
    /// V1FirebaseCredentialGet200Response
    /// </summary>
    [DataContract(Name = "_v1_firebase_credential_get_200_response")]
    public partial class V1FirebaseCredentialGet200Response
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="V1FirebaseCredentialGet200Response" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected V1FirebaseCredentialGet200Response() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="V1FirebaseCredentialGet200Response" /> class.
        /// </summary>
        /// <param name="enabled">enabled (required).</param>
        /// <param name="eventEndpoint">eventEndpoint (required).</param>
        /// <param name="apiSecret">apiSecret (required).</param>
        /// <param name="measurementId">measurementId (required).</param>
        /// <param name="firebaseAppId">firebaseAppId.</param>
        public V1FirebaseCredentialGet200Response(bool enabled = default(bool), string eventEndpoint = default(string), string apiSecret = default(string), string measurementId = default(string), string firebaseAppId = default(string))
        {
            this.Enabled = enabled;
            this.EventEndpoint = eventEndpoint;
            this.ApiSecret = apiSecret;
            this.MeasurementId = measurementId;
            this.FirebaseAppId = firebaseAppId;
        }

        /// <summary>
        /// Gets or Sets Enabled
        /// </summary>
        [DataMember(Name = "enabled", IsRequired = true, EmitDefaultValue = true)]
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or Sets EventEndpoint
        /// </summary>
        [DataMember(Name = "event_endpoint", IsRequired = true, EmitDefaultValue = true)]
        public string EventEndpoint { get; set; }

        /// <summary>
        /// Gets or Sets ApiSecret
        /// </summary>
        [DataMember(Name = "api_secret", IsRequired = true, EmitDefaultValue = true)]
        public string ApiSecret { get; set; }

        /// <summary>
        /// Gets or Sets MeasurementId
        /// </summary>
        [DataMember(Name = "measurement_id", IsRequired = true, EmitDefaultValue = true)]
        public string MeasurementId { get; set; }

        /// <summary>
        /// Gets or Sets FirebaseAppId
        /// </summary>
        [DataMember(Name = "firebase_app_id", EmitDefaultValue = false)]
        public string FirebaseAppId { get; set; }
    }

}
