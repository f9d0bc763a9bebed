using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace AppMetricSdk.Model
{
    /// <summary>
    /// MpCollectPostRequestEventsInner
    /// </summary>
    [DataContract(Name = "_mp_collect_post_request_events_inner")]
    public partial class MpCollectPostRequestEventsInner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MpCollectPostRequestEventsInner" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected MpCollectPostRequestEventsInner() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="MpCollectPostRequestEventsInner" /> class.
        /// </summary>
        /// <param name="name">name (required).</param>
        /// <param name="timestampMicros">timestampMicros.</param>
        /// <param name="varParams">varParams (required).</param>
        public MpCollectPostRequestEventsInner(string name = default(string), long timestampMicros = default(long), MpCollectPostRequestEventsInnerParams varParams = default(MpCollectPostRequestEventsInnerParams))
        {
            this.Name = name;
            this.TimestampMicros = timestampMicros;
            this.Params = varParams;
        }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets TimestampMicros
        /// </summary>
        [DataMember(Name = "timestamp_micros", EmitDefaultValue = false)]
        public long TimestampMicros { get; set; }

        /// <summary>
        /// Gets or Sets Params
        /// </summary>
        [DataMember(Name = "params", IsRequired = true, EmitDefaultValue = true)]
        public MpCollectPostRequestEventsInnerParams Params { get; set; }
    }

}
