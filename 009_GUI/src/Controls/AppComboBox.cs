/*
 * Extends a combo box with one corner radius setting and derives from it the rounded corners,
 * arrow column width, drop-down offset and last-item margin that its template can bind to. A
 * change to the radius goes from the dependency property callback into UpdateCornerRadius. That
 * method writes each derived value through a private setter, which raises PropertyChanged only
 * when the value differs. Selecting an item also refreshes the narrator description attached to
 * the control.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Utilizr.WPF.Attached;
using System.Windows.Controls;
using System.Windows;
using GUI.Model;

namespace GUI.Controls;

public class AppComboBox : ComboBox, INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// The default of 5 equals the scale source size, so an untouched control has a scale factor of
    /// 1; the callback keeps the derived values in step whenever the stored value actually changes.
    /// </summary>
    public static readonly DependencyProperty CustomCornerRadiusProperty = DependencyProperty.Register(
        nameof(CustomCornerRadius),
        typeof(double),
        typeof(AppComboBox),
        new PropertyMetadata(5.0, OnCustomCornerRadiusChanged));

    const double _scaleSourceSize = 5.0; // maps to imported figma icons

    public static readonly DependencyProperty ComboBoxItemPaddingProperty = DependencyProperty.Register(
        nameof(ComboBoxItemPadding),
        typeof(Thickness),
        typeof(AppComboBox),
        new PropertyMetadata(new Thickness(10, 5, 10, 5)));

    /// <summary>
    /// Runs for every change of the stored value, including changes from bindings, styles or XAML,
    /// which call SetValue directly and skip the CLR setter below.
    /// </summary>
    private static void OnCustomCornerRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not AppComboBox control)
            return;

        if (e.NewValue is double newCornerRadius)
        {
            control.UpdateCornerRadius(newCornerRadius);
        }
    }

    public double CustomCornerRadius
    {
        get => (double)GetValue(CustomCornerRadiusProperty);
        set
        {
            if (CustomCornerRadius == value)
            {
                return;
            }
            // SetValue runs OnCustomCornerRadiusChanged before PropertyChanged is raised, so the
            // derived values are already updated when listeners hear of the change.
            SetValue(CustomCornerRadiusProperty, value);
            OnPropertyChanged(nameof(CustomCornerRadius));
        }
    }

    public Thickness ComboBoxItemPadding
    {
        get => (Thickness)GetValue(ComboBoxItemPaddingProperty);
        set
        {
            if (ComboBoxItemPadding == value)
            {
                return;
            }
            SetValue(ComboBoxItemPaddingProperty, value);
            OnPropertyChanged(nameof(ComboBoxItemPadding));
        }
    }

    /// <summary>
    /// Rounds only the top two corners; BottomCornerRadius rounds only the bottom two and
    /// SelectedCornerRadius rounds all four, all from the same radius.
    /// </summary>
    public CornerRadius TopCornerRadius
    {
        get => _topCornerRadius;
        private set
        {
            if (_topCornerRadius == value)
            {
                return;
            }
            _topCornerRadius = value;
            OnPropertyChanged(nameof(TopCornerRadius));
        }
    }

    public CornerRadius SelectedCornerRadius
    {
        get => _selectedCornerRadius;
        private set
        {
            if (_selectedCornerRadius == value)
            {
                return;
            }
            _selectedCornerRadius = value;
            OnPropertyChanged(nameof(SelectedCornerRadius));
        }
    }

    public CornerRadius BottomCornerRadius
    {
        get => _bottomCornerRadius;
        private set
        {
            if (_bottomCornerRadius == value)
            {
                return;
            }
            _bottomCornerRadius = value;
            OnPropertyChanged(nameof(BottomCornerRadius));
        }
    }

    public double ArrowColWidth
    {
        get => _arrowColWidth;
        private set
        {
            if (_arrowColWidth == value)
            {
                return;
            }
            _arrowColWidth = value;
            OnPropertyChanged(nameof(ArrowColWidth));
        }
    }

    public double DropDownOffset
    {
        get => _dropDownOffset;
        private set
        {
            if (_dropDownOffset == value)
            {
                return;
            }
            _dropDownOffset = value;
            OnPropertyChanged(nameof(DropDownOffset));
        }
    }

    public Thickness LastItemMargin
    {
        get => _lastItemMargin;
        private set
        {
            if (_lastItemMargin == value)
            {
                return;
            }
            _lastItemMargin = value;
            OnPropertyChanged(nameof(LastItemMargin));
        }
    }

    CornerRadius _topCornerRadius;
    CornerRadius _selectedCornerRadius;
    CornerRadius _bottomCornerRadius;
    double _arrowColWidth;
    double _dropDownOffset;
    Thickness _lastItemMargin;

    /// <summary>
    /// The property callback does not fire for the default value, so the derived values are
    /// computed here once; without this call they would keep their zero defaults until the radius
    /// changes.
    /// </summary>
    public AppComboBox()
    {
        UpdateCornerRadius(CustomCornerRadius);
        SelectionChanged += AppComboBox_SelectionChanged;
    }

    /// <summary>
    /// Only the first added item is used, and only when it implements INarrattable; clearing the
    /// selection or selecting another kind of item leaves the previous description in place.
    /// </summary>
    private void AppComboBox_SelectionChanged(object sender, SelectionChangedEventArgs? e)
    {
        if (e is not null && e.AddedItems.Count > 0 && e.AddedItems[0] is INarrattable n)
        {
            string? desc = $"{n.NarratorItemDescription}, {n.NarratorItemState()}";
            UIElementNarratorBehaviour.SetNarratorDescription((AppComboBox)sender, desc);
        }
    }

    /// <summary>
    /// Worked example: a radius of 10 gives a scale factor of 2, an arrow column of 2 × 5 + 15 =
    /// 25, a drop-down offset of -10 and a last-item bottom margin of 10; the default radius of 5
    /// gives 20, -5 and 5.
    /// </summary>
    private void UpdateCornerRadius(double newCornerRadius)
    {
        TopCornerRadius = new CornerRadius(CustomCornerRadius, CustomCornerRadius, 0, 0);
        SelectedCornerRadius = new CornerRadius(CustomCornerRadius);
        BottomCornerRadius = new CornerRadius(0, 0, CustomCornerRadius, CustomCornerRadius);

        double scaleFactor = newCornerRadius / _scaleSourceSize; // maps to imported figma icons

        ArrowColWidth = scaleFactor * 5.0 + 15.0; // maps to imported figma icons
        LastItemMargin = new Thickness(0, 3, 0, CustomCornerRadius);

        DropDownOffset = -newCornerRadius;
    }

    /// <summary>
    /// Raises one PropertyChanged event per name, in the order given.
    /// </summary>
    protected virtual void OnPropertyChanged(params string[] properties)
    {
        foreach (var property in properties)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }
}
