/*
 * Defines a reusable button control that wraps an inner element named Button from its XAML and
 * exposes styling, text, icon, narration and command settings as dependency properties. The
 * constructor makes that inner element's DataContext this control, so the element's bindings that
 * name no explicit source resolve against these properties. Each CLR wrapper compares the new
 * value with the current one, writes it with SetValue, and then raises PropertyChanged for that
 * name. Unless HasCustomCornerRadius is true, CornerRadius is kept at half the control's height.
 * That value is recomputed at construction, on every size change and whenever the flag changes.
 * Clicks on the inner button are re-raised as ButtonClicked, and on Loaded the Text is handed to
 * the narrator behaviour when NarratorAutoSet is true.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Utilizr.WPF;
using Utilizr.WPF.Attached;

namespace GUI.Controls
{
    /// <summary>
    /// Interaction logic for AppButton.xaml
    /// </summary>
    public partial class AppButton : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        #region Events

        /// <summary>
        /// Raised once for each Click of the inner button, with this AppButton as the sender rather
        /// than the inner element; see OnButtonClicked.
        /// </summary>
        public event EventHandler ButtonClicked;

        #endregion Events

        #region HasCustomCornerRadius

        /// <summary>
        /// When false (the default), CornerRadius is derived from the control's height. When true,
        /// RecalculateCornerRadius returns at once, so whatever CornerRadius holds stays until it
        /// is set explicitly. The change callback runs for every change of value, including changes
        /// made by XAML or bindings that do not go through the CLR setter.
        /// </summary>
        public static readonly DependencyProperty HasCustomCornerRadiusProperty =
            DependencyProperty.Register(
                nameof(HasCustomCornerRadius),
                typeof(bool),
                typeof(AppButton),
                new PropertyMetadata(false, OnHasCustomCornerRadiusChanged));

        /// <summary>
        /// The dependency property system calls this with d as the instance whose flag changed, and
        /// the type check guards the cast. Switching the flag to false recomputes the radius
        /// immediately. Switching it to true leaves the last automatic radius in place as the
        /// current value.
        /// </summary>
        private static void OnHasCustomCornerRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not AppButton appButton) return;
            RecalculateCornerRadius(appButton);
        }

        /// <summary>
        /// Like every wrapper in this class, it skips both the write and the notification when the
        /// value is unchanged. SetValue runs the change callback synchronously, so the radius is
        /// already recalculated by the time PropertyChanged fires.
        /// </summary>
        public bool HasCustomCornerRadius
        {
            get => (bool)GetValue(HasCustomCornerRadiusProperty);
            set
            {
                if (HasCustomCornerRadius == value) return;
                SetValue(HasCustomCornerRadiusProperty, value);
                OnPropertyChanged(nameof(HasCustomCornerRadius));
            }
        }

        #endregion HasCustomCornerRadius

        #region Command

        /// <summary>Identifies the Command dependency property.</summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(
                nameof(Command),
                typeof(ICommand),
                typeof(AppButton),
                new PropertyMetadata(null));

        /// <summary>
        /// Compared with the static object.Equals. For a command type that does not override
        /// Equals, this is reference equality, so assigning the same instance again writes nothing
        /// and raises nothing.
        /// </summary>
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set
            {
                if (Equals(Command, value)) return;
                SetValue(CommandProperty, value);
                OnPropertyChanged(nameof(Command));
            }
        }

        #endregion Command

        #region CommandParameter

        /// <summary>Identifies the CommandParameter dependency property.</summary>
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register(
                nameof(CommandParameter),
                typeof(object),
                typeof(AppButton),
                new PropertyMetadata(null));

        /// <summary>
        /// Accepts any object or null. Two nulls, or a value that is equal to the current one by
        /// its own Equals override, count as no change.
        /// </summary>
        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set
            {
                if (Equals(CommandParameter, value)) return;
                SetValue(CommandParameterProperty, value);
                OnPropertyChanged(nameof(CommandParameter));
            }
        }

        #endregion CommandParameter

        #region CornerRadius

        /// <summary>
        /// Defaults to a zero radius on every corner. The constructor overwrites that at once with
        /// the automatic value from RecalculateCornerRadius.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(
                nameof(CornerRadius),
                typeof(CornerRadius),
                typeof(AppButton),
                new PropertyMetadata(default(CornerRadius)));

        /// <summary>
        /// Assigning here sets a local value, but RecalculateCornerRadius uses SetCurrentValue,
        /// which replaces the effective value. While HasCustomCornerRadius is false, a radius
        /// assigned here is therefore overwritten on the next size change.
        /// </summary>
        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set
            {
                if (CornerRadius == value) return;
                SetValue(CornerRadiusProperty, value);
                OnPropertyChanged(nameof(CornerRadius));
            }
        }

        #endregion CornerRadius

        #region ButtonImageType

        /// <summary>
        /// Enum setting that defaults to ButtonImageType.SVG; this class only stores it and reports
        /// its changes.
        /// </summary>
        public static readonly DependencyProperty ButtonImageTypeProperty =
            DependencyProperty.Register(
                nameof(ButtonImageType),
                typeof(ButtonImageType),
                typeof(AppButton),
                new PropertyMetadata(ButtonImageType.SVG));

        public ButtonImageType ButtonImageType
        {
            get => (ButtonImageType)GetValue(ButtonImageTypeProperty);
            set
            {
                if (ButtonImageType == value) return;
                SetValue(ButtonImageTypeProperty, value);
                OnPropertyChanged(nameof(ButtonImageType));
            }
        }

        #endregion ButtonImageType

        #region AutomationPeer

        /// <summary>
        /// Hands UI Automation clients, such as screen readers, an AppButtonAutomationPeer for this
        /// control instead of the default peer a UserControl would create.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new AppButtonAutomationPeer(this);
        }

        #endregion AutomationPeer

        #region DropShadow

        /// <summary>
        /// Shadow colour, transparent by default. HasDropShadow is a separate flag, and nothing in
        /// this class ties the two together.
        /// </summary>
        public static readonly DependencyProperty DropShadowProperty =
            DependencyProperty.Register(
                nameof(DropShadow),
                typeof(Color),
                typeof(AppButton),
                new PropertyMetadata(Colors.Transparent));

        /// <summary>
        /// Color is a value type, so a newly built Color with the same channel values counts as
        /// unchanged and raises nothing.
        /// </summary>
        public Color DropShadow
        {
            get => (Color)GetValue(DropShadowProperty);
            set
            {
                if (Color.Equals(DropShadow, value)) return;
                SetValue(DropShadowProperty, value);
                OnPropertyChanged(nameof(DropShadow));
            }
        }

        #endregion DropShadow

        #region ButtonBackground

        /// <summary>
        /// The default brush is created once, when the property is registered. Every AppButton
        /// without its own value shares that one instance, a SolidColorBrush with a default Color,
        /// which renders transparent.
        /// </summary>
        public static readonly DependencyProperty ButtonBackgroundProperty =
            DependencyProperty.Register(
                nameof(ButtonBackground),
                typeof(Brush),
                typeof(AppButton),
                new PropertyMetadata(new SolidColorBrush()));

        /// <summary>
        /// Brushes are dependency objects, whose Equals is reference equality. A different brush
        /// instance with the same colour is therefore still written and still raises
        /// PropertyChanged.
        /// </summary>
        public Brush ButtonBackground
        {
            get => (Brush)GetValue(ButtonBackgroundProperty);
            set
            {
                if (Equals(ButtonBackground, value)) return;
                SetValue(ButtonBackgroundProperty, value);
                OnPropertyChanged(nameof(ButtonBackground));
            }
        }

        #endregion ButtonBackground

        #region ButtonBackgroundDisabled

        /// <summary>
        /// Shares the same kind of transparent registration-time default as ButtonBackground, kept
        /// as a separate brush for the disabled state.
        /// </summary>
        public static readonly DependencyProperty ButtonBackgroundDisabledProperty =
            DependencyProperty.Register(
                nameof(ButtonBackgroundDisabled),
                typeof(Brush),
                typeof(AppButton),
                new PropertyMetadata(new SolidColorBrush()));

        /// <summary>
        /// Same reference-equality check as ButtonBackground.
        /// </summary>
        public Brush ButtonBackgroundDisabled
        {
            get => (Brush)GetValue(ButtonBackgroundDisabledProperty);
            set
            {
                if (Equals(ButtonBackgroundDisabled, value)) return;
                SetValue(ButtonBackgroundDisabledProperty, value);
                OnPropertyChanged(nameof(ButtonBackgroundDisabled));
            }
        }

        #endregion ButtonBackgroundDisabled

        #region ForegroundDisabled

        /// <summary>
        /// Transparent shared default, like the other disabled-state brush.
        /// </summary>
        public static readonly DependencyProperty ForegroundDisabledProperty =
            DependencyProperty.Register(
                nameof(ForegroundDisabled),
                typeof(Brush),
                typeof(AppButton),
                new PropertyMetadata(new SolidColorBrush()));

        public Brush ForegroundDisabled
        {
            get => (Brush)GetValue(ForegroundDisabledProperty);
            set
            {
                if (Equals(ForegroundDisabled, value)) return;
                SetValue(ForegroundDisabledProperty, value);
                OnPropertyChanged(nameof(ForegroundDisabled));
            }
        }

        #endregion ForegroundDisabled

        #region HasDropShadow

        /// <summary>
        /// Off by default; the colour it pairs with is DropShadow.
        /// </summary>
        public static readonly DependencyProperty HasDropShadowProperty =
            DependencyProperty.Register(
                nameof(HasDropShadow),
                typeof(bool),
                typeof(AppButton),
                new PropertyMetadata(false));

        public bool HasDropShadow
        {
            get => (bool)GetValue(HasDropShadowProperty);
            set
            {
                if (HasDropShadow == value) return;
                SetValue(HasDropShadowProperty, value);
                OnPropertyChanged(nameof(HasDropShadow));
            }
        }

        #endregion HasDropShadow

        #region HasFocusBorder

        /// <summary>
        /// Apart from the nullable NarratorAutoSet, this is the only switch in the class whose
        /// default is on.
        /// </summary>
        public static readonly DependencyProperty HasFocusBorderProperty =
            DependencyProperty.Register(
                nameof(HasFocusBorder),
                typeof(bool),
                typeof(AppButton),
                new PropertyMetadata(true));

        public bool HasFocusBorder
        {
            get => (bool)GetValue(HasFocusBorderProperty);
            set
            {
                if (HasFocusBorder == value) return;
                SetValue(HasFocusBorderProperty, value);
                OnPropertyChanged(nameof(HasFocusBorder));
            }
        }

        #endregion HasFocusBorder

        #region UseMouseOverColour

        /// <summary>
        /// Off by default; paired with MouseOverColour, which holds the brush.
        /// </summary>
        public static readonly DependencyProperty UseMouseOverColourProperty =
            DependencyProperty.Register(
                nameof(UseMouseOverColour),
                typeof(bool),
                typeof(AppButton),
                new PropertyMetadata(false));

        public bool UseMouseOverColour
        {
            get => (bool)GetValue(UseMouseOverColourProperty);
            set
            {
                if (UseMouseOverColour == value) return;
                SetValue(UseMouseOverColourProperty, value);
                OnPropertyChanged(nameof(UseMouseOverColour));
            }
        }

        #endregion UseMouseOverColour

        #region MouseOverColour

        /// <summary>
        /// Transparent shared default brush, like ButtonBackground, compared by reference in the
        /// setter.
        /// </summary>
        public static readonly DependencyProperty MouseOverColourProperty =
            DependencyProperty.Register(
                nameof(MouseOverColour),
                typeof(Brush),
                typeof(AppButton),
                new PropertyMetadata(new SolidColorBrush()));

        public Brush MouseOverColour
        {
            get => (Brush)GetValue(MouseOverColourProperty);
            set
            {
                if (Equals(MouseOverColour, value)) return;
                SetValue(MouseOverColourProperty, value);
                OnPropertyChanged(nameof(MouseOverColour));
            }
        }

        #endregion MouseOverColour

        #region IsLeftIconAnimated

        /// <summary>
        /// Off by default; its size is held separately in LeftIconAnimatedWidth and
        /// LeftIconAnimatedHeight.
        /// </summary>
        public static readonly DependencyProperty IsLeftIconAnimatedProperty =
            DependencyProperty.Register(
                nameof(IsLeftIconAnimated),
                typeof(bool),
                typeof(AppButton),
                new PropertyMetadata(false));

        public bool IsLeftIconAnimated
        {
            get => (bool)GetValue(IsLeftIconAnimatedProperty);
            set
            {
                if (IsLeftIconAnimated == value) return;
                SetValue(IsLeftIconAnimatedProperty, value);
                OnPropertyChanged(nameof(IsLeftIconAnimated));
            }
        }

        #endregion IsLeftIconAnimated

        #region LeftIconAnimatedWidth

        /// <summary>
        /// Defaults to 16, unlike the non-animated icon sizes, which default to 0.
        /// </summary>
        public static readonly DependencyProperty LeftIconAnimatedWidthProperty =
            DependencyProperty.Register(
                nameof(LeftIconAnimatedWidth),
                typeof(double),
                typeof(AppButton),
                new PropertyMetadata(16d));

        /// <summary>
        /// Compared with ==. NaN never equals itself, so assigning double.NaN writes and notifies
        /// on every assignment; the same holds for every double property here.
        /// </summary>
        public double LeftIconAnimatedWidth
        {
            get => (double)GetValue(LeftIconAnimatedWidthProperty);
            set
            {
                if (LeftIconAnimatedWidth == value) return;
                SetValue(LeftIconAnimatedWidthProperty, value);
                OnPropertyChanged(nameof(LeftIconAnimatedWidth));
            }
        }

        #endregion LeftIconAnimatedWidth

        #region LeftIconAnimatedHeight

        /// <summary>
        /// Defaults to 16, so the animated left icon starts as a 16 by 16 square.
        /// </summary>
        public static readonly DependencyProperty LeftIconAnimatedHeightProperty =
            DependencyProperty.Register(
                nameof(LeftIconAnimatedHeight),
                typeof(double),
                typeof(AppButton),
                new PropertyMetadata(16d));

        public double LeftIconAnimatedHeight
        {
            get => (double)GetValue(LeftIconAnimatedHeightProperty);
            set
            {
                if (LeftIconAnimatedHeight == value) return;
                SetValue(LeftIconAnimatedHeightProperty, value);
                OnPropertyChanged(nameof(LeftIconAnimatedHeight));
            }
        }

        #endregion LeftIconAnimatedHeight

        #region IsRightIconAnimated

        /// <summary>
        /// Right-hand counterpart of IsLeftIconAnimated, also off by default.
        /// </summary>
        public static readonly DependencyProperty IsRightIconAnimatedProperty =
            DependencyProperty.Register(
                nameof(IsRightIconAnimated),
                typeof(bool),
                typeof(AppButton),
                new PropertyMetadata(false));

        public bool IsRightIconAnimated
        {
            get => (bool)GetValue(IsRightIconAnimatedProperty);
            set
            {
                if (IsRightIconAnimated == value) return;
                SetValue(IsRightIconAnimatedProperty, value);
                OnPropertyChanged(nameof(IsRightIconAnimated));
            }
        }

        #endregion IsRightIconAnimated

        #region RightIconAnimatedWidth

        /// <summary>
        /// Defaults to 16, matching the left animated icon.
        /// </summary>
        public static readonly DependencyProperty RightIconAnimatedWidthProperty =
            DependencyProperty.Register(
                nameof(RightIconAnimatedWidth),
                typeof(double),
                typeof(AppButton),
                new PropertyMetadata(16d));

        public double RightIconAnimatedWidth
        {
            get => (double)GetValue(RightIconAnimatedWidthProperty);
            set
            {
                if (RightIconAnimatedWidth == value) return;
                SetValue(RightIconAnimatedWidthProperty, value);
                OnPropertyChanged(nameof(RightIconAnimatedWidth));
            }
        }

        #endregion RightIconAnimatedWidth

        #region RightIconAnimatedHeight

        /// <summary>
        /// Defaults to 16, so the animated right icon also starts as a 16 by 16 square.
        /// </summary>
        public static readonly DependencyProperty RightIconAnimatedHeightProperty =
            DependencyProperty.Register(
                nameof(RightIconAnimatedHeight),
                typeof(double),
                typeof(AppButton),
                new PropertyMetadata(16d));

        public double RightIconAnimatedHeight
        {
            get => (double)GetValue(RightIconAnimatedHeightProperty);
            set
            {
                if (RightIconAnimatedHeight == value) return;
                SetValue(RightIconAnimatedHeightProperty, value);
                OnPropertyChanged(nameof(RightIconAnimatedHeight));
            }
        }

        #endregion RightIconAnimatedHeight

        #region ButtonBorderBrush

        /// <summary>
        /// Unlike the other brushes, this one defaults to null rather than to a shared transparent
        /// brush.
        /// </summary>
        public static readonly DependencyProperty ButtonBorderBrushProperty =
            DependencyProperty.Register(
                nameof(ButtonBorderBrush),
                typeof(Brush),
                typeof(AppButton),
                new PropertyMetadata(default(Brush)));

        public Brush ButtonBorderBrush
        {
            get => (Brush)GetValue(ButtonBorderBrushProperty);
            set
            {
                if (Equals(ButtonBorderBrush, value)) return;
                SetValue(ButtonBorderBrushProperty, value);
                OnPropertyChanged(nameof(ButtonBorderBrush));
            }
        }

        #endregion ButtonBorderBrush

        #region Text

        /// <summary>
        /// Defaults to null. The Loaded handler reads it to decide whether to set the narrator
        /// description.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
                nameof(Text),
                typeof(string),
                typeof(AppButton),
                new PropertyMetadata(default(string?)));

        /// <summary>
        /// Compared ordinally, so strings that differ only in letter case count as different and
        /// are written.
        /// </summary>
        public string? Text
        {
            get => (string?)GetValue(TextProperty);
            set
            {
                if (string.Equals(Text, value, StringComparison.Ordinal)) return;
                SetValue(TextProperty, value);
                OnPropertyChanged(nameof(Text));
            }
        }

        #endregion Text

        #region NarratorAutoSet

        /// <summary>
        /// Registered as a nullable bool with a default of true. The Loaded handler checks for true
        /// exactly, so both null and false stop the automatic narrator description.
        /// </summary>
        public static readonly DependencyProperty NarratorAutoSetProperty =
            DependencyProperty.Register(
                nameof(NarratorAutoSet),
                typeof(bool?),
                typeof(AppButton),
                new PropertyMetadata(true));

        public bool? NarratorAutoSet
        {
            get => (bool?)GetValue(NarratorAutoSetProperty);
            set
            {
                if (bool.Equals(NarratorAutoSet, value)) return;
                SetValue(NarratorAutoSetProperty, value);
                OnPropertyChanged(nameof(NarratorAutoSet));
            }
        }

        #endregion NarratorAutoSet

        #region TextWrapping

        /// <summary>
        /// Defaults to NoWrap, so text stays on one line unless this is changed.
        /// </summary>
        public static readonly DependencyProperty TextWrappingProperty =
            DependencyProperty.Register(
                nameof(TextWrapping),
                typeof(TextWrapping),
                typeof(AppButton),
                new PropertyMetadata(TextWrapping.NoWrap));

        public TextWrapping TextWrapping
        {
            get => (TextWrapping)GetValue(TextWrappingProperty);
            set
            {
                if (TextWrapping == value) return;
                SetValue(TextWrappingProperty, value);
                OnPropertyChanged(nameof(TextWrapping));
            }
        }

        #endregion TextWrapping

        #region TextTrimming

        /// <summary>
        /// Defaults to None, so text that overflows is not shortened with an ellipsis.
        /// </summary>
        public static readonly DependencyProperty TextTrimmingProperty =
            DependencyProperty.Register(
                nameof(TextTrimming),
                typeof(TextTrimming),
                typeof(AppButton),
                new PropertyMetadata(TextTrimming.None));

        public TextTrimming TextTrimming
        {
            get => (TextTrimming)GetValue(TextTrimmingProperty);
            set
            {
                if (TextTrimming == value) return;
                SetValue(TextTrimmingProperty, value);
                OnPropertyChanged(nameof(TextTrimming));
            }
        }

        #endregion TextTrimming

        #region TextMargin

        /// <summary>
        /// Default margin is 10 on the left and right and 5 on the top and bottom.
        /// </summary>
        public static readonly DependencyProperty TextMarginProperty =
            DependencyProperty.Register(
                nameof(TextMargin),
                typeof(Thickness),
                typeof(AppButton),
                new PropertyMetadata(new Thickness(10, 5, 10, 5)));

        public Thickness TextMargin
        {
            get => (Thickness)GetValue(TextMarginProperty);
            set
            {
                if (TextMargin == value) return;
                SetValue(TextMarginProperty, value);
                OnPropertyChanged(nameof(TextMargin));
            }
        }

        #endregion TextMargin

        #region TextDecorations

        /// <summary>
        /// Defaults to null; the setter compares collections by reference, not by their contents.
        /// </summary>
        public static readonly DependencyProperty TextDecorationsProperty =
            DependencyProperty.Register(
                nameof(TextDecorations),
                typeof(TextDecorationCollection),
                typeof(AppButton),
                new PropertyMetadata(default(TextDecorationCollection)));

        public TextDecorationCollection? TextDecorations
        {
            get => (TextDecorationCollection?)GetValue(TextDecorationsProperty);
            set
            {
                if (Equals(TextDecorations, value)) return;
                SetValue(TextDecorationsProperty, value);
                OnPropertyChanged(nameof(TextDecorations));
            }
        }

        #endregion TextDecorations

        #region IconLeft

        /// <summary>
        /// Defaults to null. Strings here are compared ordinally, as with Text.
        /// </summary>
        public static readonly DependencyProperty IconLeftProperty =
            DependencyProperty.Register(
                nameof(IconLeft),
                typeof(string),
                typeof(AppButton),
                new PropertyMetadata(default(string)));

        public string IconLeft
        {
            get => (string)GetValue(IconLeftProperty);
            set
            {
                if (string.Equals(IconLeft, value, StringComparison.Ordinal)) return;
                SetValue(IconLeftProperty, value);
                OnPropertyChanged(nameof(IconLeft));
            }
        }

        #endregion IconLeft

        #region IconLeftMargin

        /// <summary>
        /// Defaults to a zero margin on every side.
        /// </summary>
        public static readonly DependencyProperty IconLeftMarginProperty =
            DependencyProperty.Register(
                nameof(IconLeftMargin),
                typeof(Thickness),
                typeof(AppButton),
                new PropertyMetadata(default(Thickness)));

        public Thickness IconLeftMargin
        {
            get => (Thickness)GetValue(IconLeftMarginProperty);
            set
            {
                if (IconLeftMargin == value) return;
                SetValue(IconLeftMarginProperty, value);
                OnPropertyChanged(nameof(IconLeftMargin));
            }
        }

        #endregion IconLeftMargin

        #region IconLeftWidth

        /// <summary>
        /// Defaults to 0, in contrast with the 16 used for the animated icon sizes.
        /// </summary>
        public static readonly DependencyProperty IconLeftWidthProperty =
            DependencyProperty.Register(
                nameof(IconLeftWidth),
                typeof(double),
                typeof(AppButton),
                new PropertyMetadata(default(double)));

        public double IconLeftWidth
        {
            get => (double)GetValue(IconLeftWidthProperty);
            set
            {
                if (IconLeftWidth == value) return;
                SetValue(IconLeftWidthProperty, value);
                OnPropertyChanged(nameof(IconLeftWidth));
            }
        }

        #endregion IconLeftWidth

        #region IconLeftHeight

        public static readonly DependencyProperty IconLeftHeightProperty =
            DependencyProperty.Register(
                nameof(IconLeftHeight),
                typeof(double),
                typeof(AppButton),
                new PropertyMetadata(default(double)));

        public double IconLeftHeight
        {
            get => (double)GetValue(IconLeftHeightProperty);
            set
            {
                if (IconLeftHeight == value) return;
                SetValue(IconLeftHeightProperty, value);
                OnPropertyChanged(nameof(IconLeftHeight));
            }
        }

        #endregion IconLeftHeight

        #region IconRight

        /// <summary>
        /// Right-hand counterpart of IconLeft, also defaulting to null.
        /// </summary>
        public static readonly DependencyProperty IconRightProperty =
            DependencyProperty.Register(
                nameof(IconRight),
                typeof(string),
                typeof(AppButton),
                new PropertyMetadata(default(string)));

        public string IconRight
        {
            get => (string)GetValue(IconRightProperty);
            set
            {
                if (string.Equals(IconRight, value, StringComparison.Ordinal)) return;
                SetValue(IconRightProperty, value);
                OnPropertyChanged(nameof(IconRight));
            }
        }

        #endregion IconRight

        #region IconRightMargin

        /// <summary>
        /// Defaults to a zero margin on every side.
        /// </summary>
        public static readonly DependencyProperty IconRightMarginProperty =
            DependencyProperty.Register(
                nameof(IconRightMargin),
                typeof(Thickness),
                typeof(AppButton),
                new PropertyMetadata(default(Thickness)));

        public Thickness IconRightMargin
        {
            get => (Thickness)GetValue(IconRightMarginProperty);
            set
            {
                if (IconRightMargin == value) return;
                SetValue(IconRightMarginProperty, value);
                OnPropertyChanged(nameof(IconRightMargin));
            }
        }

        #endregion IconRightMargin

        #region IconRightWidth

        /// <summary>
        /// Defaults to 0, like IconLeftWidth.
        /// </summary>
        public static readonly DependencyProperty IconRightWidthProperty =
            DependencyProperty.Register(
                nameof(IconRightWidth),
                typeof(double),
                typeof(AppButton),
                new PropertyMetadata(default(double)));

        public double IconRightWidth
        {
            get => (double)GetValue(IconRightWidthProperty);
            set
            {
                if (IconRightWidth == value) return;
                SetValue(IconRightWidthProperty, value);
                OnPropertyChanged(nameof(IconRightWidth));
            }
        }

        #endregion IconRightWidth

        #region IconRightHeight

        public static readonly DependencyProperty IconRightHeightProperty =
            DependencyProperty.Register(
                nameof(IconRightHeight),
                typeof(double),
                typeof(AppButton),
                new PropertyMetadata(default(double)));

        public double IconRightHeight
        {
            get => (double)GetValue(IconRightHeightProperty);
            set
            {
                if (IconRightHeight == value) return;
                SetValue(IconRightHeightProperty, value);
                OnPropertyChanged(nameof(IconRightHeight));
            }
        }

        #endregion IconRightHeight

        #region KeyboardFocusBorderMargin

        /// <summary>
        /// The default of -4 on every side pushes the element 4 device-independent units beyond
        /// each edge of the space it is given.
        /// </summary>
        public static readonly DependencyProperty KeyboardFocusBorderMarginProperty =
            DependencyProperty.Register(
                nameof(KeyboardFocusBorderMargin),
                typeof(Thickness),
                typeof(AppButton),
                new PropertyMetadata(new Thickness(-4)));

        public Thickness KeyboardFocusBorderMargin
        {
            get => (Thickness)GetValue(KeyboardFocusBorderMarginProperty);
            set
            {
                if (KeyboardFocusBorderMargin == value) return;
                SetValue(KeyboardFocusBorderMarginProperty, value);
                OnPropertyChanged(nameof(KeyboardFocusBorderMargin));
            }
        }

        #endregion KeyboardFocusBorderMargin

        /// <summary>
        /// InitializeComponent must run first because it creates the inner Button element used on
        /// the next lines. Setting that element's DataContext to this makes its source-less
        /// bindings resolve against this control, while the control's own DataContext is still
        /// inherited from its parent.
        /// </summary>
        public AppButton()
        {
            InitializeComponent();
            Button.DataContext = this;
            
            // Before layout, ActualHeight is 0, so this first pass uses MinHeight/2. With
            // MinHeight at its default of 0, the radius starts at 0 until the first SizeChanged.
            RecalculateCornerRadius(this);

            // Keeps the rounding in step with the height; for example, a resize to a height of 40
            // sets the radius to 20. These lambdas capture this and are not detached, so they live
            // as long as the control does.
            SizeChanged += (s, e) => RecalculateCornerRadius(this);
            // Forwards the inner button's Click through OnButtonClicked, which makes this control,
            // not the inner element, the sender.
            Button.Click += (s, e) => OnButtonClicked();
            Loaded += AppButton_Loaded;
        }

        /// <summary>
        /// Runs on each Loaded event, including when the control is loaded again after being
        /// removed from a tree. It passes the Text current at that moment, so later changes to Text
        /// are not copied. An empty string is not null and is passed on as it is.
        /// </summary>
        private void AppButton_Loaded(object sender, RoutedEventArgs e)
        {
            if (Text != null && NarratorAutoSet == true)
            {
                UIElementNarratorBehaviour.SetNarratorDescription(this, Text);
            }
        }

        /// <summary>
        /// Static so the property-changed callback can call it. Only the height is used:
        /// ActualHeight 36 gives a radius of 18 on all four corners, which makes rounded ends
        /// whatever the width. When ActualHeight is 0 it falls back to MinHeight/2; for example,
        /// MinHeight 30 gives 15. SetCurrentValue changes the effective value without replacing the
        /// value source, so a binding or style setter on CornerRadius stays in place.
        /// </summary>
        private static void RecalculateCornerRadius(AppButton appButton)
        {
            if (appButton.HasCustomCornerRadius) return;
            double radius = appButton.ActualHeight > 0 ? appButton.ActualHeight / 2 : appButton.MinHeight / 2;
            appButton.SetCurrentValue(CornerRadiusProperty, new CornerRadius(radius));
        }

        #region Methods

        /// <summary>
        /// The params array lets a caller pass several names at once. Each name raises its own
        /// event in the order given, and an empty call raises nothing. Only the CLR setters call
        /// this, so values applied through the dependency property system by XAML, styles or
        /// bindings do not raise PropertyChanged.
        /// </summary>
        protected virtual void OnPropertyChanged(params string[] properties)
        {
            foreach (var prop in properties)
            {
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
            }
        }

        /// <summary>
        /// Creates a new EventArgs for each click and does nothing when no handler is attached.
        /// Because the method is virtual, a subclass can run its own steps before or after raising
        /// the event.
        /// </summary>
        protected virtual void OnButtonClicked()
        {
            ButtonClicked?.Invoke(this, new EventArgs());
        }

        #endregion Methods

        /// <summary>
        /// Raised only through OnPropertyChanged, which means only when a CLR setter actually
        /// changes its value.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

}
