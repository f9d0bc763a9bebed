/*
 * Provides a reusable WPF lightbox whose appearance and content are exposed as dependency
 * properties for the XAML layout to bind to. Each property's CLR wrapper writes through SetValue
 * and then raises INotifyPropertyChanged, while the content alignment, margin and closed-state
 * values are plain backing fields. Setting ShowLightBox drives the lifecycle:
 * OnShowLightBoxChanged raises LightBoxOpening or LightBoxClosing and manages
 * ClosedAndAnimationComplete. That flag becomes false on opening and returns to true after
 * closing, either from a background task or from ClosingAnimation_Completed, whichever runs first.
 * The constructor makes the control itself the data context of LayoutRoot.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Utilizr.Async;

namespace GUI.Controls;

/// <summary>
/// Interaction logic for AppLightBox.xaml
/// </summary>
public partial class AppLightBox : UserControl, INotifyPropertyChanged
{
    /// <summary>
    /// Holds the element placed inside the lightbox and has no default, so the box is empty until a
    /// caller assigns one.
    /// </summary>
    public static readonly DependencyProperty ContentItemProperty = DependencyProperty.Register(nameof(ContentItem), typeof(UIElement), typeof(AppLightBox), new PropertyMetadata(default(UIElement)));
    public static readonly DependencyProperty OverlayBackgroundBrushProperty = DependencyProperty.Register(nameof(OverlayBackgroundBrush), typeof(Brush), typeof(AppLightBox), new PropertyMetadata(default(Brush)));
    public static readonly DependencyProperty OverlayBackgroundBorderBrushProperty = DependencyProperty.Register(nameof(OverlayBackgroundBorderBrush), typeof(Brush), typeof(AppLightBox), new PropertyMetadata(default(Brush)));
    public static readonly DependencyProperty OverlayBackgroundBorderThicknessProperty = DependencyProperty.Register(nameof(OverlayBackgroundBorderThickness), typeof(Thickness), typeof(AppLightBox), new PropertyMetadata(default(Thickness)));
    public static readonly DependencyProperty LightBoxBackgroundBrushProperty = DependencyProperty.Register(nameof(LightBoxBackgroundBrush), typeof(Brush), typeof(AppLightBox), new PropertyMetadata(default(Brush)));
    /// <summary>
    /// The close button is enabled by default, so callers must clear this to hide it.
    /// </summary>
    public static readonly DependencyProperty HasCloseButtonProperty = DependencyProperty.Register(nameof(HasCloseButton), typeof(bool), typeof(AppLightBox), new PropertyMetadata(true));
    /// <summary>
    /// Starts hidden (false), and every change of value runs OnShowLightBoxChanged to raise the
    /// opening or closing events.
    /// </summary>
    public static readonly DependencyProperty ShowLightBoxProperty = DependencyProperty.Register(nameof(ShowLightBox), typeof(bool), typeof(AppLightBox), new PropertyMetadata(false, OnShowLightBoxChanged));
    public static readonly DependencyProperty ShadowBorderBrushProperty = DependencyProperty.Register(nameof(ShadowBorderBrush), typeof(Brush), typeof(AppLightBox), new PropertyMetadata(default(Brush)));
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(AppLightBox), new PropertyMetadata(new CornerRadius(5)));
    public static readonly DependencyProperty ShadowBorderThicknessProperty = DependencyProperty.Register(nameof(ShadowBorderThickness), typeof(Thickness), typeof(AppLightBox), new PropertyMetadata(new Thickness(0)));
    public static readonly DependencyProperty LightBoxBorderBrushProperty = DependencyProperty.Register(nameof(LightBoxBorderBrush), typeof(Brush), typeof(AppLightBox), new PropertyMetadata(default(Brush)));
    /// <summary>
    /// This metadata default is a single brush instance, shared by every AppLightBox that does not
    /// set its own CloseButtonBrush.
    /// </summary>
    public static readonly DependencyProperty CloseButtonBrushProperty = DependencyProperty.Register(nameof(CloseButtonBrush), typeof(Brush), typeof(AppLightBox), new PropertyMetadata(new SolidColorBrush(Color.FromRgb(188, 188, 188))));
    /// <summary>
    /// Registered without metadata, so the default is the bool default, false, and the shadow is
    /// off unless enabled.
    /// </summary>
    public static readonly DependencyProperty EnableShadowProperty = DependencyProperty.Register(nameof(EnableShadow), typeof(bool), typeof(AppLightBox));

    /// <summary>
    /// PropertyChanged is raised by the CLR wrappers below, while the two lightbox events are
    /// raised from OnShowLightBoxChanged.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
    public event EventHandler LightBoxClosing;
    public event EventHandler LightBoxOpening;

    public UIElement ContentItem
    {
        get => (UIElement)GetValue(ContentItemProperty);
        // The equality check skips both SetValue and the notification when the same instance is
        // assigned again. PropertyChanged fires only for writes through this wrapper, not for
        // direct SetValue calls or binding updates.
        set
        {
            if (ContentItem != value)
            {
                SetValue(ContentItemProperty, value);
                OnPropertyChanged(nameof(ContentItem));
            }
        }
    }


    public Brush OverlayBackgroundBrush
    {
        get => (Brush)GetValue(OverlayBackgroundBrushProperty);
        set
        {
            // Brush has no value equality, so this compares instances; a new brush with the same
            // colour still counts as a change.
            if (value != OverlayBackgroundBrush)
            {
                SetValue(OverlayBackgroundBrushProperty, value);
                OnPropertyChanged(nameof(OverlayBackgroundBrush));
            }
        }
    }

    public Brush OverlayBackgroundBorderBrush
    {
        get => (Brush)GetValue(OverlayBackgroundBorderBrushProperty);
        set
        {
            if (value != OverlayBackgroundBorderBrush)
            {
                SetValue(OverlayBackgroundBorderBrushProperty, value);
                OnPropertyChanged(nameof(OverlayBackgroundBorderBrush));
            }
        }
    }

    public Thickness OverlayBackgroundBorderThickness
    {
        get => (Thickness)GetValue(OverlayBackgroundBorderThicknessProperty);
        set
        {
            if (OverlayBackgroundBorderThickness != value)
            {
                SetValue(OverlayBackgroundBorderThicknessProperty, value);
                OnPropertyChanged(nameof(OverlayBackgroundBorderThickness));
            }
        }
    }

    public Brush LightBoxBackgroundBrush
    {
        get => (Brush)GetValue(LightBoxBackgroundBrushProperty);
        set
        {
            if (value != LightBoxBackgroundBrush)
            {
                SetValue(LightBoxBackgroundBrushProperty, value);
                OnPropertyChanged(nameof(LightBoxBackgroundBrush));
            }
        }
    }

    public bool HasCloseButton
    {
        get => (bool)GetValue(HasCloseButtonProperty);
        set
        {
            if (HasCloseButton != value)
            {
                SetValue(HasCloseButtonProperty, value);
                OnPropertyChanged(nameof(HasCloseButton));
            }
        }
    }

    /// <summary>
    /// WPF invokes this only when the stored value actually changes, so assigning true twice raises
    /// LightBoxOpening once.
    /// </summary>
    private static void OnShowLightBoxChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        var lightBox = sender as AppLightBox;
        if (lightBox == null)
            return;

        // Opening clears the flag before raising LightBoxOpening, so opening handlers already
        // observe ClosedAndAnimationComplete as false.
        if ((bool)e.NewValue)
        {
            lightBox.ClosedAndAnimationComplete = false;
            lightBox.OnLightBoxOpening();
        }
        else
        {
            // Closing raises LightBoxClosing immediately, then restores the flag later on a
            // thread-pool task that is not awaited.
            lightBox.OnLightBoxClosing();
            _ = Task.Run(() =>
            {
                // The flag is set only after Sleeper.Sleep(300) returns, giving the closing
                // animation that interval. If ClosingAnimation_Completed has already set it, the
                // setter's equality check makes this a no-op with no second notification.
                Sleeper.Sleep(300);
                lightBox.ClosedAndAnimationComplete = true;
            });
        }
    }

    public bool ShowLightBox
    {
        get => (bool)GetValue(ShowLightBoxProperty);
        set
        {
            if (ShowLightBox != value)
            {
                SetValue(ShowLightBoxProperty, value);
                OnPropertyChanged(nameof(ShowLightBox));
            }
        }
    }

    public Brush ShadowBorderBrush
    {
        get => (Brush)GetValue(ShadowBorderBrushProperty);
        set
        {
            if (value != ShadowBorderBrush)
            {
                SetValue(ShadowBorderBrushProperty, value);
                OnPropertyChanged(nameof(ShadowBorderBrush));
            }
        }
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set
        {
            if (CornerRadius != value)
            {
                SetValue(CornerRadiusProperty, value);
                OnPropertyChanged(nameof(CornerRadius));
            }
        }
    }

    public Thickness ShadowBorderThickness
    {
        get => (Thickness)GetValue(ShadowBorderThicknessProperty);
        set
        {
            if (ShadowBorderThickness != value)
            {
                SetValue(ShadowBorderThicknessProperty, value);
                OnPropertyChanged(nameof(ShadowBorderThickness));
            }
        }
    }

    public Brush LightBoxBorderBrush
    {
        get => (Brush)GetValue(LightBoxBorderBrushProperty);
        set
        {
            if (value != LightBoxBorderBrush)
            {
                SetValue(LightBoxBorderBrushProperty, value);
                OnPropertyChanged(nameof(LightBoxBorderBrush));
            }
        }
    }

    public Brush CloseButtonBrush
    {
        get => (Brush)GetValue(CloseButtonBrushProperty);
        set
        {
            if (value != CloseButtonBrush)
            {
                SetValue(CloseButtonBrushProperty, value);
                OnPropertyChanged(nameof(CloseButtonBrush));
            }
        }
    }

    public bool EnableShadow
    {
        get => (bool)GetValue(EnableShadowProperty);
        set
        {
            if (EnableShadow != value)
            {
                SetValue(EnableShadowProperty, value);
                OnPropertyChanged(nameof(EnableShadow));
            }
        }
    }

    /// <summary>
    /// Content placement is held in plain fields rather than dependency properties, so it supports
    /// INotifyPropertyChanged binding only. The defaults centre the content both ways with a zero
    /// margin.
    /// </summary>
    private HorizontalAlignment _contentHorizontalAlignment = HorizontalAlignment.Center;
    public HorizontalAlignment ContentHorizontalAlignment
    {
        get => _contentHorizontalAlignment;
        set
        {
            if (_contentHorizontalAlignment != value)
            {
                _contentHorizontalAlignment = value;
                OnPropertyChanged(nameof(ContentHorizontalAlignment));
                OnPropertyChanged(nameof(ContentHorizontalAlignment));
            }
        }
    }

    private VerticalAlignment _contentVerticalAlignment = VerticalAlignment.Center;
    public VerticalAlignment ContentVerticalAlignment
    {
        get => _contentVerticalAlignment;
        set
        {
            if (_contentVerticalAlignment != value)
            {
                _contentVerticalAlignment = value;
                OnPropertyChanged(nameof(ContentVerticalAlignment));
                OnPropertyChanged(nameof(ContentVerticalAlignment));
            }
        }
    }

    private Thickness _contentMargin;

    public Thickness ContentMargin
    {
        get => _contentMargin;
        set
        {
            if (_contentMargin != value)
            {
                _contentMargin = value;
                OnPropertyChanged(nameof(ContentMargin));
                OnPropertyChanged(nameof(ContentMargin));
            }
        }
    }

    /// <summary>
    /// Starts true because the lightbox begins closed. The private setter means only the show/hide
    /// logic and the closing-animation handler can change it.
    /// </summary>
    private bool _closedAndAnimationComplete = true;
    public bool ClosedAndAnimationComplete
    {
        get => _closedAndAnimationComplete;
        private set
        {
            if (_closedAndAnimationComplete != value)
            {
                _closedAndAnimationComplete = value;
                OnPropertyChanged(nameof(ClosedAndAnimationComplete));
                OnPropertyChanged(nameof(ClosedAndAnimationComplete));
            }
        }
    }

    public AppLightBox()
    {
        InitializeComponent();
        // The data context is assigned to LayoutRoot instead of the control itself. This lets the
        // inner XAML bind to these properties while the UserControl keeps the DataContext it
        // inherits from its parent.
        LayoutRoot.DataContext = this;
    }

    /// <summary>
    /// Closing through the button only clears ShowLightBox, which sends the close through the same
    /// OnShowLightBoxChanged path as a caller setting it.
    /// </summary>
    private void AppButton_ButtonClicked(object sender, EventArgs e)
    {
        ShowLightBox = false;
    }

    /// <summary>
    /// Raises one PropertyChanged event per name, in the order given; passing no names raises
    /// nothing, and nothing is raised when there are no subscribers.
    /// </summary>
    protected virtual void OnPropertyChanged(params string[] propertyNames)
    {
        foreach (var propertyName in propertyNames)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    protected virtual void OnLightBoxClosing()
    {
        LightBoxClosing?.Invoke(this, new EventArgs());
    }

    protected virtual void OnLightBoxOpening()
    {
        LightBoxOpening?.Invoke(this, new EventArgs());
    }

    /// <summary>
    /// Marks the lightbox fully closed when the closing animation completes. This can come before
    /// or after the background task in OnShowLightBoxChanged, and whichever runs second changes
    /// nothing.
    /// </summary>
    private void ClosingAnimation_Completed(object sender, EventArgs e)
    {
        ClosedAndAnimationComplete = true;
    }

    /// <summary>
    /// Requests a re-render of the control once the opening animation completes.
    /// </summary>
    private void OpeningAnimation_Completed(object sender, EventArgs e)
    {
        InvalidateVisual();
    }
}
