/*
 * Screens of the data breach flow, from splash and scanning to results and a single breach.
 */
namespace GUI.ViewModel.Home;

public enum BreachUiView
{
    Splash,
    Scanning,
    ResultsWithBreaches,
    ResultsWithNoBreaches,
    SpecificBreach
}
