namespace MibeRex.Common
{
    /// <summary>
    /// The result of scanning one file.
    /// </summary>
    public class FileItem
    {
        public FileScanResult ScanResult { get; set; }

        public string FilePath { get; set; }
    }
}
