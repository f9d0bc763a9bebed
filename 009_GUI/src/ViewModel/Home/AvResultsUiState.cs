/*
 * Antivirus results screens: clean, an overview, or malware or PUA detail.
 */
namespace GUI.ViewModel.Home
{
    public enum AvResultsUiState
    {
        Clean,
        Overview,
        Malware,
        PUA
    }
}
