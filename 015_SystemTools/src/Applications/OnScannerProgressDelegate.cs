/*
 * Callback signature that takes an ApplicationsEventArgs and returns nothing, used for progress
 * notifications.
 */
namespace SystemTools.Applications
{
    public delegate void OnScannerProgressDelegate(ApplicationsEventArgs args);
}
