using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Utilizr.WPF.Util
{
    /// <summary>
    /// Adapts rendering to what the machine's graphics can do.
    /// </summary>
    public static class WpfSpec
    {
        /// <summary>
        /// Tier 2 is full hardware acceleration, tier 0 software rendering.
        /// </summary>
        private static int RenderingTier => RenderCapability.Tier >> 16;

        /// <summary>
        /// Animations run at 60 frames a second with full hardware acceleration, at 30 with
        /// partial and at 20 when rendered in software.
        /// </summary>
        public static void SetDefaultFrameRateForSystemSpec()
        {
            var frameRate = RenderingTier switch
            {
                >= 2 => 60,
                1 => 30,
                _ => 20,
            };
            Timeline.DesiredFrameRateProperty.OverrideMetadata(typeof(Timeline), new FrameworkPropertyMetadata(frameRate));
        }

        /// <summary>
        /// Whether the window is drawn by the graphics hardware; null before it has a handle.
        /// </summary>
        public static bool? IsUsingHardwareRendering(this Window window)
        {
            if (window == null || PresentationSource.FromVisual(window) is not HwndSource source)
                return null;

            return source.CompositionTarget.RenderMode == RenderMode.Default && RenderingTier > 0;
        }
    }
}
