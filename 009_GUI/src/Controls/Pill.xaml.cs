/*
 * A pill-shaped WPF badge whose dependency properties feed its XAML template. The template reads
 * them directly because LayoutRoot's data context is the control itself. Unless
 * HasCustomCornerRadius is set, the corner radius is kept at half the control's height, recomputed
 * at construction, on Loaded and on every resize. The label comes from FeatureType mapped to
 * localized text, or from CustomText for one type. Changes to either raise PropertyChanged for
 * FeatureTypeText so bound text refreshes, and each CLR setter writes only when the value differs
 * and then raises PropertyChanged for its own name.
 */
using Utilizr;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Utilizr.Globalisation;
using System.Windows.Media.TextFormatting;
using System.Runtime.CompilerServices;

namespace GUI.Controls
{
    /// <summary>
    /// Interaction logic for Pill.xaml
    /// </summary>
    public partial class Pill : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// When true, automatic radius calculation is skipped and CornerRadius keeps whatever was
        /// assigned; toggling it in either direction runs RecalculateCornerRadius through the
        /// change callback.
        /// </summary>
        public static readonly DependencyProperty HasCustomCornerRadiusProperty = DependencyProperty.Register(nameof(HasCustomCornerRadius), typeof(bool), typeof(Pill),
            new PropertyMetadata(false, OnHasCustomCornerRadiusChanged));
        public bool HasCustomCornerRadius
        {
            get { return (bool)GetValue(HasCustomCornerRadiusProperty); }
            set
            {
                // Bindings, styles and XAML attributes call SetValue directly and bypass this
                // setter, so only code that assigns the CLR property gets the extra
                // PropertyChanged event here.
                if (this.HasCustomCornerRadius != value)
                {
                    SetValue(HasCustomCornerRadiusProperty, value);
                    OnPropertyChanged(nameof(HasCustomCornerRadius));
                }
            }
        }

