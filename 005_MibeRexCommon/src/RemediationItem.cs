namespace MibeRex.Common
{
    /// <summary>
    /// The outcome of remediating one detection.
    /// </summary>
    public class RemediationItem
    {
        public string FilePath { get; set; }

        public string MalwareName { get; set; }

        public string QuarantineGroupId { get; set; }

        public bool IsGeneric { get; set; }

        /// <summary>
        /// Success and the following flags are separate bools. Nothing here makes one imply
        /// another.
        /// </summary>
        public bool Success { get; set; }

        public bool RescueMediumNeeded { get; set; }

        public bool RebootNeeded { get; set; }

        public bool IsRestartOfRemediationAfterRebootNeeded { get; set; }

        public bool ConfigWasChanged { get; set; }
    }
}
