/*
 * Declares six extension states, with BrowserRequired, not Unknown, as the default zero value.
 */
namespace GUI.Model
{
    public enum ExtensionState
    {
        BrowserRequired,
        Unknown,
        NotInstalled,
        Enabled,
        Disabled,
        InstalledButStateUnknown
    }
}
