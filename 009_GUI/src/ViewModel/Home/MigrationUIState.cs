/*
 * Steps of the migration screen: changing, unlock, processing and install.
 */
namespace GUI.ViewModel.Home;

public enum MigrationUiState
{
    Changing,
    Unlock,
    Processing,
    Install
}
