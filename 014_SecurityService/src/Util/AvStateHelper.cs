/*
 * Builds the antivirus state messages sent over IPC from AppState, returning default-constructed
 * messages while the engine is not initialised. The enable-state and version lookups check the
 * AvInitializeDone mutex without waiting. GetAntivirusFullState combines all three parts with the
 * install-state flags.
 */
using Utilizr.Logging;
using Utilizr.Util;

namespace SecurityService.Util;

internal static class AvStateHelper
{
    public static Ipc.Protos.Antivirus.AntivirusEnableState GetAntivirusEnableState(this AppState appState)
    {
        // With a zero timeout, callers get a fresh default message at once until initialisation is
        // signalled, instead of blocking.
        if (!ServiceMutex.AvInitializeDone.SafeWaitOne(0, abandonAnyWaiters: false))
        {
            return Ipc.Protos.Antivirus.AntivirusEnableState.New();;
        }

        return appState.Antivirus.GetEnableState();
    }

    public static Ipc.Protos.Antivirus.AntivirusVersionInfo GetAntivirusVersionInfo(AppState appState)
    {
        if (!ServiceMutex.AvInitializeDone.SafeWaitOne(0, abandonAnyWaiters: false))
        {
            return Ipc.Protos.Antivirus.AntivirusVersionInfo.New();
        }

        return appState.Antivirus.GetVersionInformation();
    }

    public static Ipc.Protos.Antivirus.AntivirusScanOverview GetAntivirusScanOverview(AppState appState)
    {
        var res = Ipc.Protos.Antivirus.AntivirusScanOverview.New();

        // The scan overview comes from UI state only; if reading it throws, the message goes back
        // without LastOnDemandScan.
        try
        {
            res.LastOnDemandScan = new Ipc.Protos.Antivirus.LastOnDemandScanOverview()
            {
                CompletedUtc = appState.UIState.LastOnDemandScanCompletedUtc,
                DetectionCount = appState.UIState.LastOnDemandScanDetectionCount,
                ScanType = appState.UIState.LastOnDemandScanType,
            };
        }
        catch (Exception ex)
        {
            Log.Exception(nameof(AvStateHelper), ex, "Failed to get av scan overview");
        }

        return res;
    }
    
    public static Ipc.Protos.Antivirus.AntivirusFullState GetAntivirusFullState(AppState appState)
    {
        var res = Ipc.Protos.Antivirus.AntivirusFullState.New();

        // Fields are filled in order, so an exception keeps the fields set before it and leaves
        // the rest at their defaults.
        try
        {
            res.State = GetAntivirusEnableState(appState);
            res.Versions = GetAntivirusVersionInfo(appState);
            res.ScanOverview = GetAntivirusScanOverview(appState);
            res.MachineRebootNeeded = AntivirusLibrary.QualeRaInstallState.Instance.QualeRaMachineRestartNeededToReinstall;
            res.AvEngineRemovedForAppUpdate = AntivirusLibrary.QualeRaInstallState.Instance.AvEngineRemovedForAppUpdate;

        }
        catch (Exception ex)
        {
            Log.Exception(nameof(AvStateHelper), ex, "Fail to generate full av state");
        }

        return res;
    }
}
