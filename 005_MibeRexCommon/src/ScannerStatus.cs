using System.Collections.Generic;

namespace MibeRex.Common
{
    /// <summary>
    /// A snapshot of the on-demand scanner.
    /// </summary>
    public class ScannerStatus
    {
        public ScanStatus ScanStatus { get; set; }

        /// <summary>
        /// Starts as null, not as an empty list.
        /// </summary>
        public IList<string> Paths { get; set; }

        /// <summary>
        /// All the counters are ulong, so a difference such as 5 - 7 wraps to 18446744073709551614
        /// instead of going negative.
        /// </summary>
        public ulong TotalFileCountCalculated { get; set; }

        public ulong TotalScannedFileCount { get; set; }

        public ulong ScanProgress { get; set; }

        public ulong TotalThreatsDetected { get; set; }

        public bool IsTotalFilesCalculationCompleted { get; set; }
    }
}
