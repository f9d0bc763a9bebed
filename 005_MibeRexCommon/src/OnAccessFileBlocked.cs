namespace MibeRex.Common
{
    /// <summary>
    /// A file access blocked by real-time protection.
    /// </summary>
    public class OnAccessFileBlocked
    {
        public uint Pid { get; set; }

        public string ProcessName { get; set; }

        public string FilePath { get; set; }
    }
}
