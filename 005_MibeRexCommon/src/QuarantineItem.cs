using System;

namespace MibeRex.Common
{
    /// <summary>
    /// An item held in the engine quarantine.
    /// </summary>
    public class QuarantineItem
    {
        /// <summary>
        /// Unsigned 64-bit: subtracting a larger index wraps around instead of going negative.
        /// </summary>
        public ulong Index { get; set; }

        public ulong DetectionSource { get; set; }

        public string OriginalPath { get; set; }

        public string QuarantinfileName { get; set; }

        public string Malware { get; set; }

        public string Os { get; set; }

        public string EngineVersion { get; set; }

        public string DeltaVersion { get; set; }

        /// <summary>
        /// DateTime.Kind is not fixed here, so bring two times to the same kind before comparing
        /// them.
        /// </summary>
        public DateTime Time { get; set; }

        public string Md5 { get; set; }
    }
}
