/*
 * Colour choices for the swish text; IMultiScannerOverviewViewModel.SwishColour returns one of
 * them.
 */
namespace GUI.Model;

public enum SwishTextColour
{
    Green,
    Orange,
    Red,
    Grey
}
