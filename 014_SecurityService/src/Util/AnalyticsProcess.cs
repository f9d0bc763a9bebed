/*
 * The process an analytics event comes from: the GUI, the parent service or the child service.
 */
namespace SecurityService.Util
{
    public enum AnalyticsProcess
    {
        GUI,
        Parent_Service,
        Child_Service
    }
}
