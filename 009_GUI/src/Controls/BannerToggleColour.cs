/*
 * Declares four colour choices, with Red as the default zero value.
 */
namespace GUI.Controls
{
    public enum BannerToggleColour { Red, Green, White, Yellow }
}
