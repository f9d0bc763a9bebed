/*
 * Declares three browser states, with NotInstalled as the default zero value.
 */
namespace GUI.Model
{
    public enum BrowserState
    {
        NotInstalled,
        Installed,
        Default
    }
}
