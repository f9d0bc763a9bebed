/*
 * Colour tags for inbox messages: red, blue or green.
 */
namespace GUI.ViewModel.Navigation;

public enum InboxMessageColour
{
    Red,
    Blue,
    Green
}
