using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace AppMetricSdk.Model
{
    /// <summary>
    /// MpCollectPostRequestUserPropertiesBrand
    /// </summary>
    [DataContract(Name = "_mp_collect_post_request_user_properties_brand")]
    public partial class MpCollectPostRequestUserPropertiesBrand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MpCollectPostRequestUserPropertiesBrand" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected MpCollectPostRequestUserPropertiesBrand() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="MpCollectPostRequestUserPropertiesBrand" /> class.
        /// </summary>
        /// <param name="value">value (required).</param>
        public MpCollectPostRequestUserPropertiesBrand(string value = default(string))
        {
            this.Value = value;
        }

        /// <summary>
        /// Gets or Sets Value
        /// </summary>
        [DataMember(Name = "value", IsRequired = true, EmitDefaultValue = true)]
        public string Value { get; set; }
    }

}
