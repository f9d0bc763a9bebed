/*
 * A WPF user control that shows a badge for one of two app stores, picking its text keys, icon key
 * and icon size from the StoreType dependency property. It sets itself as the data context of its
 * layout root, so the markup binds to these computed properties. Whenever the store type changes,
 * whether through the property setter or the property system's callback, it raises change
 * notifications for them. While loaded, it also re-announces the store text and icon on each
 * locale change.
 */
using PropertyChanged;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Utilizr.Globalisation;

namespace GUI.Controls
{
    [AddINotifyPropertyChangedInterface]
    public partial class AppStoreLogos : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// AppStore is the default; the callback handles changes that skip the property setter,
        /// such as bindings, styles or direct SetValue calls.
        /// </summary>
        private static readonly DependencyProperty StoreTypeProperty = DependencyProperty.Register(
            "StoreType",
            typeof(StoreType),
            typeof(AppStoreLogos),
            new PropertyMetadata(
                StoreType.AppStore,
                new PropertyChangedCallback(OnStoreTypeChanged)
            )
        );

        public StoreType StoreType
        {
            get { return (StoreType)GetValue(StoreTypeProperty); }
            set
            {
                // Returning on an equal value keeps a repeated assignment from raising
                // notifications when nothing changed.
                if (StoreType == value)
                {
                    return;
                }

                SetValue(StoreTypeProperty, value);
                OnPropertyChanged(nameof(StoreText));
                OnPropertyChanged(nameof(Icon));
                OnPropertyChanged(nameof(InfoText));
                OnPropertyChanged(nameof(IconWidth));
                OnPropertyChanged(nameof(IconHeight));
                OnPropertyChanged(nameof(StoreType));
            }
        }

        public ITranslatable StoreText => StoreType == StoreType.AppStore ? L._I("AppStore_Logos") : L._I("PlayStore_Logos");

        public string Icon => StoreType == StoreType.AppStore ? "AppStore_Logos" : "PlayStore_Logos";

        public ITranslatable InfoText => StoreType == StoreType.AppStore ? L._I("AppStore_IconLogo_Text") : L._I("PlayStore_IconLogo_Text");

        /// <summary>
        /// Any value other than AppStore takes the Play Store branch, so its icon is 22 by 25
        /// instead of 20 by 23.
        /// </summary>
        public double IconWidth => StoreType == StoreType.AppStore ? 20 : 22;

        public double IconHeight => StoreType == StoreType.AppStore ? 23 : 25;

        public AppStoreLogos()
        {
            InitializeComponent();
            ((FrameworkElement)LayoutRoot).DataContext = (object)this;
            // The handler is attached to a static event only while the control is loaded, so that
            // event does not keep a discarded control alive; a load catches up on a missed change.
            Loaded += (s, e) => { L.LocaleChanged -= LocaleChanged; L.LocaleChanged += LocaleChanged; LocaleChanged(this, EventArgs.Empty); };
            Unloaded += (s, e) => L.LocaleChanged -= LocaleChanged;
        }

        private void LocaleChanged(object s, EventArgs e)
        {
            // Raising these notifications makes bindings read the properties again after a locale
            // switch.
            OnPropertyChanged(nameof(StoreText), nameof(Icon));
        }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            // Each name raises its own event, an empty array raises none, and with no subscribers
            // nothing is invoked.
            foreach (string str in propertyNames)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(str));
        }

        private static void OnStoreTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Any object that is not this control, including null, is ignored.
            if (!(d is AppStoreLogos appStoreLogos))
                return;
            appStoreLogos?.OnPropertyChanged(new string[1] { "StoreText" });
            appStoreLogos?.OnPropertyChanged(new string[1] { "Icon" });
            appStoreLogos?.OnPropertyChanged(new string[1] { "InfoText" });
            appStoreLogos?.OnPropertyChanged(new string[1] { "IconWidth" });
            appStoreLogos?.OnPropertyChanged(new string[1] { "IconHeight" });
        }
    }
}
