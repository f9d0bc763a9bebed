namespace GUI.Controls
{
    /// <summary>
    /// Both store types have matching entries in StorePlatformSupportItem (StorePlatformSupportList.xaml.cs).
    /// </summary>
    public enum StoreType { AppStore, GooglePlay }
}
