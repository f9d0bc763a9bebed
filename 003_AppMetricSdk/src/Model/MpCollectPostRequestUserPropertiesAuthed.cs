using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace AppMetricSdk.Model
{
    /// <summary>
    /// MpCollectPostRequestUserPropertiesAuthed
    /// </summary>
    [DataContract(Name = "_mp_collect_post_request_user_properties_authed")]
    public partial class MpCollectPostRequestUserPropertiesAuthed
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
            /// Enum AUTHED for value: authed
            /// </summary>
            [EnumMember(Value = "authed")]
            AUTHED = 3
        }


        /// <summary>
        /// Gets or Sets Value
        /// </summary>
        [DataMember(Name = "value", IsRequired = true, EmitDefaultValue = true)]
        public ValueEnum Value { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="MpCollectPostRequestUserPropertiesAuthed" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected MpCollectPostRequestUserPropertiesAuthed() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="MpCollectPostRequestUserPropertiesAuthed" /> class.
        /// </summary>
        /// <param name="value">value (required).</param>
        public MpCollectPostRequestUserPropertiesAuthed(ValueEnum value = default(ValueEnum))
        {
            this.Value = value;
        }
    }

}
