using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace AppMetricSdk.Model
{
    /// <summary>
    /// MpCollectPostRequestUserPropertiesBillingStatus
    /// </summary>
    [DataContract(Name = "_mp_collect_post_request_user_properties_billing_status")]
    public partial class MpCollectPostRequestUserPropertiesBillingStatus
    {
        /// <summary>
        /// Defines Value
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum ValueEnum
        {
            /// <summary>
            /// Enum UNKNOWN for value: unknown
            /// </summary>
            [EnumMember(Value = "unknown")]
            UNKNOWN = 1,

            /// <summary>
            /// Enum NOTAUTHED for value: not_authed
            /// </summary>
            [EnumMember(Value = "not_authed")]
            NOTAUTHED = 2,

            /// <summary>
            /// Enum FREE for value: free
            /// </summary>
            [EnumMember(Value = "free")]
            FREE = 3,

            /// <summary>
            /// Enum TRIAL for value: trial
            /// </summary>
            [EnumMember(Value = "trial")]
            TRIAL = 4,

            /// <summary>
            /// Enum PAID for value: paid
            /// </summary>
            [EnumMember(Value = "paid")]
            PAID = 5,

            /// <summary>
            /// Enum SUSPENDED for value: suspended
            /// </summary>
            [EnumMember(Value = "suspended")]
            SUSPENDED = 6,

            /// <summary>
            /// Enum CANCELLED for value: cancelled
            /// </summary>
            [EnumMember(Value = "cancelled")]
            CANCELLED = 7,

            /// <summary>
            /// Enum EXPIREDTRIAL for value: expired_trial
            /// </summary>
            [EnumMember(Value = "expired_trial")]
            EXPIREDTRIAL = 8,

            /// <summary>
            /// Enum EXPIREDPAID for value: expired_paid
            /// </summary>
            [EnumMember(Value = "expired_paid")]
            EXPIREDPAID = 9
        }


        /// <summary>
        /// Gets or Sets Value
        /// </summary>
        [DataMember(Name = "value", IsRequired = true, EmitDefaultValue = true)]
        public ValueEnum Value { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="MpCollectPostRequestUserPropertiesBillingStatus" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected MpCollectPostRequestUserPropertiesBillingStatus() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="MpCollectPostRequestUserPropertiesBillingStatus" /> class.
        /// </summary>
        /// <param name="value">value (required).</param>
        public MpCollectPostRequestUserPropertiesBillingStatus(ValueEnum value = default(ValueEnum))
        {
            this.Value = value;
        }
    }

}
