/*
 * Draws a progress bar whose indicator width is the control's laid-out width scaled by Value.
 * While IsIndeterminate is true, it also slides a separate bar back and forth with a repeating
 * storyboard. Both property callbacks need a real ActualWidth; before layout they set a flag, and
 * SizeChanged repeats the work once a size is known. Dispose stops any running animation and
 * detaches the size handler.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows;
using Utilizr.Logging;
using System.Windows.Media.Animation;

namespace GUI.Controls;

public partial class AppProgressBar : UserControl, IDisposable
{
    private Storyboard? _indeterminateStoryboard = null;
    /// <summary>
    /// Set when a start was requested before layout and kept until StopAnimation, so each later
    /// resize starts the animation again with the new width.
    /// </summary>
    private bool _animationNeeded = false;
    /// <summary>
    /// Never cleared once set, so after one deferred value every resize rescales the indicator to
    /// the current width.
    /// </summary>
    private bool _valueWidthInvalidated = false;

    public static readonly DependencyProperty IsIndeterminateProperty = DependencyProperty.Register(
        nameof(IsIndeterminate),
        typeof(bool),
        typeof(AppProgressBar),
        new PropertyMetadata(false, OnIsIndeterminateChanged));

    private static void OnIsIndeterminateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not AppProgressBar bar)
            return;

        if ((bool)e.NewValue == true)
        {
            bar.StartAnimation();
        }
        else
        {
            bar.StopAnimation();
        }
    }

    public bool IsIndeterminate
    {
        get => (bool)GetValue(IsIndeterminateProperty);
        set => SetValue(IsIndeterminateProperty, value);
    }

    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
        nameof(Value),
        typeof(double),
        typeof(AppProgressBar),
        new PropertyMetadata(0.0, OnValueChanged));

    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not AppProgressBar bar)
            return;

        bar.RecalculateProgressWidth((double)e.NewValue);
    }

    public double Value
    {
        get => (double)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public double IndeterminateBarSize { get; set; } = 200;

    public double OutOfViewOffset { get; set; } = 50;

    public double FallbackWidth { get; set; } = 727;

    public AppProgressBar()
	{
		InitializeComponent();
        // Bindings on elements under LayoutRoot resolve against this control, while the control's
        // own DataContext stays the one inherited from its parent.
        LayoutRoot.DataContext = this;
        SizeChanged += AppProgressBar_SizeChanged;
    }

	private void AppProgressBar_SizeChanged(object sender, SizeChangedEventArgs e)
	{
		if (_valueWidthInvalidated)
		{
			RecalculateProgressWidth(Value);
		}

        if (_animationNeeded)
        {
            StartAnimation();
        }
	}

    private void StartAnimation()
    {
        try
        {
            // Worked example: with the defaults of 200 and 50 the bar starts at a left margin of
            // -150; a width of 727.4 gives an end margin of Math.Round(677.4) = 677, and
            // AutoReverse brings it back over another 1.2 seconds.
            var from = 0 - IndeterminateBarSize + OutOfViewOffset;

            double to = ActualWidth;
            if (double.IsNaN(to) || double.IsInfinity(to) || to < 1)
            {
                _animationNeeded = true;
                return;
            }
            to = Math.Round(to - OutOfViewOffset);

            var thicknessAnimation = new ThicknessAnimation
            {
                From = new Thickness(from, 0, 0, 0),
                To = new Thickness(to, 0, 0, 0),
                Duration = TimeSpan.FromSeconds(1.2),
                AutoReverse = true,
                EasingFunction = new CubicEase { EasingMode = EasingMode.EaseInOut }
            };

            Storyboard.SetTargetName(thicknessAnimation, IndeterminateBar.Name);
            Storyboard.SetTargetProperty(thicknessAnimation, new PropertyPath(FrameworkElement.MarginProperty));

            _indeterminateStoryboard = new Storyboard() { RepeatBehavior = RepeatBehavior.Forever };
            _indeterminateStoryboard.Children.Add(thicknessAnimation);

            // Begun as controllable so the later Stop(LayoutRoot) can halt it; SnapshotAndReplace
            // lets a restart after a resize take over from the running animation.
            _indeterminateStoryboard.Begin(LayoutRoot, HandoffBehavior.SnapshotAndReplace, true);
        }
        catch (Exception e)
        {
            Log.Error("Security Center Swoosh Error", [e, "AppProgressBar.StartIndeterminateAnimation"]);
        }
    }

    private void StopAnimation()
    {
        // Cleared first so a start still waiting for layout is dropped and the next resize does
        // not restart the animation.
        _animationNeeded = false;
        try
        {
            _indeterminateStoryboard?.Stop(LayoutRoot);
            _indeterminateStoryboard = null;
        }
        catch (Exception e)
        {
            Log.Exception("Security Center Swoosh Error", e, "AppProgressBar.StopAnimation()");
        }
    }

    private void RecalculateProgressWidth(double newValue)
    {
        double width = ActualWidth;

        // If width is not a number, the control has not been laid out yet
        if (double.IsNaN(width) || double.IsInfinity(width) || width < 1)
        {
            _valueWidthInvalidated = true;
            return;
        }

        // Negative values are clamped to 0; for example, a width of 400 and a value of 0.25 give
        // an indicator width of 100.
        IndicatorBar.Width = Math.Round(width * Math.Max(0, newValue));
    }

    public void Dispose()
    {
        StopAnimation();
        SizeChanged -= AppProgressBar_SizeChanged;
    }
}
