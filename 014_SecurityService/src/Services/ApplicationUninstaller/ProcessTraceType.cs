/*
 * Running or stopped state of a traced process. This type is separate from the Antivirus enum that
 * has the same name.
 */
namespace SecurityService.Services.ApplicationUninstaller
{
    public enum ProcessTraceType
    {
        Running,
        Stopped,
    }
}
