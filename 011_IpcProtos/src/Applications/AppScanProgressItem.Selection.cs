namespace Ipc.Protos.Applications
{
    public sealed partial class AppScanProgressItem : SelectableItem
    {
        /// <summary>Size as given, or null when none was found.</summary>
        public string SizeSafe => string.IsNullOrEmpty(Size) ? null : Size;

        /// <summary>Install date as given, or null when none was found.</summary>
        public string InstallDateSafe => string.IsNullOrEmpty(InstallDate) ? null : InstallDate;
    }
}
