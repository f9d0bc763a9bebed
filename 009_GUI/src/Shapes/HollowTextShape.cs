/*
 * Draws a string as WPF text plus an outlined copy of it. The plain text is drawn in TextFill,
 * then its glyph outline, shifted by TextStrokeOffset, is filled with TextFill and stroked with
 * TextStroke. Every dependency property change goes through InvalidateShape, which requests a
 * redraw and, for some properties, a new measure pass. DefiningGeometry and OnRender both build
 * their text through GenerateFormattedText, so the measured size and the drawn text use the same
 * font, alignment and wrap width.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Utilizr.Logging;

namespace GUI.Shapes;

public class HollowTextShape : Shape
{
    /// <summary>
    /// Point is a struct, so OnRender copies it into textPoint and changes X on the copy, and this
    /// shared value stays (0,0).
    /// </summary>
    private static readonly Point _zeroPoint = new(0, 0);

    public static readonly DependencyProperty TextProperty = DependencyProperty.Register(ami.bol.Kg(), typeof(string), typeof(HollowTextShape), new PropertyMetadata(null,
        (d, e) => InvalidateShape(d, e, invalidateSize: true)
    ));

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public static readonly DependencyProperty TextFontSizeProperty = DependencyProperty.Register(ami.bol.sb(), typeof(double), typeof(HollowTextShape), new PropertyMetadata(14.0,
        (d, e) => InvalidateShape(d, e, invalidateSize: true)
    ));

    public double TextFontSize
    {
        get => (double)GetValue(TextFontSizeProperty);
        set => SetValue(TextFontSizeProperty, value);
    }

    public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register(ami.bol.sC(), typeof(TextAlignment), typeof(HollowTextShape), new PropertyMetadata(TextAlignment.Left,
        (d, e) => InvalidateShape(d, e, invalidateSize: true)
    ));

    public TextAlignment TextAlignment
    {
        get => (TextAlignment)GetValue(TextAlignmentProperty);
        set => SetValue(TextAlignmentProperty, value);
    }

    public static readonly DependencyProperty TextFillProperty = DependencyProperty.Register(ami.bol.sc(), typeof(Brush), typeof(HollowTextShape), new PropertyMetadata(Brushes.Transparent,
        (d, e) => InvalidateShape(d, e)
    ));

    public Brush TextFill
    {
        get => (Brush)GetValue(TextFillProperty);
        set => SetValue(TextFillProperty, value);
    }

    public static readonly DependencyProperty TextStrokeProperty = DependencyProperty.Register(ami.bol.sD(), typeof(Brush), typeof(HollowTextShape), new PropertyMetadata(Brushes.Black,
        (d, e) => InvalidateShape(d, e)
    ));

    public Brush TextStroke
    {
        get => (Brush)GetValue(TextStrokeProperty);
        set => SetValue(TextStrokeProperty, value);
    }

    public static readonly DependencyProperty TextStrokeThicknessProperty = DependencyProperty.Register(ami.bol.sd(), typeof(double), typeof(HollowTextShape), new PropertyMetadata(1.0,
        (d, e) => InvalidateShape(d, e, invalidateSize: true)
    ));

    public double TextStrokeThickness
    {
        get => (double)GetValue(TextStrokeThicknessProperty);
        set => SetValue(TextStrokeThicknessProperty, value);
    }

    public static readonly DependencyProperty TextStrokeOffsetProperty = DependencyProperty.Register(ami.bol.sE(), typeof(Point), typeof(HollowTextShape), new PropertyMetadata(new Point(0, 0),
        (d, e) => InvalidateShape(d, e, invalidateSize: true)
    ));

    public Point TextStrokeOffset
    {
        get => (Point)GetValue(TextStrokeOffsetProperty);
        set => SetValue(TextStrokeOffsetProperty, value);
    }

    public static readonly DependencyProperty TypefaceProperty = DependencyProperty.Register(ami.bol.se(), typeof(Typeface), typeof(HollowTextShape), new PropertyMetadata(null,
        (d, e) => InvalidateShape(d, e, invalidateSize: true)
    ));

    public Typeface Typeface
    {
        get => (Typeface)GetValue(TypefaceProperty);
        set => SetValue(TypefaceProperty, value);
    }

    /// <summary>
    /// The text, font size, alignment, stroke thickness, stroke offset and typeface callbacks pass
    /// invalidateSize and so trigger a new measure pass; the two brush properties only request a
    /// redraw.
    /// </summary>
    private static void InvalidateShape(DependencyObject d, DependencyPropertyChangedEventArgs e, bool invalidateSize = false)
    {
        // The callbacks are shared static lambdas, so the sender is checked first and any object
        // that is not a HollowTextShape is ignored.
        if (d is not HollowTextShape s)
            return;

        if (invalidateSize)
            s.InvalidateMeasure();

        s.InvalidateVisual();
    }

    /// <inheritdoc cref="Shape.DefiningGeometry"/>
    protected override Geometry DefiningGeometry
    {
        get
        {
            // Without a typeface no FormattedText is built and the shape measures as empty;
            // otherwise the geometry is a plain rectangle the size of the laid-out text, which
            // sets the element's size rather than what is drawn.
            if (Typeface == null)
                return Geometry.Empty;

            var text = GenerateFormattedText(Text);
            return new RectangleGeometry(new Rect(0, 0, text.Width, text.Height));
        }
    }

    /// <inheritdoc cref="Shape.OnRender(DrawingContext)"/>
    protected override void OnRender(DrawingContext drawingContext)
    {
        if (Text == null)
            return;

        try
        {
            var text = GenerateFormattedText(Text);
            var textPoint = _zeroPoint;

            // Only Center is offset by hand. For an ActualWidth of 200 and a text width of 120, X
            // = (200 - 120) / 2 = 40; other alignments start at X = 0.
            if (TextAlignment == TextAlignment.Center)
                textPoint.X = (ActualWidth - text.Width) / 2;

            // The outline is built from the same text at the draw point plus TextStrokeOffset, so
            // an offset of (2,2) puts the stroked copy 2 units right and 2 units down from the
            // plain text.
            var outlineOffset = new Point(textPoint.X + TextStrokeOffset.X, textPoint.Y + TextStrokeOffset.Y);
            var textGeometry = text.BuildGeometry(outlineOffset);

            // The plain text is drawn first, so the outline geometry that is filled and stroked
            // afterwards sits on top of it.
            drawingContext.DrawText(text, textPoint);
            drawingContext.DrawGeometry(TextFill, new Pen(TextStroke, TextStrokeThickness), textGeometry);
        }
        catch (Exception ex)
        {
            // Any exception from layout or drawing is logged and swallowed, and this frame is left
            // without text instead of failing the render pass.
            Log.Exception(ami.bol.sB(), ex);
        }
    }


    private FormattedText GenerateFormattedText(string text)
    {
        // Null text is laid out as an empty string, which matters only for DefiningGeometry
        // because OnRender already returns on null; pixels-per-dip is fixed at 1.
        var g = new FormattedText(text ?? string.Empty,
                            CultureInfo.CurrentCulture,
                            FlowDirection.LeftToRight,
                            Typeface,
                            TextFontSize,
                            TextFill, 1);

        g.TextAlignment = TextAlignment;

        // Width stays NaN unless it is set explicitly, so the text wraps at MaxTextWidth only when
        // the element has a fixed width.
        if (!double.IsNaN(Width))
            g.MaxTextWidth = Width;

        return g;
    }
}
