using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace AppMetricSdk.Model
{
    /// <summary>
    /// MpCollectPostRequestConsent
    /// </summary>
    [DataContract(Name = "_mp_collect_post_request_consent")]
    public partial class MpCollectPostRequestConsent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MpCollectPostRequestConsent" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected MpCollectPostRequestConsent() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="MpCollectPostRequestConsent" /> class.
        /// </summary>
        /// <param name="adUserData">adUserData.</param>
        /// <param name="adPersonalization">adPersonalization.</param>
        public MpCollectPostRequestConsent(string adUserData = default(string), string adPersonalization = default(string))
        {
            this.AdUserData = adUserData;
            this.AdPersonalization = adPersonalization;
        }

        /// <summary>
        /// Gets or Sets AdUserData
        /// </summary>
        [DataMember(Name = "ad_user_data", EmitDefaultValue = false)]
        public string AdUserData { get; set; }

        /// <summary>
        /// Gets or Sets AdPersonalization
        /// </summary>
        [DataMember(Name = "ad_personalization", EmitDefaultValue = false)]
        public string AdPersonalization { get; set; }
    }

}
