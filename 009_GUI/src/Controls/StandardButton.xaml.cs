/*
 * Declares image kinds for a button, with None as the default zero value.
 */
namespace GUI.Controls
{
    public enum ButtonImageType { None, SVG, PNG }
}
