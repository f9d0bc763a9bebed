/*
 * Selects which file extensions a scan covers, with implicit values All 0, Smart 1 and Custom 2.
 */
namespace SecurityService.Configuration.LocalDisk
{
    public enum ScanFileExtensionSelection
    {
        All,
        Smart,
        Custom
    }
}
