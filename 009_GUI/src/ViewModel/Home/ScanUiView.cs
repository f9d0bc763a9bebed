/*
 * Stages of the scan screen: splash, scanning, results and removing.
 */
namespace GUI.ViewModel.Home;

public enum ScanUiView
{
    Splash,
    Scanning,
    Results,
    Removing
}
