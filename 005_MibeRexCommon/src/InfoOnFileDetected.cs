namespace MibeRex.Common
{
    /// <summary>
    /// A downloaded file detected by the network guard.
    /// </summary>
    public class InfoOnFileDetected
    {
        public string Url { get; set; }

        public ulong FileSize { get; set; }

        public string DetectionName { get; set; }

        public string ContentType { get; set; }

        public int ProcessId { get; set; }

        public string ProcessPath { get; set; }
    }
}
