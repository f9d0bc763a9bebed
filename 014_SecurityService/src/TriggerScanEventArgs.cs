/*
 * Read-only event data pairing a scheduled scan target with a flag saying whether that scan was
 * missed, both fixed at construction.
 */
using Ipc.Protos.SSApp;
using Google.Protobuf.WellKnownTypes;
using AntivirusLibrary;

namespace SecurityService;

public class TriggerScanEventArgs : EventArgs
{
    public bool ScanMissed { get; }
    public ScheduledScanTarget Target { get; }

    public TriggerScanEventArgs(ScheduledScanTarget target,
        bool wasMissed)
    {
        Target = target;
        ScanMissed = wasMissed;
    }
}
