using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace AppMetricSdk.Model
{
    /// <summary>
    /// MpCollectPostRequestEventsInnerParams
    /// </summary>
    [DataContract(Name = "_mp_collect_post_request_events_inner_params")]
    public partial class MpCollectPostRequestEventsInnerParams
    {
        /// <summary>
        /// Defines Platform
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum PlatformEnum
        {
            /// <summary>
            /// Enum ANDROID for value: android
            /// </summary>
            [EnumMember(Value = "android")]
            ANDROID = 1,

            /// <summary>
            /// Enum IOS for value: ios
            /// </summary>
            [EnumMember(Value = "ios")]
            IOS = 2,

            /// <summary>
            /// Enum MAC for value: mac
            /// </summary>
            [EnumMember(Value = "mac")]
            MAC = 3,

            /// <summary>
            /// Enum TVOS for value: tvos
            /// </summary>
            [EnumMember(Value = "tvos")]
            TVOS = 4,

            /// <summary>
            /// Enum WINDOWS for value: windows
            /// </summary>
            [EnumMember(Value = "windows")]
            WINDOWS = 5,

            /// <summary>
            /// Enum INTEGRATION for value: integration
            /// </summary>
            [EnumMember(Value = "integration")]
            INTEGRATION = 6
        }


        /// <summary>
        /// Gets or Sets Platform
        /// </summary>
        [DataMember(Name = "platform", IsRequired = true, EmitDefaultValue = true)]
        public PlatformEnum Platform { get; set; }
        /// <summary>
        /// Defines CoreTechnology
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum CoreTechnologyEnum
        {
            /// <summary>
            /// Enum AV for value: av
            /// </summary>
            [EnumMember(Value = "av")]
            AV = 1,

            /// <summary>
            /// Enum VPN for value: vpn
            /// </summary>
            [EnumMember(Value = "vpn")]
            VPN = 2,

            /// <summary>
            /// Enum ADBLOCK for value: adblock
            /// </summary>
            [EnumMember(Value = "adblock")]
            ADBLOCK = 3,

            /// <summary>
            /// Enum CLEANER for value: cleaner
            /// </summary>
            [EnumMember(Value = "cleaner")]
            CLEANER = 4,

            /// <summary>
            /// Enum PASSWORD for value: password
            /// </summary>
            [EnumMember(Value = "password")]
            PASSWORD = 5,

            /// <summary>
            /// Enum SDK for value: sdk
            /// </summary>
            [EnumMember(Value = "sdk")]
            SDK = 6,

            /// <summary>
            /// Enum INTEGRATION for value: integration
            /// </summary>
            [EnumMember(Value = "integration")]
            INTEGRATION = 7
        }


        /// <summary>
        /// Gets or Sets CoreTechnology
        /// </summary>
        [DataMember(Name = "core_technology", IsRequired = true, EmitDefaultValue = true)]
        public CoreTechnologyEnum CoreTechnology { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="MpCollectPostRequestEventsInnerParams" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected MpCollectPostRequestEventsInnerParams()
        {
            this.AdditionalProperties = new Dictionary<string, object>();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="MpCollectPostRequestEventsInnerParams" /> class.
        /// </summary>
        /// <param name="productVersion">productVersion (required).</param>
        /// <param name="platform">platform (required).</param>
        /// <param name="platformMajorVersion">platformMajorVersion (required).</param>
        /// <param name="platformFullVersion">platformFullVersion (required).</param>
        /// <param name="platformArchitecture">platformArchitecture (required).</param>
        /// <param name="coreTechnology">coreTechnology (required).</param>
        public MpCollectPostRequestEventsInnerParams(string productVersion = default(string), PlatformEnum platform = default(PlatformEnum), double platformMajorVersion = default(double), string platformFullVersion = default(string), string platformArchitecture = default(string), CoreTechnologyEnum coreTechnology = default(CoreTechnologyEnum))
        {
            this.ProductVersion = productVersion;
            this.Platform = platform;
            this.PlatformMajorVersion = platformMajorVersion;
            this.PlatformFullVersion = platformFullVersion;
            this.PlatformArchitecture = platformArchitecture;
            this.CoreTechnology = coreTechnology;
            this.AdditionalProperties = new Dictionary<string, object>();
        }

        /// <summary>
        /// Gets or Sets ProductVersion
        /// </summary>
        [DataMember(Name = "product_version", IsRequired = true, EmitDefaultValue = true)]
        public string ProductVersion { get; set; }

        /// <summary>
        /// Gets or Sets PlatformMajorVersion
        /// </summary>
        [DataMember(Name = "platform_major_version", IsRequired = true, EmitDefaultValue = true)]
        public double PlatformMajorVersion { get; set; }

        /// <summary>
        /// Gets or Sets PlatformFullVersion
        /// </summary>
        [DataMember(Name = "platform_full_version", IsRequired = true, EmitDefaultValue = true)]
        public string PlatformFullVersion { get; set; }

        /// <summary>
        /// Gets or Sets PlatformArchitecture
        /// </summary>
        [DataMember(Name = "platform_architecture", IsRequired = true, EmitDefaultValue = true)]
        public string PlatformArchitecture { get; set; }

        /// <summary>
        /// Gets or Sets additional properties
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, object> AdditionalProperties { get; set; }
    }

}
