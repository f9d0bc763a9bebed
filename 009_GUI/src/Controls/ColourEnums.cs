/*
 * Declares four colour enums whose integer values line up, except in ScannersOverallColour, where
 * Grey is 0 and Green is 2, so an integer cast from another enum changes the colour.
 */
namespace GUI.Controls
{
    public enum ProgressCircleColour { Green, Orange, Red, Blue, Grey }
    public enum SimpleProgressCircleColour { Green, Orange, Red, Blue }
    public enum ScannersOverallColour { Grey, Blue, Green, Orange, Red }
    public enum ScanBackgroundAnimationColour { Green, Orange, Red, Blue, Grey }
}
