namespace MibeRex.Common
{
    /// <summary>
    /// The outcome of migrating one quarantined file into the engine quarantine.
    /// </summary>
    public class MigrationQuarantineItem
    {
        public string QuarantinedFilePath { get; set; }

        public string OriginalFilePath { get; set; }

        public MigrationStatus Status { get; set; }
    }
}
