/*
 * Delegate signatures for the update flow. The two Allow handlers return a bool that decides
 * whether a check or update may go ahead. The other handlers are void notifications for checks,
 * events, failures, required versions, progress and analytics. Every handler except the analytics
 * report takes isUserAction as its first parameter.
 */
using DorveNia.Api.Requests;
using Ipc.Protos.SSApp;

// ReSharper disable once CheckNamespace
namespace SecurityService.Update
{
    public delegate bool AllowUpdateCheckHandler(bool isUserAction);
    public delegate bool AllowUpdateEventHandler(bool isUserAction, bool isRepair);
    public delegate void UpdateCheckHandler(bool isUserAction);
    public delegate void UpdateEventHandler(bool isUserAction, bool isRepair);
    public delegate void UpdateFailedHandler(bool isUserAction, string errorMessage);
    public delegate void UpdateRequiredHandler(bool isUserAction, VersionItem newVersion);
    public delegate void UpdateAnalyticsReportHandler(string currentAppVersion, string newAppVersion, bool isUserInitiated, bool isRepair);
    public delegate void UpdateStatusHandler(bool isUserAction, double progress, UpdateProgressStatus status);
}
