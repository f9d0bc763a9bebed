/*
 * Overall protection status: everything on, one named protection off, or unknown.
 */
namespace GUI.ViewModel.Home;

public enum ProtectionState
{
    EverythingEnabled,
    RealtimeDisabled,
    WebShieldDisabled,
    CloudScanningDisabled,
    Unknown
}
