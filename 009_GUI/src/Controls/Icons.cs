/*
 * Declares two icon choices, with Cross as the default zero value.
 */
namespace GUI.Controls
{
    public enum Icons { Cross, Lock }
}
