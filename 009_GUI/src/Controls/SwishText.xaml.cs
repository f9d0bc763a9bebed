/*
 * A text control whose drawing is done by an inner shape, SwishTextShapeCtrl; this class only
 * holds the settings that shape reads. Five dependency properties carry the text, brush,
 * alignment, a same-colour flag and font size, with defaults of null, black, left, false and 45.
 * The constructor points the shape's DataContext at this control, so the XAML bindings inside
 * resolve against these properties. It also hands the shape a Typeface built from this control's
 * font settings.
 */
using GUI.Shapes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GUI.Controls;

public partial class SwishText : UserControl
{
    /// <summary>
    /// Starts as null, so the shape has no text to draw until a value is set.
    /// </summary>
    public static readonly DependencyProperty SwishedTextProperty =
        DependencyProperty.Register(nameof(SwishedText),
            typeof(string),
            typeof(SwishText),
            new PropertyMetadata(null));

    public static readonly DependencyProperty SwishColourProperty =
        DependencyProperty.Register(nameof(SwishColour),
            typeof(Brush),
            typeof(SwishText),
            new PropertyMetadata(Brushes.Black));

    public static readonly DependencyProperty SwishTextAlignmentProperty =
        DependencyProperty.Register(nameof(SwishTextAlignment), typeof(TextAlignment), typeof(SwishText),
            new PropertyMetadata(TextAlignment.Left));

    public static readonly DependencyProperty IsSwishedTextSameColourProperty =
        DependencyProperty.Register(nameof(IsSwishedTextSameColour), 
            typeof(bool),
            typeof(SwishText),
            new PropertyMetadata(false));

    public static readonly DependencyProperty SwishTextFontSizeProperty =
        DependencyProperty.Register(nameof(SwishTextFontSize),
            typeof(double),
            typeof(SwishText),
            new PropertyMetadata(45.0));
    
    public string SwishedText
    {
        get => (string)GetValue(SwishedTextProperty);
        set
        {
            SetValue(SwishedTextProperty, value);
            // Asks the shape to redraw straight away. This runs only when code assigns through
            // this wrapper; bindings, styles and XAML write through SetValue directly and skip it.
            SwishTextShapeCtrl.InvalidateVisual();
        }
    }

    public Brush SwishColour
    {
        get => (Brush)GetValue(SwishColourProperty);
        set => SetValue(SwishColourProperty, value);
    }

    public TextAlignment SwishTextAlignment
    {
        get => (TextAlignment)GetValue(SwishTextAlignmentProperty);
        set => SetValue(SwishTextAlignmentProperty, value);
    }

    public bool IsSwishedTextSameColour
    {
        get => (bool)GetValue(IsSwishedTextSameColourProperty);
        set => SetValue(IsSwishedTextSameColourProperty, value);
    }

    public double SwishTextFontSize
    {
        get => (double)GetValue(SwishTextFontSizeProperty);
        set => SetValue(SwishTextFontSizeProperty, value);
    }

    public SwishText()
    {
        InitializeComponent();
        // Only the inner shape gets this DataContext, so the control's own DataContext is still
        // inherited from its parent for bindings set on it by callers.
        SwishTextShapeCtrl.DataContext = this;
        // The typeface is built once, from the font values the control has at construction. Later
        // font changes on this control do not reach the shape.
        SwishTextShapeCtrl.Typeface = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
    }
}
