/*
 * Declares four button colours, with Green as the default zero value.
 */
namespace GUI.Controls
{
    public enum PulseButtonColour { Green, Orange, Red, Grey }
}
