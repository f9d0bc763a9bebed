/*
 * VPN setup screen states: installing, or showing an error.
 */
namespace GUI.ViewModel.Home;

public enum VpnSetupUiState
{
    Installing,
    Error
}
