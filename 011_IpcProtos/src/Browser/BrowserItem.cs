namespace Ipc.Protos.Browser
{
    public sealed partial class BrowserItem
    {
        /// <summary>
        /// Raised by a category of this item when its pending-delete flag changes, with the flag's
        /// old and new value.
        /// </summary>
        public delegate void DeleteChangedDelegate(BrowserCategory category, bool oldIsPendingDelete, bool newIsPendingDelete);
    }
}
