/*
 * A WPF user control for a rounded button that can open a drop-down list of options. Its
 * dependency properties carry the look (brushes, borders, text layout, icon sizes and margins),
 * the option list and two commands, and the inner Button uses the control itself as its
 * DataContext so its markup can bind to them. IsOptionsExpanded is the shared state: a button
 * click or a press on the popup target toggles it, while losing focus, mouse leave, popup close
 * and choosing an option all set it back to false. The corner radius follows the control's height
 * unless HasCustomCornerRadius is true. A chosen option goes through InternalOptionClickedCommand,
 * which collapses the list first and then forwards the option to OptionClickedCommand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Newtonsoft.Json;
using GUI.Model;
using Utilizr.WPF;

#nullable disable
namespace GUI.Controls;

public partial class StartScanButton : UserControl, INotifyPropertyChanged
{
    /// <summary>
    /// Raised by OnButtonClicked for each click of the inner Button, before the options state is
    /// toggled.
    /// </summary>
    public event EventHandler ButtonClicked;

    /// <summary>
    /// Raised only from the CLR property setters through OnPropertyChanged. Changes made by
    /// bindings, styles or SetCurrentValue go straight to the dependency property and do not raise
    /// this event.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// The change callback recalculates the corner radius. When the flag becomes true,
    /// RecalulateCornerRadius returns at once, so CornerRadius keeps its last value until something
    /// else sets it.
    /// </summary>
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
    public static readonly DependencyProperty HasCustomCornerRadiusProperty = DependencyProperty.Register(
        "HasCustomCornerRadius", typeof(bool), typeof(StartScanButton), new PropertyMetadata(false, OnHasCustomCornerRadiusChanged));

    /// <summary>
    /// Only stored and exposed here; nothing in this class executes Command or reads
    /// CommandParameter.
    /// </summary>
    public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
        nameof (Command), typeof(ICommand), typeof(StartScanButton), new PropertyMetadata(default(ICommand)));

    public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
        nameof (CommandParameter), typeof(object), typeof(StartScanButton), new PropertyMetadata(default(object)));

    /// <summary>
    /// Executed by InternalOptionClickedCommand with that command's argument.
    /// OptionClickedCommandParameter is not read anywhere in this class.
    /// </summary>
    public static readonly DependencyProperty OptionClickedCommandProperty = DependencyProperty.Register("OptionClickedCommand",
        typeof(ICommand), typeof(StartScanButton), new PropertyMetadata(null));

    public static readonly DependencyProperty OptionClickedCommandParameterProperty = DependencyProperty.Register(
        "OptionClickedCommandParameter", typeof(object), typeof(StartScanButton), new PropertyMetadata(null));

    /// <summary>
    /// Normally written by RecalulateCornerRadius through SetCurrentValue, so an explicit value
    /// only lasts while HasCustomCornerRadius is true or until the next size change.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
        nameof (CornerRadius), typeof(CornerRadius), typeof(StartScanButton), new PropertyMetadata(null));

    /// <summary>
    /// Shadow colour; HasDropShadow is a separate flag.
    /// </summary>
    public static readonly DependencyProperty DropShadowProperty = DependencyProperty.Register(
        nameof (DropShadow), typeof(Color), typeof(StartScanButton), new PropertyMetadata(Colors.Transparent));

    public static readonly DependencyProperty ButtonBackgroundProperty = DependencyProperty.Register(
        nameof (ButtonBackground), typeof(Brush), typeof(StartScanButton), new PropertyMetadata(new SolidColorBrush()));

    public static readonly DependencyProperty ButtonBorderBrushProperty = DependencyProperty.Register(
        nameof (ButtonBorderBrush), typeof(Brush), typeof(StartScanButton), new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));

    public static readonly DependencyProperty ButtonBorderThicknessProperty = DependencyProperty.Register(
        nameof (ButtonBorderThickness), typeof(Thickness), typeof(StartScanButton), new PropertyMetadata(new Thickness(0.0)));

    public static readonly DependencyProperty ButtonBackgroundDisabledProperty = DependencyProperty.Register(
        nameof (ButtonBackgroundDisabled), typeof(Brush), typeof(StartScanButton), new PropertyMetadata(new SolidColorBrush()));

    public static readonly DependencyProperty ForegroundDisabledProperty = DependencyProperty.Register(
        nameof (ForegroundDisabled), typeof(Brush), typeof(StartScanButton), new PropertyMetadata(new SolidColorBrush()));

    public static readonly DependencyProperty HasDropShadowProperty = DependencyProperty.Register(
        nameof (HasDropShadow), typeof(bool), typeof(StartScanButton), new PropertyMetadata(false));

    public static readonly DependencyProperty TextProprety = DependencyProperty.Register(
        nameof (Text), typeof(string), typeof(StartScanButton), new PropertyMetadata(null));

    public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register(
        nameof (TextWrapping), typeof(TextWrapping), typeof(StartScanButton), new PropertyMetadata(TextWrapping.NoWrap));

    public static readonly DependencyProperty TextTrimmingProperty = DependencyProperty.Register(
        nameof (TextTrimming), typeof(TextTrimming), typeof(StartScanButton), new PropertyMetadata(TextTrimming.None));

    /// <summary>
    /// The default gives 10 units of horizontal and 5 units of vertical padding around the text.
    /// </summary>
    public static readonly DependencyProperty TextMarginProperty = DependencyProperty.Register(
        nameof (TextMargin), typeof(Thickness), typeof(StartScanButton), new PropertyMetadata(new Thickness(10.0, 5.0, 10.0, 5.0)));

    public static readonly DependencyProperty TextDecorationsProperty = DependencyProperty.Register(
        nameof (TextDecorations), typeof(TextDecorationCollection), typeof(StartScanButton), new PropertyMetadata(null));

    public static readonly DependencyProperty IconLeftProperty = DependencyProperty.Register(
        nameof (IconLeft), typeof(string), typeof(StartScanButton), new PropertyMetadata((object)null));

    /// <summary>
    /// The left icon defaults to 24 by 24 with 24 units on each side. The right icon defaults to 15
    /// by 15 with 28 units on each side.
    /// </summary>
    public static readonly DependencyProperty IconLeftMarginProperty = DependencyProperty.Register(
        nameof (IconLeftMargin), typeof(Thickness), typeof(StartScanButton), new PropertyMetadata(new Thickness(24.0, 0.0, 24.0, 0.0)));

    public static readonly DependencyProperty IconLeftWidthProperty =
        DependencyProperty.Register(nameof (IconLeftWidth), typeof(double), typeof(StartScanButton), new PropertyMetadata(24.0));

    public static readonly DependencyProperty IconLeftHeightProperty =
        DependencyProperty.Register(nameof (IconLeftHeight), typeof(double), typeof(StartScanButton), new PropertyMetadata(24.0));

    public static readonly DependencyProperty IconRightMarginProperty = DependencyProperty.Register(
        nameof (IconRightMargin), typeof(Thickness), typeof(StartScanButton),
        new PropertyMetadata(new Thickness(28.0, 0.0, 28.0, 0.0)));

    public static readonly DependencyProperty IconRightWidthProperty =
        DependencyProperty.Register(nameof (IconRightWidth), typeof(double), typeof(StartScanButton), new PropertyMetadata(15.0));

    public static readonly DependencyProperty IconRightHeightProperty =
        DependencyProperty.Register(nameof (IconRightHeight), typeof(double), typeof(StartScanButton), new PropertyMetadata(15.0));

    /// <summary>
    /// The single open/closed state of the options list, read and changed by every handler below.
    /// </summary>
    public static readonly DependencyProperty IsOptionsExpandedProperty =
        DependencyProperty.Register("IsOptionsExpanded", typeof(bool), typeof(StartScanButton), new PropertyMetadata(false));

    /// <summary>
    /// Entries shown in the drop-down list; a null list is allowed by the default.
    /// </summary>
    public static readonly DependencyProperty OptionsListProperty =
        DependencyProperty.Register("OptionsList", typeof(List<StartScanButtonOption>), typeof(StartScanButton), new PropertyMetadata(null));

    /// <summary>
    /// Assigned once in the constructor and never replaced, so bindings to it need no change
    /// notification.
    /// </summary>
    public ICommand InternalOptionClickedCommand { get; }

    public StartScanButton()
    {
        // Must run first, because the Button field is created by the generated component code.
        InitializeComponent();
        // Bindings inside the Button resolve against this control's own properties, while the
        // UserControl keeps whatever DataContext its parent gives it.
        Button.DataContext = this;
        // Before the first layout pass ActualHeight is 0, so the radius comes from MinHeight. With
        // a MinHeight of 0, the radius stays 0 until SizeChanged fires.
        RecalulateCornerRadius(this);
        // Keeps the ends fully rounded as the height changes; a height of 48 gives a radius of 24.
        SizeChanged += (s,  e) =>
        {
            RecalulateCornerRadius(this);
        };
        // SetCurrentValue changes the value without replacing a binding placed on
        // IsOptionsExpanded, which SetValue would do.
        LostFocus += (s,  e) =>
        {
            SetCurrentValue(IsOptionsExpandedProperty, false);
        };
        MouseLeave += (s,  e) =>
        {
            SetCurrentValue(IsOptionsExpandedProperty, false);
        };
        // Goes through the virtual OnButtonClicked so a subclass can change what a click does.
        Button.Click += (s,  e) =>
        {
            OnButtonClicked();
        };
        
        // Collapses the list before forwarding, so the popup is already closed when the outer
        // command runs. If OptionClickedCommand is null, choosing an option only closes the list.
        // CanExecute is not consulted before Execute.
        InternalOptionClickedCommand = new RelayCommand(obj =>
        {
            SetCurrentValue(IsOptionsExpandedProperty, false);
            OptionClickedCommand?.Execute(obj);
        });
    }

    private static void OnHasCustomCornerRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // The callback is static and shared by the registration, so the sender has to be cast back
        // to this type.
        if (d is not StartScanButton appButton)
            return;
        RecalulateCornerRadius(appButton);
    }

    /// <summary>
    /// Does nothing when a custom radius is requested. Otherwise it sets all four corners to half
    /// the current height, which turns the ends into semicircles.
    /// </summary>
    private static void RecalulateCornerRadius(StartScanButton appButton)
    {
        if (appButton.HasCustomCornerRadius)
            return;
        // With an ActualHeight of 40 the result is 20. Before layout, with ActualHeight 0 and a
        // MinHeight of 30, the result is 15.
        var width = appButton.ActualHeight > 0 ? appButton.ActualHeight / 2.0 : appButton.MinHeight / 2.0;
        var radius = new CornerRadius(width);
        appButton.SetCurrentValue(CornerRadiusProperty, radius);
    }

    /// <summary>
    /// Every wrapper below follows the same pattern: it returns early when the value is unchanged,
    /// otherwise it writes the dependency property and raises PropertyChanged with the property's
    /// name.
    /// </summary>
    public bool HasCustomCornerRadius
    {
        get => (bool) GetValue(HasCustomCornerRadiusProperty);
        set
        {
            // Assigning the same value again writes nothing and raises no notification.
            if (HasCustomCornerRadius == value)
                return;
            SetValue(HasCustomCornerRadiusProperty, value);
            OnPropertyChanged(nameof(HasCustomCornerRadius));
        }
    }

    public ICommand Command
    {
        get => (ICommand) GetValue(CommandProperty);
        set
        {
            // Uses object.Equals, so a null on either side is handled without throwing.
            if (Equals(Command, value))
                return;
            SetValue(CommandProperty, value);
            OnPropertyChanged(nameof(Command));
        }
    }

    public object CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set
        {
            if (Equals(CommandParameter, value))
                return;
            SetValue(CommandParameterProperty, value);
            OnPropertyChanged(nameof(CommandParameter));
        }
    }

    public ICommand OptionClickedCommand
    {
        get => (ICommand) GetValue(OptionClickedCommandProperty);
        set
        {
            if (Equals(OptionClickedCommand, value))
                return;
            SetValue(OptionClickedCommandProperty, value);
            OnPropertyChanged(nameof(OptionClickedCommand));
        }
    }

    public object OptionClickedCommandParameter
    {
        get => GetValue(OptionClickedCommandParameterProperty);
        set
        {
            if (Equals(OptionClickedCommandParameter, value))
                return;
            SetValue(OptionClickedCommandParameterProperty, value);
            OnPropertyChanged(nameof(OptionClickedCommandParameter));
        }
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius) GetValue(CornerRadiusProperty);
        set
        {
            if (CornerRadius == value)
                return;
            SetValue(CornerRadiusProperty, value);
            OnPropertyChanged(nameof(CornerRadius));
        }
    }

    public Color DropShadow
    {
        get => (Color) GetValue(DropShadowProperty);
        set
        {
            if (Equals(DropShadow, value))
                return;
            SetValue(DropShadowProperty, value);
            OnPropertyChanged(nameof(DropShadow));
        }
    }
    
    public Brush ButtonBackground
    {
        get => (Brush) GetValue(ButtonBackgroundProperty);
        set
        {
            if (Equals(ButtonBackground, value))
                return;

            SetValue(ButtonBackgroundProperty, value);
            OnPropertyChanged("ButtonBackground");
        }
    } // end prop

    public Brush ButtonBorderBrush
    {
        get => (Brush) GetValue(ButtonBorderBrushProperty);
        set
        {
            if (Equals(ButtonBorderBrush, value))
                return;
            SetValue(ButtonBorderBrushProperty, value);
            OnPropertyChanged(nameof(ButtonBorderBrush));
        }
    }

    public Thickness ButtonBorderThickness
    {
        get => (Thickness) GetValue(ButtonBorderThicknessProperty);
        set
        {
            if (ButtonBorderThickness == value)
                return;
            SetValue(ButtonBorderThicknessProperty, value);
            OnPropertyChanged(nameof(ButtonBorderThickness));
        }
    }

    public Brush ButtonBackgroundDisabled
    {
        get => (Brush) GetValue(ButtonBackgroundDisabledProperty);
        set
        {
            if (Equals(ButtonBackgroundDisabled, value))
                return;
            SetValue(ButtonBackgroundDisabledProperty, value);
            OnPropertyChanged(nameof(ButtonBackgroundDisabled));
        }
    } // end prop

    public Brush ForegroundDisabled
    {
        get => (Brush) GetValue(ForegroundDisabledProperty);
        set
        {
            if (Equals(ForegroundDisabled, value))
                return;

            SetValue(ForegroundDisabledProperty, value);
            OnPropertyChanged("ForegroundDisabled");
        }
    } // end prop

    public bool HasDropShadow
    {
        get => (bool) GetValue(HasDropShadowProperty);
        set
        {
            if (HasDropShadow == value)
                return;

            SetValue(HasDropShadowProperty, value);
            OnPropertyChanged("HasDropShadow");
        }
    } // end prop

    public string Text
    {
        get => (string) GetValue(TextProprety);
        set
        {
            // The comparison is ordinal and case-sensitive, and null equals null, so assigning
            // null twice raises only one notification.
            if (string.Equals(Text, value, StringComparison.Ordinal))
                return;
            
            SetValue(TextProprety, value);
            OnPropertyChanged("Text");
        }
    } // end prop

    public TextWrapping TextWrapping
    {
        get => (TextWrapping) GetValue(TextWrappingProperty);
        set
        {
            if (TextWrapping == value)
                return;
            SetValue(TextWrappingProperty, value);
            OnPropertyChanged(nameof(TextWrapping));
        }
    }

    public TextTrimming TextTrimming
    {
        get => (TextTrimming) GetValue(TextTrimmingProperty);
        set
        {
            if (TextTrimming == value)
                return;
            SetValue(TextTrimmingProperty, value);
            OnPropertyChanged(nameof(TextTrimming));
        }
    }

    public Thickness TextMargin
    {
        get => (Thickness) GetValue(TextMarginProperty);
        set
        {
            if (TextMargin == value)
                return;

            SetValue(TextMarginProperty, value);
            OnPropertyChanged(nameof(TextMargin));
        }
    }

    public TextDecorationCollection TextDecorations
    {
        get => (TextDecorationCollection) GetValue(TextDecorationsProperty);
        set
        {
            if (Equals(TextDecorations, value))
                return;
            SetValue(TextDecorationsProperty, value);
            OnPropertyChanged(nameof(TextDecorations));
        }
    }

    public string IconLeft
    {
        get => (string) GetValue(IconLeftProperty);
        set
        {
            // The same ordinal check as Text: "a" and "A" count as different icons.
            if (string.Equals(IconLeft, value, StringComparison.Ordinal))
                return;
            SetValue(IconLeftProperty, value);
            OnPropertyChanged("IconLeft");
        }
    }

    public Thickness IconLeftMargin
    {
        get => (Thickness) GetValue(IconLeftMarginProperty);
        set
        {
            if (IconLeftMargin == value)
                return;
            SetValue(IconLeftMarginProperty, value);
            OnPropertyChanged(nameof(IconLeftMargin));
        }
    }

    public double IconLeftWidth
    {
        get => (double) GetValue(IconLeftWidthProperty);
        set
        {
            // Because NaN never compares equal to itself, assigning NaN always writes the value
            // and notifies, even when NaN is already stored.
            if (IconLeftWidth == value)
                return;
            SetValue(IconLeftWidthProperty, value);
            OnPropertyChanged(nameof(IconLeftWidth));
        }
    } // end prop

    public double IconLeftHeight
    {
        get => (double) GetValue(IconLeftHeightProperty);
        set
        {
            if (IconLeftHeight == value)
                return;
            SetValue(IconLeftHeightProperty, value);
            OnPropertyChanged(nameof(IconLeftHeight));
        }
    } // end prop

    public Thickness IconRightMargin
    {
        get => (Thickness) GetValue(IconRightMarginProperty);
        set
        {
            if (IconRightMargin == value)
                return;
            SetValue(IconRightMarginProperty, value);
            OnPropertyChanged(nameof(IconRightMargin));
        }
    }

    public double IconRightWidth
    {
        get => (double) GetValue(IconRightWidthProperty);
        set
        {
            if (IconRightWidth == value)
                return;
            SetValue(IconRightWidthProperty, value);
            OnPropertyChanged(nameof(IconRightWidth));
        }
    }

    public double IconRightHeight
    {
        get => (double) GetValue(IconRightHeightProperty);
        set
        {
            if (IconRightHeight == value)
                return;
            SetValue(IconRightHeightProperty, value);
            OnPropertyChanged(nameof(IconRightHeight));
        }
    }

    /// <summary>
    /// The internal handlers use SetCurrentValue, so opening and closing from clicks, focus loss or
    /// mouse leave does not raise PropertyChanged through this setter.
    /// </summary>
    public bool IsOptionsExpanded
    {
        get => (bool) GetValue(IsOptionsExpandedProperty);
        set
        {
            if (IsOptionsExpanded == value)
                return;
            SetValue(IsOptionsExpandedProperty, value);
            OnPropertyChanged("IsOptionsExpanded");
        }
    } // end prop

    public List<StartScanButtonOption> OptionsList
    {
        get => (List<StartScanButtonOption>) GetValue(OptionsListProperty);
        set
        {
            if (Equals(OptionsList, value))
                return;
            SetValue(OptionsListProperty, value);
            OnPropertyChanged("OptionsList");
        }
    } // end prop

    /// <summary>
    /// Marking the event handled stops the mouse press from bubbling on to parent elements, so it
    /// only toggles the list. Each press flips the state: closed to open, open to closed.
    /// </summary>
    private void PopupTargetBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        e.Handled = true;
        SetCurrentValue(IsOptionsExpandedProperty, !IsOptionsExpanded);
    }

    /// <summary>
    /// Raises one PropertyChanged per name, in the order given. When no handler is attached,
    /// nothing happens.
    /// </summary>
    protected virtual void OnPropertyChanged(params string[] properties)
    {
        foreach (var p in properties)
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(p));
    }

    /// <summary>
    /// The event fires before the toggle, so handlers still see the state from before the click.
    /// The branch simply flips the flag, so a click while the list is open closes it.
    /// </summary>
    protected virtual void OnButtonClicked()
    {
        ButtonClicked?.Invoke(this, new EventArgs());
        if (IsOptionsExpanded)
        {
            SetCurrentValue(IsOptionsExpandedProperty, false);
        }
        else
        {
            SetCurrentValue(IsOptionsExpandedProperty, true);
        }
    }

    /// <summary>
    /// When the popup closes for any reason, this resets the flag. Without it the flag could stay
    /// true after the popup closed on its own, and the next button click would set it to false, so
    /// opening would take two clicks.
    /// </summary>
    private void Popup_Closed(object sender, EventArgs e)
    {
        SetCurrentValue(IsOptionsExpandedProperty, false);
    }
}
