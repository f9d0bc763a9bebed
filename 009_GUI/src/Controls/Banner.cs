/*
 * Renders a banner with an icon, title, subtitle and a command button, keeping each setting in a
 * dependency property that the inner Border's content reads through its data context. Each CLR
 * setter skips equal values, writes the dependency property and raises PropertyChanged by name.
 * The icon is not bound; UpdateIcon pushes it into imageIcon whenever Icon changes, whenever
 * IconListenForThemeChange flips, and, while that flag is true, on every static ThemeUpdated event
 * from MainWindowViewModel. After load and on every resize the corner radius is reset to half the
 * height, so the ends stay round.
 */
using Brand;
using GUI.ViewModel;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UIBrand = GUI.AppBranding.UIBrands.Vpn;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using System.Windows.Markup;
using Utilizr.WPF.Converters;

namespace GUI.Controls
{
    /// <summary>
    /// Interaction logic for Banner.xaml
    /// </summary>

    public partial class Banner : UserControl, INotifyPropertyChanged, IComponentConnector
    {
        /// <summary>
        /// Registered with OnIconChanged, so every change reloads the image, whether it comes from
        /// a binding, a style or the CLR setter; the wrapper's equality check only covers the last
        /// of these.
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(nameof(Icon), typeof(string), typeof(Banner), new PropertyMetadata(null, OnIconChanged));
        /// <summary>
        /// Icon width and height both default to 96 when a host sets nothing.
        /// </summary>
        public static readonly DependencyProperty IconWidthProperty = DependencyProperty.Register(nameof(IconWidth), typeof(double), typeof(Banner), new PropertyMetadata(96d));
        public static readonly DependencyProperty IconHeightProperty = DependencyProperty.Register(nameof(IconHeight), typeof(double), typeof(Banner), new PropertyMetadata(96d));
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(Banner), new PropertyMetadata(null));
        public static readonly DependencyProperty SubTitleProperty = DependencyProperty.Register(nameof(SubTitle), typeof(string), typeof(Banner), new PropertyMetadata(null));
        public static readonly DependencyProperty ButtonIconProperty = DependencyProperty.Register(nameof(ButtonIcon), typeof(string), typeof(Banner), new PropertyMetadata(null));
        public static readonly DependencyProperty ButtonTextProperty = DependencyProperty.Register(nameof(ButtonText), typeof(string), typeof(Banner), new PropertyMetadata(null));
        public static readonly DependencyProperty ButtonCommandProperty = DependencyProperty.Register(nameof(ButtonCommand), typeof(ICommand), typeof(Banner), new PropertyMetadata(null));
        public static readonly DependencyProperty ButtonCommandParameterProperty = DependencyProperty.Register(nameof(ButtonCommandParameter), typeof(object), typeof(Banner), new PropertyMetadata(null));
        /// <summary>
        /// Button colour defaults to Green and icon alignment to Left.
        /// </summary>
        public static readonly DependencyProperty ButtonColourProperty = DependencyProperty.Register(nameof(ButtonColour), typeof(BannerButtonColour), typeof(Banner), new PropertyMetadata(BannerButtonColour.Green));
        public static readonly DependencyProperty ButtonIconAlignmentProperty = DependencyProperty.Register(nameof(ButtonIconAlignment), typeof(BannerButtonIconAlignment), typeof(Banner), new PropertyMetadata(BannerButtonIconAlignment.Left));
        /// <summary>
        /// The default of 50 only lasts until Loaded, when RecalculateCornerRadius replaces the
        /// current value with half the actual height.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(Banner), new PropertyMetadata(new CornerRadius(50)));
        /// <summary>
        /// The change callback subscribes to or unsubscribes from the static theme event. WPF only
        /// runs it when the value really changes, so setting true twice does not subscribe twice.
        /// </summary>
        public static readonly DependencyProperty IconListenForThemeChangeProperty = DependencyProperty.Register(nameof(IconListenForThemeChange), typeof(bool), typeof(Banner), new PropertyMetadata(false, OnIconListenForThemeChangeChanged));
        /// <summary>
        /// Button margin defaults to 30 on every side, text margin to zero.
        /// </summary>
        public static readonly DependencyProperty ButtonMarginProperty = DependencyProperty.Register(nameof(ButtonMargin), typeof(Thickness), typeof(Banner), new PropertyMetadata(new Thickness(30, 30, 30, 30)));
        public static readonly DependencyProperty TextMarginProperty = DependencyProperty.Register(nameof(TextMargin), typeof(Thickness), typeof(Banner), new PropertyMetadata(new Thickness(0, 0, 0, 0)));

