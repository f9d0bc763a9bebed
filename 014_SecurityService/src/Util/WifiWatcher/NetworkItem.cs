/*
 * Handler signature for a detected Wi-Fi connection, which passes the sender and its NetworkItem.
 */
namespace SecurityService.Util.WifiWatcher
{
    public delegate void WifiConnectionDetected(object sender, NetworkItem networkInfo);
}
