/*
 * Password feature screens, including the legacy vault unlock and list views.
 */
namespace GUI.ViewModel.Home;

public enum PasswordUiState
{
    Splash,
    Migration,
    Installed,
    LegacyVaultUnlock,
    LegacyVaultList
}
