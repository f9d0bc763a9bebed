/*
 * Declares a text shape whose Text may contain a markup character, together with brushes, a pen
 * and a shared geometry that the static constructor parses once. Layout removes every
 * MarkupCharacter from Text before measuring, so the reserved area matches the visible characters
 * only. Property changes go through InvalidateShape, which rebuilds fillPen from SwishFill,
 * requests a redraw and, for some properties, a new measure pass.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Utilizr.Logging;

namespace GUI.Shapes;

public class SwishTextShape : Shape
{
    /// <summary>
    /// This pen is rebuilt from SwishFill with thickness 1 on every property change that reaches
    /// InvalidateShape, so a pen assigned directly is replaced at the next such change.
    /// </summary>
    public Pen fillPen = new(Brushes.Black, 1);
    public const char DefaultSwitchCharacter = '§';
    /// <summary>
    /// This stays null if parsing in the static constructor fails, because that exception is logged
    /// and not rethrown.
    /// </summary>
    private static readonly Geometry _swishGeometry;
    private static readonly Point _zeroPoint;

    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register(ami.bol.Kg(), typeof(string), typeof(SwishTextShape), new PropertyMetadata(null, (d, e) => InvalidateShape(d, e, invalidateSize: true)));

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public static readonly DependencyProperty TextAlignmentProperty =
        DependencyProperty.Register(ami.bol.sC(), typeof(TextAlignment), typeof(SwishTextShape), new PropertyMetadata(TextAlignment.Left, (d, e) => InvalidateShape(d, e, invalidateSize: true)));

    public TextAlignment TextAlignment
    {
        get => (TextAlignment)GetValue(TextAlignmentProperty);
        set => SetValue(TextAlignmentProperty, value);
    }

    public static readonly DependencyProperty SwishFillProperty =
        DependencyProperty.Register(ami.bol.sF(), typeof(Brush), typeof(SwishTextShape), new PropertyMetadata(Brushes.Black, (d, e) => InvalidateShape(d, e)));

    public Brush SwishFill
    {
        get => (Brush)GetValue(SwishFillProperty);
        set
        {
            SetValue(SwishFillProperty, value);
        }
    }

    public static readonly DependencyProperty IsSwishedTextSameColourProperty =
        DependencyProperty.Register(ami.bol.sf(), typeof(bool), typeof(SwishTextShape), new PropertyMetadata(false, (d, e) => InvalidateShape(d, e)));

    public bool IsSwishedTextSameColour
    {
        get => (bool)GetValue(IsSwishedTextSameColourProperty);
        set => SetValue(IsSwishedTextSameColourProperty, value);
    }

    public static readonly DependencyProperty MarkupCharacterProperty =
        DependencyProperty.Register(ami.bol.sG(), typeof(char), typeof(SwishTextShape), new PropertyMetadata(DefaultSwitchCharacter));

    public char MarkupCharacter
    {
        get => (char)GetValue(MarkupCharacterProperty);
        set => SetValue(MarkupCharacterProperty, value);
    }

    public static readonly DependencyProperty TypefaceProperty = DependencyProperty.Register(ami.bol.se(), typeof(Typeface), typeof(SwishTextShape), new PropertyMetadata(null,
        (d, e) => InvalidateShape(d, e, invalidateSize: true)
    ));

    public Typeface Typeface
    {
        get => (Typeface)GetValue(TypefaceProperty);
        set => SetValue(TypefaceProperty, value);
    }

    public static readonly DependencyProperty TextBrushProperty = DependencyProperty.Register(ami.bol.sg(), typeof(Brush), typeof(SwishTextShape), new PropertyMetadata(new SolidColorBrush(Colors.Black),
        (d, e) => InvalidateShape(d, e)
    ));

    public Brush TextBrush
    {
        get => (Brush)GetValue(TextBrushProperty);
        set => SetValue(TextBrushProperty, value);
    }

    public static readonly DependencyProperty TextFontSizeProperty = DependencyProperty.Register(ami.bol.sb(), typeof(double), typeof(SwishTextShape), new PropertyMetadata(45.0,
        (d, e) => InvalidateShape(d, e)
    ));

    public double TextFontSize
    {
        get => (double)GetValue(TextFontSizeProperty);
        set => SetValue(TextFontSizeProperty, value);
    }

    private static void InvalidateShape(DependencyObject d, DependencyPropertyChangedEventArgs e, bool invalidateSize = false)
    {
        // Any sender that is not a SwishTextShape is ignored.
        if (d is not SwishTextShape s)
            return;

        // The pen is recreated on every invalidating change, not only SwishFill changes, which
        // keeps it in step with the brush without a separate callback.
        s.fillPen = new Pen(s.SwishFill, 1);

        if (invalidateSize)
            s.InvalidateMeasure();

        s.InvalidateVisual();
    }

    /// <inheritdoc cref="Shape.DefiningGeometry"/>
    protected override Geometry DefiningGeometry
    {
        get
        {
            var text = GenerateFormattedText(Text);
            // Sizing uses the text with the markup removed: "Scan §now§ daily" is measured as
            // "Scan now daily".
            return new RectangleGeometry(new Rect(0, 0, text.Width, text.Height));
        }
    }

    static SwishTextShape()
    {
        // A parse failure is logged instead of escaping the static constructor, where an exception
        // would make the whole type fail to initialise.
        try
        {
            _swishGeometry = Geometry.Parse(ami.bol.sH());
            _zeroPoint = new Point(0, 0);
        }
        catch (Exception ex)
        {
            Log.Exception(ami.bol.sh(), ex);
        }
    }

    private FormattedText GenerateFormattedText(string text)
    {
        // Replace removes every occurrence of the markup character, paired or not, and null text
        // becomes an empty string.
        var g = new FormattedText(

            (text?.Replace(MarkupCharacter.ToString(), string.Empty)) ?? string.Empty,
            CultureInfo.CurrentCulture,
            FlowDirection.LeftToRight,
            Typeface,
            TextFontSize,
            TextBrush, 1);

        g.TextAlignment = TextAlignment;

        // The text wraps only when an explicit Width is set, because an automatic width leaves
        // Width as NaN.
        if (!double.IsNaN(Width))
            g.MaxTextWidth = Width;

        return g;
    }
}
