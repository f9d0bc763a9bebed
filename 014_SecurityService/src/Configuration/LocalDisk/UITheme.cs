/*
 * The user interface theme choice, with implicit values Light 0, Dark 1 and Automatic 2.
 */
namespace SecurityService.Configuration.LocalDisk
{
    public enum UITheme
    {
        Light,
        Dark,
        Automatic,
    }
}
