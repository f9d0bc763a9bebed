/*
 * Plays a looping "scan" effect: an ellipse, a rectangle and two crosses each fly outward from a
 * circle of radius R while fading from opaque to transparent over 3 seconds. Setting the
 * IsAnimating dependency property calls StartAnim or StopAnim. StartAnim shows the shapes and
 * fires one round of all four animations. It then starts two dispatcher timers that fire the
 * rectangle and first cross every 2 seconds, and the second cross and ellipse every 3 seconds.
 * Each round draws a fresh random path from PointsCalulations. StopAnim stops the timers, clears
 * every animation and hides the shapes again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;


namespace GUI.Controls
{
    /// <summary>
    /// Interaction logic for ScanBackgroundAnimation.xaml
    /// </summary>
    public partial class ScanBackgroundAnimation : UserControl
    {
        public ScanBackgroundAnimation()
        {
            InitializeComponent();
            // Field initializers have already created both timers, so StartTimer can attach
            // handlers here. It does not start them, because only StartAnim does that.
            _easingFunction = new QuadraticEase { EasingMode = EasingMode.EaseOut };
            StartTimer();
            ellipse.Visibility = Visibility.Hidden;
            Rect.Visibility = Visibility.Hidden;
            Cross1.Visibility = Visibility.Hidden;
            Cross2.Visibility = Visibility.Hidden;

            // Bindings inside the grid resolve against this control, for example to read Colour.
            grid.DataContext = this;
        }

        public ScanBackgroundAnimationColour Colour
        {
            get { return (ScanBackgroundAnimationColour)GetValue(ColourProperty); }
            set { SetValue(ColourProperty, value); }
        }
        public static readonly DependencyProperty ColourProperty = DependencyProperty.Register("Colour",
            typeof(ScanBackgroundAnimationColour), typeof(ScanBackgroundAnimation), new PropertyMetadata(ScanBackgroundAnimationColour.Grey));

        public bool IsAnimating
        {
            get { return (bool)GetValue(IsAnimatingProperty); }
            set { SetValue(IsAnimatingProperty, value); }
        }
        /// <summary>
        /// The callback forwards to the instance method. WPF calls it only when the value actually
        /// changes, so setting true twice does not restart the animation.
        /// </summary>
        public static readonly DependencyProperty IsAnimatingProperty = DependencyProperty.Register("IsAnimating", 
            typeof (bool), typeof (ScanBackgroundAnimation), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, (o, e) => ((ScanBackgroundAnimation) o).OnIsAnimatingChanged(o, e)));
        
        private void OnIsAnimatingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ScanBackgroundAnimation))
                return;

            if (!(e.NewValue is bool))
                return;

            var isAnimating = (bool)e.NewValue;

            if (isAnimating)
                StartAnim();
            else
                StopAnim();
        }

        /// <summary>
        /// Both timers tick on the dispatcher thread, so their handlers can touch the shapes
        /// directly.
        /// </summary>
        DispatcherTimer tgtTimer1 = new DispatcherTimer();
        DispatcherTimer tgtTimer2 = new DispatcherTimer();
        Random rnd = new Random();
        /// <summary>
        /// Radius of the inner circle in pixels. It is also the offset added to every end point,
        /// which puts the circle's centre at (175, 175) in the canvas.
        /// </summary>
        const int R = 175;

        /// <summary>
        /// The duration is longer than both timer intervals. A tick therefore starts a new
        /// animation while the previous one still has 1 or 0 seconds left. The default handoff of
        /// BeginAnimation replaces the running animation.
        /// </summary>
        private readonly Duration _flyoutAnimationSeconds = TimeSpan.FromSeconds(3.0);
        /// <summary>
        /// An iteration count of 1, so each animation plays once per call.
        /// </summary>
        private readonly RepeatBehavior _flyoutRepeatBehaviour = new RepeatBehavior(1);
        private readonly IEasingFunction _easingFunction;

        //Scan Animation Start Timers
        private void StartTimer()
        {
            tgtTimer1.Tick += tgtTimer_tick1;
            tgtTimer1.Interval = new TimeSpan(0, 0, 2);
            tgtTimer2.Tick += tgtTimer_tick2;
            tgtTimer2.Interval = new TimeSpan(0, 0, 3);
        }

        void tgtTimer_tick1(object sender, EventArgs e)
        {
            RectangleAnim();
            Cross1Anim();
        }

        void tgtTimer_tick2(object sender, EventArgs e)
        {
            Cross2Anim();
            EllipseAnim();
        }

        //Start scan animation
        public void StartAnim()
        {
            // The constructor and StopAnim hide the shapes, so they must be shown before
            // animating.
            ellipse.Visibility = Visibility.Visible;
            Rect.Visibility = Visibility.Visible;
            Cross1.Visibility = Visibility.Visible;
            Cross2.Visibility = Visibility.Visible;

            // A DispatcherTimer first ticks only after its interval. Without this initial round,
            // the shapes would stay still for 2 to 3 seconds.
            EllipseAnim();
            RectangleAnim();
            Cross1Anim();
            Cross2Anim();
            
            tgtTimer1.Start();
            tgtTimer2.Start();
        }

        //Stop Scan Animation        
        public void StopAnim()
        {
            // Stopping the timers first means no later tick starts new animations on the shapes
            // about to be hidden.
            tgtTimer1.Stop();
            tgtTimer2.Stop();

            //BeginAnimation as null is better than Stop() since it won't leave any weird attributes
            ellipse.BeginAnimation(OpacityProperty, null);
            // The ellipse moves through the centre of its EllipseGeometry, not through Canvas.Left
            // and Canvas.Top, so that property is cleared here.
            AnimatedEllipse1.BeginAnimation(EllipseGeometry.CenterProperty, null);

            Rect.BeginAnimation(Canvas.TopProperty, null);
            Rect.BeginAnimation(Canvas.LeftProperty, null);
            Rect.BeginAnimation(OpacityProperty, null);

            Cross1.BeginAnimation(Canvas.TopProperty, null);
            Cross1.BeginAnimation(Canvas.LeftProperty, null);
            Cross1.BeginAnimation(OpacityProperty, null);

            Cross2.BeginAnimation(Canvas.TopProperty, null);
            Cross2.BeginAnimation(Canvas.LeftProperty, null);
            Cross2.BeginAnimation(OpacityProperty, null);

            // Returns the shapes to the hidden state the constructor sets up.
            ellipse.Visibility = Visibility.Hidden;
            Rect.Visibility = Visibility.Hidden;
            Cross1.Visibility = Visibility.Hidden;
            Cross2.Visibility = Visibility.Hidden;
        }

        void EllipseAnim()
        {
            var points = PointsCalulations();

            // This fade has no FillBehavior.Stop, so it holds at 0 after finishing. The position
            // animations use FillBehavior.Stop and snap back to their base values, but that jump
            // happens while the shape is invisible.
            var ax = new DoubleAnimation(fromValue: 1, toValue: 0, duration: _flyoutAnimationSeconds);
            ax.RepeatBehavior = _flyoutRepeatBehaviour;
            ax.EasingFunction = _easingFunction;
            ellipse.BeginAnimation(OpacityProperty, ax);
            
            // Moves the centre from (points[0], points[1]) on the inner circle to (points[3] + R,
            // points[2] + R) further out along the same angle.
            var myPointAnimation1 = new PointAnimation(fromValue: new Point(points[0], points[1]), toValue: new Point(points[3] + R, points[2] + R), duration: _flyoutAnimationSeconds, fillBehavior: FillBehavior.Stop);
            myPointAnimation1.RepeatBehavior = _flyoutRepeatBehaviour;
            myPointAnimation1.EasingFunction = _easingFunction;
            AnimatedEllipse1.BeginAnimation(EllipseGeometry.CenterProperty, myPointAnimation1);           
        }

        void RectangleAnim()
        {
            var points = PointsCalulations();

            // The rectangle's Left follows the x values (points[0] to points[3] + R) and its Top
            // the y values (points[1] to points[2] + R).
            var myDoubleAnimation1 = new DoubleAnimation(fromValue: points[0], toValue: points[3] + R, duration: _flyoutAnimationSeconds, fillBehavior: FillBehavior.Stop);
            myDoubleAnimation1.RepeatBehavior = _flyoutRepeatBehaviour;
            myDoubleAnimation1.EasingFunction = _easingFunction;
            Rect.BeginAnimation(Canvas.LeftProperty, myDoubleAnimation1);
            
            var myDoubleAnimation2 = new DoubleAnimation(fromValue: points[1], toValue: points[2] + R, duration: _flyoutAnimationSeconds, fillBehavior: FillBehavior.Stop);
            myDoubleAnimation2.RepeatBehavior = _flyoutRepeatBehaviour;
            myDoubleAnimation2.EasingFunction = _easingFunction;
            Rect.BeginAnimation(Canvas.TopProperty, myDoubleAnimation2);
            
            var ax = new DoubleAnimation(fromValue: 1, toValue: 0, duration: _flyoutAnimationSeconds);
            ax.RepeatBehavior = _flyoutRepeatBehaviour;
            ax.EasingFunction = _easingFunction;
            Rect.BeginAnimation(OpacityProperty, ax);            
        }

        void Cross1Anim()
        {
            var points = PointsCalulations();

            // Unlike the rectangle, the crosses feed the x values into Top and the y values into
            // Left. Their paths are therefore mirrored across the diagonal.
            var myDoubleAnimation1 = new DoubleAnimation(fromValue: points[0], toValue: points[3] + R, duration: _flyoutAnimationSeconds, fillBehavior: FillBehavior.Stop);
            myDoubleAnimation1.RepeatBehavior = _flyoutRepeatBehaviour;
            myDoubleAnimation1.EasingFunction = _easingFunction;
            Cross1.BeginAnimation(Canvas.TopProperty, myDoubleAnimation1);

            var myDoubleAnimation2 = new DoubleAnimation(fromValue: points[1], toValue: points[2] + R, duration: _flyoutAnimationSeconds, fillBehavior: FillBehavior.Stop);
            myDoubleAnimation2.EasingFunction = _easingFunction;
            myDoubleAnimation2.RepeatBehavior = _flyoutRepeatBehaviour;
            Cross1.BeginAnimation(Canvas.LeftProperty, myDoubleAnimation2);
            
            var ax = new DoubleAnimation(fromValue: 1, toValue: 0, duration: _flyoutAnimationSeconds);
            ax.RepeatBehavior = _flyoutRepeatBehaviour;
            ax.EasingFunction = _easingFunction;
            Cross1.BeginAnimation(OpacityProperty, ax);            
        }

        void Cross2Anim()
        {
            var points = PointsCalulations();

            var myDoubleAnimation1 = new DoubleAnimation(fromValue: points[0], toValue: points[3] + R, duration: _flyoutAnimationSeconds, fillBehavior: FillBehavior.Stop);
            myDoubleAnimation1.RepeatBehavior = _flyoutRepeatBehaviour;
            myDoubleAnimation1.EasingFunction = _easingFunction;
            Cross2.BeginAnimation(Canvas.TopProperty, myDoubleAnimation1);

            var myDoubleAnimation2 = new DoubleAnimation(fromValue: points[1], toValue: points[2] + R, duration: _flyoutAnimationSeconds, fillBehavior: FillBehavior.Stop);
            myDoubleAnimation2.RepeatBehavior = _flyoutRepeatBehaviour;
            myDoubleAnimation2.EasingFunction = _easingFunction;
            Cross2.BeginAnimation(Canvas.LeftProperty, myDoubleAnimation2);
          
            var ax = new DoubleAnimation(fromValue: 1, toValue: 0, duration: _flyoutAnimationSeconds);
            ax.RepeatBehavior = _flyoutRepeatBehaviour;
            ax.EasingFunction = _easingFunction;
            Cross2.BeginAnimation(OpacityProperty, ax);    
        }

        /// <summary>
        /// Returns four values in the order [start x, start y, end y, end x]; callers index end x
        /// as [3] and end y as [2]. The start lies on the inner circle offset by R. The end is the
        /// unshifted point at R + distance, and callers add R to it.
        /// </summary>
        List<double> PointsCalulations()
        {
            List<double> Points = new List<double>();
            Random rr = new Random();
            //Calculatione of random x and y coordiantes in circle
            //o,p-random coordinates which are in the circumference of the inner circle         

            int angle = rr.Next(20, 100);
            //Randomizing the distance from the inner circle between 100 and 300 px.
            double distance = rr.Next(100, 300);

            //Calculations
            double o = R * Math.Sin(angle);
            // Math.Sin and Math.Cos take radians, so angle (20 to 99) is a value in radians. For
            // example, with angle 22 and distance 100, p ≈ -175 and o ≈ -1.5. That gives a start
            // near (0, 173.5) and, after callers add R, an end near (-100, 172.6).
            double p = R * Math.Cos(angle);
            double y = (R + distance) * (Math.Sin(angle));
            double x = (R + distance) * (Math.Cos(angle));

            // Shifting by R moves the start from circle-centred coordinates to the canvas, where
            // the circle's centre is (R, R).
            double frompx = R + p;
            double frompy = R + o;

            Points.Add(frompx);
            Points.Add(frompy);
            Points.Add(y);
            Points.Add(x);

            return Points;
        }
    }    
}
