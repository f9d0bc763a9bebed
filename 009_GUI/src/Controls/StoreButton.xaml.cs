namespace GUI.Controls
{
    /// <summary>
    /// Both store types have matching entries in StorePlatformSupportItem below.
    /// </summary>
    public enum StoreType { AppStore, GooglePlay }
    public enum StorePlatformSupportItem { AppleAppStore, GooglePlayStore, Browser, MacOS, Windows }
}
