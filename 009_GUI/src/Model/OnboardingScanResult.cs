/*
 * Holds an optional antivirus scan summary, which can be replaced later, beside a cleanup result
 * created fresh in the constructor.
 */
using Ipc.Protos.Antivirus;

namespace GUI.Model;

public class OnboardingScanResult
{
    public OnDemandScanProgressSummary? MalwareScan { get; set; }
    public CleanUpResults CleanUpResults { get; }

    public OnboardingScanResult(OnDemandScanProgressSummary? malwareScan)
    {
        MalwareScan = malwareScan;
        CleanUpResults = new CleanUpResults();
    }
}