        private static void OnHasCustomCornerRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not Pill pill) return;

            RecalculateCornerRadius(pill);
        } 

        /// <summary>
        /// Uses ActualHeight once layout has run, otherwise MinHeight; e.g. ActualHeight 40 gives
        /// CornerRadius(20). If both are 0, as before the first layout with the default MinHeight,
        /// nothing is written and the previous radius stays.
        /// </summary>
        private static void RecalculateCornerRadius(Pill pill)
        {
            if (pill.HasCustomCornerRadius) return;

            var radius = pill.ActualHeight > 0 ? pill.ActualHeight / 2.0 : pill.MinHeight / 2.0;

            if (radius > 0)
            {
                // SetCurrentValue changes the effective value without replacing a binding or style
                // on CornerRadius, so a later resize can overwrite it again.
                pill.SetCurrentValue(CornerRadiusProperty, new CornerRadius(radius));
            }
        }

        /// <summary>
        /// Has no change callback, so assigning it does not trigger recalculation; automatic values
        /// only arrive through RecalculateCornerRadius.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(Pill),
            new PropertyMetadata((PropertyChangedCallback)null));
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set
            {
                if (this.CornerRadius != value)
                {
                    SetValue(CornerRadiusProperty, value);
                    OnPropertyChanged(nameof(CornerRadius));
                }
            }
        }

        private static readonly DependencyProperty ProductBannerBackgroundProperty = DependencyProperty.Register(nameof(ProductBannerBackground), typeof(Brush), typeof(Pill),
            new PropertyMetadata(new SolidColorBrush()));
        private Brush ProductBannerBackground
        {
            get { return (Brush)GetValue(ProductBannerBackgroundProperty); }
            set
            {
                if (!Object.Equals(this.ProductBannerBackground, value))
                {
                    SetValue(ProductBannerBackgroundProperty, value);
                    OnPropertyChanged(nameof(ProductBannerBackground));
                }
            }
        }

        public static readonly DependencyProperty IconMarginProperty = DependencyProperty.Register(nameof(IconMargin), typeof(Thickness), typeof(Pill),
            new PropertyMetadata(new Thickness(14, 0, 0, 0)));
        public Thickness IconMargin
        {
            get { return (Thickness)GetValue(IconMarginProperty); }
            set
            {
                if (this.IconMargin != value)
                {
                    SetValue(IconMarginProperty, value);
                    OnPropertyChanged(nameof(IconMargin));
                }
            }
        }

        public static readonly DependencyProperty TextMarginProperty = DependencyProperty.Register(nameof(TextMargin), typeof(Thickness), typeof(Pill),
            new PropertyMetadata(new Thickness(9, 0, 11, 0)));
        public Thickness TextMargin
        {
            get { return (Thickness)GetValue(TextMarginProperty); }
            set
            {
                if (this.TextMargin != value)
                {
                    SetValue(TextMarginProperty, value);
                    OnPropertyChanged(nameof(TextMargin));
                }
            }
        }

        public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register(nameof(IconSize), typeof(double), typeof(Pill),
            new PropertyMetadata(20.0));
        public double IconSize
        {
            get { return (double)GetValue(IconSizeProperty); }
            set
            {
                if (this.IconSize != value)
                {
                    SetValue(IconSizeProperty, value);
                    OnPropertyChanged(nameof(IconSize));
                }
            }
        }

        public static readonly DependencyProperty TextFontSizeProperty = DependencyProperty.Register(nameof(TextFontSize), typeof(double), typeof(Pill),
            new PropertyMetadata(15.0));
        public double TextFontSize
        {
            get { return (double)GetValue(TextFontSizeProperty); }
            set
            {
                if (this.TextFontSize != value)
                {
                    SetValue(TextFontSizeProperty, value);
                    OnPropertyChanged(nameof(TextFontSize));
                }
            }
        }

        /// <summary>
        /// This class never reads or executes the command or ClickedParameter; they are plain
        /// values exposed for the template to use.
        /// </summary>
        public static readonly DependencyProperty ClickedCommandProperty = DependencyProperty.Register(nameof(ClickedCommand), typeof(ICommand), typeof(Pill),
            new PropertyMetadata(null));
        public ICommand ClickedCommand
        {
            get { return (ICommand)GetValue(ClickedCommandProperty); }
            set
            {
                if (!Object.Equals(this.ClickedCommand, value))
                {
                    SetValue(ClickedCommandProperty, value);
                    OnPropertyChanged(nameof(ClickedCommand));
                }
            }
        }

        public static readonly DependencyProperty ClickedParameterProperty = DependencyProperty.Register(nameof(ClickedParameter), typeof(object), typeof(Pill),
            new PropertyMetadata((PropertyChangedCallback)null));
        public object ClickedParameter
        {
            get { return (object)GetValue(ClickedParameterProperty); }
            set
            {
                if (!Object.Equals(this.ClickedParameter, value))
                {
                    SetValue(ClickedParameterProperty, value);
                    OnPropertyChanged(nameof(ClickedParameter));
                }
            }
        }

        /// <summary>
        /// Separate from FrameworkElement.MinHeight; the corner radius fallback reads MinHeight,
        /// not this value.
        /// </summary>
        public static readonly DependencyProperty MinBorderHeightProperty = DependencyProperty.Register(nameof(MinBorderHeight), typeof(double), typeof(Pill),
            new PropertyMetadata(40.0));
        public double MinBorderHeight
        {
            get { return (double)GetValue(MinBorderHeightProperty); }
            set
            {
                if (this.MinBorderHeight != value)
                {
                    SetValue(MinBorderHeightProperty, value);
                    OnPropertyChanged(nameof(MinBorderHeight));
                }
            }
        }

        /// <summary>
        /// Defaults to PillType.New, which FeatureTypeText does not list, so a fresh Pill shows the
        /// "Pill - Undefined" text.
        /// </summary>
        private static readonly DependencyProperty FeatureTypeProperty = DependencyProperty.Register(nameof(FeatureType), typeof(PillType), typeof(Pill),
            new PropertyMetadata(PillType.New, OnFeatureTypeChanged));

        private static void OnFeatureTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pill = d as Pill;

            if (pill != null)
            {
                // Runs for every change, including those made by bindings through SetValue, so the
                // icon name and label notifications are not limited to changes made through the
                // setter.
                pill.OnPropertyChanged("IconLeftName", nameof(FeatureTypeText));
            }
        }
        public PillType FeatureType
        {
            get { return (PillType)GetValue(FeatureTypeProperty); }
            set
            {
                if (this.FeatureType != value)
                {
                    SetValue(FeatureTypeProperty, value);
                    // The callback has already raised FeatureTypeText inside SetValue; this adds
                    // the FeatureType name itself.
                    OnPropertyChanged(nameof(FeatureTypeText));
                    OnPropertyChanged(nameof(FeatureType));
                }
            }
        }
        /// <summary>
        /// Recomputed on every read, so bound text only updates when a FeatureTypeText notification
        /// is raised. QuarantineNewThreats returns CustomText, which is null until set; any type
        /// not listed falls to the "Pill - Undefined" key.
        /// </summary>
        public ITranslatable FeatureTypeText
        {
            get
            {
                return FeatureType switch
                {
                    PillType.Active => L._I("Pill - Active"),
                    PillType.Expired => L._I("Pill - Expired"),
                    PillType.Extension => L._I("Pill - Extension"),
                    PillType.ExtensionDetected => L._I("Pill - ExtensionDetected"),
                    PillType.Upgrade => L._I("Pill - Upgrade"),
                    PillType.Web => L._I("Pill - Web"),
                    PillType.QuarantinedMalware => L._I("Pill - QuarantinedMalware"),
                    PillType.DeletedMalware => L._I("Pill - DeletedMalware"),
                    PillType.OrderFailed => L._I("Pill - OrderFailed"),
                    PillType.Discount => L._I("Pill - Discount"),
                    PillType.SubscriptionVerified => L._I("Pill - SubscriptionVerified"),
                    PillType.QuarantineNewThreats => CustomText,
                    PillType.ReenableAutoRenew => L._I("Pill - ReenableAutoRenew"),
                    PillType.ProcessFailed => L._I("Pill - ProcessFailed"),
                    _ => L._I("Pill - Undefined"),
                };
            }
        }
        public static readonly DependencyProperty CustomTextProperty = DependencyProperty.Register(nameof(CustomText), typeof(ITranslatable), typeof(Pill),
            new PropertyMetadata(null, (d, e) => (d as Pill)?.OnPropertyChanged(nameof(FeatureTypeText))));
        public ITranslatable CustomText
        {
            get { return (ITranslatable)GetValue(CustomTextProperty); }
            set
            {
                if (!Object.Equals(this.CustomText, value))
                {
                    SetValue(CustomTextProperty, value);
                    OnPropertyChanged(nameof(FeatureTypeText));
                    OnPropertyChanged(nameof(CustomText));
                }
            }
        }

        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register(nameof(TextWrapping), typeof(TextWrapping), typeof(Pill),
            new PropertyMetadata(TextWrapping.NoWrap));
        public TextWrapping TextWrapping
        {
            get { return (TextWrapping)GetValue(TextWrappingProperty); }
            set
            {
                if (this.TextWrapping != value)
                {
                    SetValue(TextWrappingProperty, value);
                    OnPropertyChanged(nameof(TextWrapping));
                }
            }
        }

        public Pill()
        {
            InitializeComponent();
            // Only LayoutRoot gets this data context, so bindings placed on the Pill element by
            // its parent still resolve against the parent's inherited data context.
            LayoutRoot.DataContext = this;

            // At construction ActualHeight is 0, so this uses MinHeight; Loaded and SizeChanged
            // redo it once real sizes exist.
            RecalculateCornerRadius(this);
            this.Loaded += (s, e) => RecalculateCornerRadius(this);
            this.SizeChanged += (s, e) => RecalculateCornerRadius(this);

            // On a language switch, listeners are told to re-read the icon name and CustomText so
            // translatable text is formatted again in the new locale.
            L.LocaleChanged += (s, e) =>
            {
                OnPropertyChanged("IconLeftName", nameof(CustomText));
            };
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Raises one event per name, in the order given; with no subscribers each iteration does
        /// nothing.
        /// </summary>
        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (string propertyName in propertyNames)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
