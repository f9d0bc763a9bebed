/*
 * Drives an animated progress ring whose dependency properties hold the progress value, content,
 * colour and sizes, two of them with callbacks that derive extra layout values. Setting
 * IsAnimating raises AnimationStart or AnimationFadeOut on the three orbit grids, and the fade-out
 * completion handler then raises AnimationStopRotation on the same grids, so the bubbling routed
 * events give a start, fade and stop sequence. OuterChildCircleMargin feeds the three orbit
 * margins, and IndeterminateCircleSize feeds a circular path geometry, which the constructor also
 * builds once for the default size. The control is the data context of its layout root, so
 * elements under it bind to these properties.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GUI.Controls
{
    public partial class ProgressCircle : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for a single name; with no subscriber nothing is called.
        /// </summary>
        void OnPropertyChanged (string propertyName) {
            PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (propertyName));
            }

        //routed events
        public event RoutedEventHandler AnimationStart {
            add { AddHandler (AnimationStartEvent, value); }
            remove { RemoveHandler (AnimationStartEvent, value); }
        }
        /// <summary>
        /// Registered with Bubble routing, so when raised on an orbit grid it travels up through
        /// this control and its ancestors; the name string must stay unique among routed events
        /// owned by ProgressCircle.
        /// </summary>
        public static readonly RoutedEvent AnimationStartEvent =
            EventManager.RegisterRoutedEvent("AnimationStartEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ProgressCircle));

        public event RoutedEventHandler AnimationFadeOut {
            add { AddHandler (AnimationFadeOutEvent, value); }
            remove { RemoveHandler (AnimationFadeOutEvent, value); }
        }
        /// <summary>
        /// Raised on the orbit grids when IsAnimating turns false, and bubbles like AnimationStart.
        /// </summary>
        public static readonly RoutedEvent AnimationFadeOutEvent =
           EventManager.RegisterRoutedEvent("AnimationFadeOutEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ProgressCircle));

        public event RoutedEventHandler AnimationStopRotation {
            add { AddHandler (AnimationStopRotationEvent, value); }
            remove { RemoveHandler (AnimationStopRotationEvent, value); }
        }
        /// <summary>
        /// Raised by the fade-out completion handler, after AnimationFadeOut, to end the rotation.
        /// </summary>
        public static readonly RoutedEvent AnimationStopRotationEvent =
          EventManager.RegisterRoutedEvent("AnimationStopRotationEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ProgressCircle));

        //testing percentages and content controls
        public double Progress {
           get => (double) GetValue (ProgressProperty);
           set => SetValue (ProgressProperty, value);
           }
        /// <summary>
        /// Defaults to 0.0 and has no callback or coercion, so any double is stored as given.
        /// </summary>
        public static readonly DependencyProperty ProgressProperty =
            DependencyProperty.Register(nameof (Progress), typeof(double), typeof(ProgressCircle), new PropertyMetadata(0.0));

        public bool IsAnimating {
           get => (bool) GetValue (IsAnimatingProperty);
           set => SetValue (IsAnimatingProperty, value);
           }

        public static readonly DependencyProperty IsAnimatingProperty =
            DependencyProperty.Register(nameof (IsAnimating), typeof(bool), typeof(ProgressCircle), new PropertyMetadata(false, IsAnimatingChanged));
        /// <summary>
        /// Runs on each IsAnimating change but not for the default false, so a new control raises
        /// nothing until the value is first set; true picks AnimationStart and false picks
        /// AnimationFadeOut.
        /// </summary>
        static void IsAnimatingChanged (DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is not ProgressCircle progressCircle)
                return;
            if (e.NewValue is not bool isAnimating)
                return;

            // One args object, with this control as its source, is raised on all three grids in
            // turn: circle, then diamond, then cross.
            RoutedEventArgs args = new RoutedEventArgs (isAnimating ? AnimationStartEvent : AnimationFadeOutEvent, progressCircle);
            progressCircle.OrbitCircleGrid.RaiseEvent (args);
            progressCircle.OrbitDiamondGrid.RaiseEvent (args);
            progressCircle.OrbitCrossGrid.RaiseEvent (args);
            }

        public bool IsIndeterminate {
            get => (bool) GetValue (IsIndeterminateProperty);
            set => SetValue (IsIndeterminateProperty, value);
            }
        /// <summary>
        /// Defaults to false and has no callback, so changing it triggers nothing in this class.
        /// </summary>
        public static readonly DependencyProperty IsIndeterminateProperty =
            DependencyProperty.Register(nameof (IsIndeterminate), typeof(bool), typeof(ProgressCircle), new PropertyMetadata(false));

        public object Content {
            get => GetValue (ContentProperty);
            set => SetValue (ContentProperty, value);
            }
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register(nameof (Content), typeof(object), typeof(ProgressCircle), new PropertyMetadata(null));

        public object ContentDataContext {
            get => GetValue (ContentDataContextProperty);
            set => SetValue (ContentDataContextProperty, value);
            }
        public static readonly DependencyProperty ContentDataContextProperty =
            DependencyProperty.Register(nameof (ContentDataContext), typeof(object), typeof(ProgressCircle), new PropertyMetadata(null));

        //colour pallette
        public ProgressCircleColour Colour {
            get => (ProgressCircleColour) GetValue (ColourProperty);
            set => SetValue (ColourProperty, value);
            }
        public static readonly DependencyProperty ColourProperty =
            DependencyProperty.Register(nameof (Colour), typeof(ProgressCircleColour), typeof(ProgressCircle), new PropertyMetadata (ProgressCircleColour.Green));

        //circle sizes and margins
        static void OnOuterChildCircleMarginChanged (DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is not ProgressCircle progressCircle)
                return;
            if (e.NewValue is not double newMargin)
                return;

            progressCircle.UpdateOrbitMargins (newMargin);
            }

        /// <summary>
        /// Default 33.0; a default value never triggers the callback, so the orbit margins keep
        /// their initial values until this property is set.
        /// </summary>
        public static readonly DependencyProperty OuterChildCircleMarginProperty =
            DependencyProperty.Register(nameof (OuterChildCircleMargin), typeof(double), typeof(ProgressCircle), new PropertyMetadata (33.0, new PropertyChangedCallback(OnOuterChildCircleMarginChanged)));
        public double OuterChildCircleMargin {
            get => (double) GetValue (OuterChildCircleMarginProperty);
            set => SetValue (OuterChildCircleMarginProperty, value);
            }
        /// <summary>
        /// Plain properties, recomputed only by UpdateOrbitMargins.
        /// </summary>
        public double OrbitCrossGridMargin { get; private set; } = 12;
        public double OrbitDiamondGridMargin { get; private set; } = 28;
        public double OrbitCircleGridMargin { get; private set; } = 28;
        /// <summary>
        /// Derives the orbit margins from the outer one: for 33 the cross margin is 33 / 2 - 4 =
        /// 12.5 and the diamond and circle margins are both 33 - 6 = 27; an outer margin under 8
        /// makes the cross margin negative.
        /// </summary>
        void UpdateOrbitMargins (double newOuterMargin) {
            double orbitCrossMargin = newOuterMargin / 2;

            OrbitCrossGridMargin = orbitCrossMargin - 4;
            OrbitDiamondGridMargin = OrbitCircleGridMargin = newOuterMargin - 6;
            }
        /// <summary>
        /// Default 66.0 and no callback, so it is independent of the outer margin and the orbit
        /// margins.
        /// </summary>
        public static readonly DependencyProperty InnerChildCircleMarginProperty =
            DependencyProperty.Register(nameof (InnerChildCircleMargin), typeof(double), typeof(ProgressCircle), new PropertyMetadata (66.0));
        public double InnerChildCircleMargin {
            get => (double) GetValue (InnerChildCircleMarginProperty);
            set => SetValue (InnerChildCircleMarginProperty, value);
            }
        public static readonly DependencyProperty TwoEllipseModeProperty =
            DependencyProperty.Register(nameof (TwoEllipseMode), typeof(bool), typeof(ProgressCircle), new PropertyMetadata (false));
        public bool TwoEllipseMode {
            get => (bool) GetValue (TwoEllipseModeProperty);
            set => SetValue (TwoEllipseModeProperty, value);
            }
        /// <summary>
        /// Rebuilds the path geometry for the new diameter; the direct cast holds because the
        /// property is registered as double.
        /// </summary>
        static void OnIndterminateCircleSizeChanged (DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is not ProgressCircle progressCircle)
                return;

            progressCircle.CalculateIndeterminateGradientPathData ((double) e.NewValue);
            }
        /// <summary>
        /// Default diameter 218.0, used by the constructor for the first geometry.
        /// </summary>
        public static readonly DependencyProperty IndeterminateCircleSizeProperty =
            DependencyProperty.Register(nameof (IndeterminateCircleSize), typeof(double), typeof(ProgressCircle), new PropertyMetadata (218.0, new PropertyChangedCallback(OnIndterminateCircleSizeChanged)));
        public double IndeterminateCircleSize {
            get => (double) GetValue (IndeterminateCircleSizeProperty);
            set => SetValue (IndeterminateCircleSizeProperty, value);
            }
        public Geometry IndeterminateGradientPathData { get; private set; }

        public ProgressCircle () {
            InitializeComponent ();

            // Set after InitializeComponent, because LayoutRoot only exists once the XAML is
            // loaded.
            LayoutRoot.DataContext = this;

            // Property callbacks don't run for default values, so the geometry for the default 218
            // is built here; without this call IndeterminateGradientPathData stays null until the
            // size changes.
            CalculateIndeterminateGradientPathData(IndeterminateCircleSize);
            }

        /// <summary>
        /// Sends AnimationStopRotation to each orbit grid, cross first; the null-conditional calls
        /// skip a grid that doesn't exist yet.
        /// </summary>
        void AnyAnimationFadeOutStoryboard_Completed (object sender, EventArgs e) {
            OrbitCrossGrid?.RaiseEvent (new RoutedEventArgs (AnimationStopRotationEvent));
            OrbitDiamondGrid?.RaiseEvent (new RoutedEventArgs (AnimationStopRotationEvent));
            OrbitCircleGrid?.RaiseEvent (new RoutedEventArgs (AnimationStopRotationEvent));
            }

        /// <summary>
        /// Builds a full circle as two clockwise half-arcs from the left midpoint to the right one
        /// and back; for 218 the radius is 109, giving "M 0,109 A 109,109 0 0 1 218,109 A 109,109 0
        /// 0 1 0,109".
        /// </summary>
        void CalculateIndeterminateGradientPathData (double newDiameter) {
            double newRadius = newDiameter / 2;
            // Invariant formatting keeps '.' as the decimal separator, since a culture comma would
            // mix with the commas that separate path coordinates.
            IndeterminateGradientPathData = Geometry.Parse(FormattableString.Invariant($"M 0,{newRadius} A {newRadius},{newRadius} 0 0 1 {newDiameter},{newRadius} A {newRadius},{newRadius} 0 0 1 0,{newRadius}"));
            }
        }
    }
