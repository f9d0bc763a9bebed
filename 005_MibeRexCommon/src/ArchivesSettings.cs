namespace MibeRex.Common
{
    /// <summary>
    /// Archive settings of real-time protection.
    /// </summary>
    public class ArchivesSettings
    {
        public bool IsArchiveScanEnabled { get; set; }
    }
}
