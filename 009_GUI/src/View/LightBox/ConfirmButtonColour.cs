/*
 * Colour for a lightbox confirm button; Red has value 0 and is the default.
 */
namespace GUI.View.LightBox;

public enum ConfirmButtonColour
{
    Red,
    Green
}
