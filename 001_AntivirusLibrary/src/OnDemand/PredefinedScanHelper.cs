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

        // Every other type scans running processes and the well-known malware storage (registry and
        // tasks), and then adds the templates for its type.
        List<ScanTemplates> scans = [ScanTemplates.ActiveProcess, ScanTemplates.Registry, ScanTemplates.WindowsTask];

        switch (scanType)
        {
            case OnDemandScanType.Quick:
                scans.AddRange([ScanTemplates.QuickSystem]);
                break;
            // Any non-quick type, such as a full scan, gets the whole system.
            default:
                scans.AddRange([ScanTemplates.FullSystem]);
                break;
        }

        return scans;
    }
}