        /// <summary>
        /// Raised only for assignments made through the CLR wrappers below. Bindings, styles and
        /// SetValue or SetCurrentValue calls on the dependency properties skip those wrappers and
        /// raise nothing here.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private static void OnIconChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The pattern match yields the typed instance; any other sender is ignored.
            if (d is not Banner banner)
                return;

            // NewValue is null when the icon is cleared, and UpdateIcon turns that into an empty
            // image.
            banner.UpdateIcon(e.NewValue as string);
        }

        /// <summary>
        /// Do not use svg icons for this. Works better with an image.
        /// </summary>
        public string Icon
        {
            get { return (string)GetValue(IconProperty); }
            set
            {
                // Ordinal comparison, so a value that differs only in letter case still counts as
                // a change.
                if (string.Equals(Icon, value, StringComparison.Ordinal))
                    return;

                SetValue(IconProperty, value);
                OnPropertyChanged(nameof(Icon));
            }
        }
        public double IconWidth
        {
            get { return (double)GetValue(IconWidthProperty); }
            set
            {
                // Exact double comparison: any difference, however small, is written and
                // announced.
                if (IconWidth == value)
                    return;

                SetValue(IconWidthProperty, value);
                OnPropertyChanged(nameof(IconWidth));
            }
        }
        public double IconHeight
        {
            get { return (double)GetValue(IconHeightProperty); }
            set
            {
                if (IconHeight == value)
                    return;

                SetValue(IconHeightProperty, value);
                OnPropertyChanged(nameof(IconHeight));
            }
        }
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set
            {
                if (string.Equals(Title, value, StringComparison.Ordinal))
                    return;

                SetValue(TitleProperty, value);
                OnPropertyChanged(nameof(Title));
            }
        }
        public string SubTitle
        {
            get { return (string)GetValue(SubTitleProperty); }
            set
            {
                if (string.Equals(SubTitle, value, StringComparison.Ordinal))
                    return;

                SetValue(SubTitleProperty, value);
                OnPropertyChanged(nameof(SubTitle));
            }
        }
        public string ButtonIcon
        {
            get { return (string)GetValue(ButtonIconProperty); }
            set
            {
                if (string.Equals(ButtonIcon, value, StringComparison.Ordinal))
                    return;

                SetValue(ButtonIconProperty, value);
                OnPropertyChanged(nameof(ButtonIcon));
            }
        }
        public string ButtonText
        {
            get { return (string)GetValue(ButtonTextProperty); }
            set
            {
                if (string.Equals(ButtonText, value, StringComparison.Ordinal))
                    return;

                SetValue(ButtonTextProperty, value);
                OnPropertyChanged(nameof(ButtonText));
            }
        }
        public ICommand ButtonCommand
        {
            get { return (ICommand)GetValue(ButtonCommandProperty); }
            set
            {
                // object.Equals falls back to reference equality unless the command type overrides
                // Equals, so a new command instance is stored even if it behaves the same.
                if (Equals(ButtonCommand, value))
                    return;

                SetValue(ButtonCommandProperty, value);
                OnPropertyChanged(nameof(ButtonCommand));
            }
        }
        public object ButtonCommandParameter
        {
            get { return GetValue(ButtonCommandParameterProperty); }
            set
            {
                if (Equals(ButtonCommandParameter, value))
                    return;

                SetValue(ButtonCommandParameterProperty, value);
                OnPropertyChanged(nameof(ButtonCommandParameter));
            }
        }
        public BannerButtonColour ButtonColour
        {
            get { return (BannerButtonColour)GetValue(ButtonColourProperty); }
            set
            {
                if (ButtonColour == value)
                    return;

                SetValue(ButtonColourProperty, value);
                OnPropertyChanged(nameof(ButtonColour));
            }
        }
        public BannerButtonIconAlignment ButtonIconAlignment
        {
            get { return (BannerButtonIconAlignment)GetValue(ButtonIconAlignmentProperty); }
            set
            {
                if (ButtonIconAlignment == value)
                    return;

                SetValue(ButtonIconAlignmentProperty, value);
                OnPropertyChanged(nameof(ButtonIconAlignment));
            }
        }
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set
            {
                // CornerRadius is a struct compared by its four values. A value set here is
                // overwritten by RecalculateCornerRadius on the next resize.
                if (CornerRadius == value)
                    return;

                SetValue(CornerRadiusProperty, value);
                OnPropertyChanged(nameof(CornerRadius));
            }
        }

        private static void OnIconListenForThemeChangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not Banner banner)
                return;

            // Unboxes the new flag; anything that is not a bool is ignored.
            if (e.NewValue is not bool listen)
                return;

            // The static event keeps a reference to this banner until the flag goes back to false
            // and the handler is removed.
            if (listen)
                banner.IconStartListenForThemeChange();
            else
                banner.IconStopListenForThemeChange();

            // The icon is reloaded in both cases, because this flag decides whether UpdateIcon
            // passes the current theme or null to the first lookup.
            banner.UpdateIcon(banner.Icon);
        }

        public bool IconListenForThemeChange
        {
            get { return (bool)GetValue(IconListenForThemeChangeProperty); }
            set
            {
                if (IconListenForThemeChange == value)
                    return;

                SetValue(IconListenForThemeChangeProperty, value);
                OnPropertyChanged(nameof(IconListenForThemeChange));
            }
        }
        public Thickness ButtonMargin
        {
            get { return (Thickness)GetValue(ButtonMarginProperty); }
            set
            {
                if (ButtonMargin == value)
                    return;

                SetValue(ButtonMarginProperty, value);
                OnPropertyChanged(nameof(ButtonMargin));
            }
        }
        public Thickness TextMargin
        {
            get { return (Thickness)GetValue(TextMarginProperty); }
            set
            {
                if (TextMargin == value)
                    return;

                SetValue(TextMarginProperty, value);
                OnPropertyChanged(nameof(TextMargin));
            }
        }

        public Banner()
        {
            // Must run first so that Border exists before its DataContext is set.
            InitializeComponent();
            // Setting DataContext on the inner Border rather than on the control keeps the
            // Banner's own DataContext inherited from its host. A host's bindings on Banner's
            // properties therefore still resolve against the host's data.
            Border.DataContext = this;

            // The height is not known at construction, so the radius is computed once the control
            // is laid out and again on every size change.
            Loaded += (s, e) =>
            {
                RecalculateCornerRadius();
            };
            SizeChanged += (s, e) =>
            {
                RecalculateCornerRadius();
            };
        }
        private void RecalculateCornerRadius()
        {
            // Example: an ActualHeight of 60 gives a radius of 30, which turns each end into a
            // half circle. Before layout ActualHeight is 0, so MinHeight/2 is used instead, and
            // that is 0 when MinHeight is left unset.
            var radius = ActualHeight > 0
                ? ActualHeight / 2
                : MinHeight / 2;

            // SetCurrentValue changes the effective value without replacing a binding or local
            // value on CornerRadius. It also bypasses the CLR setter, so no PropertyChanged is
            // raised for it.
            SetCurrentValue(CornerRadiusProperty, new CornerRadius(radius));
        }

        private void IconStartListenForThemeChange()
        {
            // Only called from OnIconListenForThemeChangeChanged, which pairs each add with a
            // remove when the flag later goes false.
            MainWindowViewModel.ThemeUpdated += MainWindowViewModel_ThemeUpdated;
        }
        private void IconStopListenForThemeChange()
        {
            MainWindowViewModel.ThemeUpdated -= MainWindowViewModel_ThemeUpdated;
        }

        private void MainWindowViewModel_ThemeUpdated()
        {
            // Reloads the same icon path so the image picks up whatever theme
            // UriToImageThemedConverter now reports.
            UpdateIcon(Icon);
        }

        private void UpdateIcon(string newIcon)
        {
            // manually update the icon. The binding gets funky on theme change otherwise. I suspect it's because the binding source initially
            // gets created in the UI, and then when a ressourcedictionary changes, it gets re-created or something, breaking the binding.
            // This is more reliable.

            if (newIcon == null)
            {
                // A null path clears the image and skips the resource lookup entirely.
                imageIcon.Source = null;
                return;
            }

            // The theme only takes part in the first lookup while the banner listens for theme
            // changes; otherwise null is passed.
            var theme = IconListenForThemeChange
                ? UriToImageThemedConverter.CurrentTheme
                : null;

            // regular
            try
            {
                imageIcon.Source = ResourceHelper.GetImageSource(newIcon, theme);
            }
            catch
            {
                // If the first lookup throws for any reason, the icon is retried with the current
                // theme and forceIncludeApp set, even when the banner does not listen for theme
                // changes. An exception from this second call is not caught here and reaches the
                // caller, such as the Icon change callback.
                imageIcon.Source = ResourceHelper.GetImageSource(newIcon, themePrefix: UriToImageThemedConverter.CurrentTheme, forceIncludeApp: true);
            }
        }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            // Raises one event per name, in the order given; with no subscribers the
            // null-conditional call does nothing.
            foreach (var propertyName in propertyNames)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
