namespace SystemTools.WebData.Implementation;

/// <summary>
/// Installing a browser extension found its registry key already there.
/// </summary>
public class ExtensionRegistryKeyExists : Exception
{
    public ExtensionRegistryKeyExists(string message) : base(message)
    {
    }
}
