using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace AppMetricSdk.Model
{
    /// <summary>
    /// MpCollectPostRequestUserProperties
    /// </summary>
    [DataContract(Name = "_mp_collect_post_request_user_properties")]
    public partial class MpCollectPostRequestUserProperties
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MpCollectPostRequestUserProperties" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected MpCollectPostRequestUserProperties()
        {
            this.AdditionalProperties = new Dictionary<string, object>();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="MpCollectPostRequestUserProperties" /> class.
        /// </summary>
        /// <param name="brand">brand (required).</param>
        /// <param name="authed">authed (required).</param>
        /// <param name="billingStatus">billingStatus (required).</param>
        public MpCollectPostRequestUserProperties(MpCollectPostRequestUserPropertiesBrand brand = default(MpCollectPostRequestUserPropertiesBrand), MpCollectPostRequestUserPropertiesAuthed authed = default(MpCollectPostRequestUserPropertiesAuthed), MpCollectPostRequestUserPropertiesBillingStatus billingStatus = default(MpCollectPostRequestUserPropertiesBillingStatus))
        {
            this.Brand = brand;
            this.Authed = authed;
            this.BillingStatus = billingStatus;
            this.AdditionalProperties = new Dictionary<string, object>();
        }

        /// <summary>
        /// Gets or Sets Brand
        /// </summary>
        [DataMember(Name = "brand", IsRequired = true, EmitDefaultValue = true)]
        public MpCollectPostRequestUserPropertiesBrand Brand { get; set; }

        /// <summary>
        /// Gets or Sets Authed
        /// </summary>
        [DataMember(Name = "authed", IsRequired = true, EmitDefaultValue = true)]
        public MpCollectPostRequestUserPropertiesAuthed Authed { get; set; }

        /// <summary>
        /// Gets or Sets BillingStatus
        /// </summary>
        [DataMember(Name = "billing_status", IsRequired = true, EmitDefaultValue = true)]
        public MpCollectPostRequestUserPropertiesBillingStatus BillingStatus { get; set; }

        /// <summary>
        /// Gets or Sets additional properties
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, object> AdditionalProperties { get; set; }
    }

}
