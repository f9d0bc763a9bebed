/*
 * SDK repair states: repairing now, installing after an app update, or an install error.
 */
namespace GUI.ViewModel
{
    public enum RepairSdkState
    {
        RepairingNow,
        InstallingPostAppUpdate,
        InstallError
    }
}
