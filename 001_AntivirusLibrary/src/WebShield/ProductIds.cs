namespace AntivirusLibrary.WebShield;

/// <summary>
/// Product and feature names sent with the web shield's metrics.
/// </summary>
internal static class ProductIds
{
    public const string App = "app";
    public const string Name = "app_name";
    public const string WebShield = "webshield";
}
