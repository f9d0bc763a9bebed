/*
 * Whether a traced process is running or stopped. The ApplicationUninstaller namespace declares a
 * distinct enum with the same name.
 */
namespace SecurityService.Services.Antivirus
{
    public enum ProcessTraceType
    {
        Running,
        Stopped,
    }
}
