/*
 * Declares colour and icon-side choices as plain enums with no behaviour attached.
 */
namespace GUI.Controls
{
    public enum BannerButtonColour { Green, Orange, Red }
    public enum BannerButtonIconAlignment { Left, Right }
}
