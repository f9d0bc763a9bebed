namespace MibeRex.Common
{
    /// <summary>
    /// A blocked domain reported by the network guard.
    /// </summary>
    public class InfoOnDomainBlacklisted
    {
        public string Domain { get; set; }

        public int ProcessId { get; set; }

        public string ProcessPath { get; set; }
    }
}
