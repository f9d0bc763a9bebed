using System;
using System.Collections.Generic;

namespace MibeRex.Common
{
    /// <summary>
    /// Options for <see cref="IAVClient.Start"/>.
    /// </summary>
    public class AVClientStartOptions
    {
        public AVClientStartOptions(string licence)
        {
            CompanyLicense = licence;
        }

        public string CompanyLicense { get; set; }

        /// <summary>
        /// The license backend environment handed to the license library.
        /// </summary>
        public int LicBackendEnv { get; set; }

        public string LicenseLogFileLocation { get; set; }

        public GrpcConnectionConfiguration GrpcConnectionConfiguration { get; set; } = new GrpcConnectionConfiguration();

        public ExtraAuthParameters ExtraAuthParameters { get; set; }

        /// <summary>
        /// Seconds before a command times out; values outside 1..180 fall back to the default.
        /// </summary>
        public int DefaultTimeoutSecs { get; set; }

        /// <summary>
        /// Number of events buffered before they are dropped; 0 runs handlers inline.
        /// </summary>
        public int EventBufferCapacity { get; set; }

        /// <summary>
        /// Minimum interval between two events of the same type; more frequent ones are filtered out.
        /// </summary>
        public IReadOnlyDictionary<AvEventType, TimeSpan> EventFilterConfig { get; set; }
    }
}
