/*
 * Runs an application update, either asynchronously or synchronously, from the same five inputs.
 * It raises events for progress, for success that needs a manual reboot, and for an analytics
 * success report before relaunch. These events use the delegates declared in
 * SecurityService.Update.
 */
using System;
using System.Threading.Tasks;
using DorveNia.Api.Requests;

// ReSharper disable once CheckNamespace
namespace SecurityService.Update
{
    public interface IUpdateHandler
    {
        event UpdateStatusHandler UpdateStatusChanged;
        event UpdateEventHandler UpdatedSuccessfullyManualReboot;
        event UpdateAnalyticsReportHandler SuccessReportBeforeRelaunch;

        Task UpdateAsync(Version currentAppVersion, VersionItem newVersion, bool isUserInitiated, bool isRepair, UpdateInfo newVersionUpdateData);
        void Update(Version currentAppVersion, VersionItem newVersion, bool isUserInitiated, bool isRepair, UpdateInfo newVersionUpdateData);
    }
}
