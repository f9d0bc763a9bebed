using System.Collections.Generic;
using Ipc.Protos.Antivirus;
using MibeRex.Common;

namespace AntivirusLibrary.OnDemand;

/// <summary>
/// Chooses the engine templates for each predefined scan type.
/// </summary>
public static class PredefinedScanHelper
{
    public static List<ScanTemplates> GetPredefinedScans(OnDemandScanType scanType)
    {
        // A custom scan uses no templates; only the request's extra paths are scanned.
        if (scanType.IsCustomScan()) return [];

        // Every other type scans running processes and the well-known malware storage, and then
        // adds the templates for its type.
        List<ScanTemplates> scans = [ScanTemplates.ScanRunningProcess, ScanTemplates.ScanWellKnownMalwareStorage];

        switch (scanType)
        {
            case OnDemandScanType.QuickScan:
                scans.AddRange([ScanTemplates.ScanCommonDirectoriesWithFilesFitTemplates]);
                break;
            // Any non-quick type, such as a full scan, gets the user profile and temp folders.
            default:
                scans.AddRange([ScanTemplates.ScanUserProfileTemp,
                    ScanTemplates.ScanUserProfileFolder]);
                break;
        }

        return scans;
    }
}
