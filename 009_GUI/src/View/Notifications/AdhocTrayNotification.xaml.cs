/*
 * Tray notification control built from a translatable title, message and optional button text,
 * with an optional hero image and number badge. The constructor stores every value and wraps the
 * caller's button and close actions in commands. It then loads the XAML and binds its root to
 * itself. Pressing the button runs the button action, raises Actioned, then raises Close with
 * true. Closing runs the close action and then raises Close with false. Locale and theme changes
 * are pushed by re-raising property changes and by forwarding the theme change to the header.
 */
using GUI.Model;
using PropertyChanged;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Utilizr;
using Utilizr.Globalisation;
using Utilizr.WPF;

namespace GUI.View.Notifications
{
    /// <summary>
    /// Interaction logic for AdhocTrayNotification.xaml
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public partial class AdhocTrayNotification : UserControl, INotification
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public event CloseNotificationDelegate Close;

        public event EventHandler Actioned;

        public ITranslatable Title { get; }
        public ITranslatable Message { get; }
        public ITranslatable ButtonText { get; }

        public ICommand ButtonCommand { get; }

        public ICommand CloseCommand { get; }

        public string HeroImage { get; }

        public bool HasHeroImage => !string.IsNullOrEmpty(HeroImage);

        public int HeroImageNumberBadge { get; set; }

        public Thickness HeroImageNumberBadgeMargin { get; set; }

        public string AnalyticsName { get; }

        public string AnalyticsType { get; }

        public string AnalyticsSource { get; }

        public Dictionary<string, object> AnalyticsProperties { get; }

        public SwishTextColour SwishTextColour { get; }


        public AdhocTrayNotification(string analyticsName,
            string analyticsType,
            string analyticsSource,
            ITranslatable title,
            ITranslatable message,
            ITranslatable buttonText = null,
            Action buttonAction = null,
            Action closeAction = null,
            string heroImage = null,
            SwishTextColour swishTextColour = SwishTextColour.Green,
            Dictionary<string, object> analyticsProperties = null,
            int heroImageNumberBadge = 0,
            Thickness? heroImageNumberBadgeMargin = null)
        {
            AnalyticsName = analyticsName;
            AnalyticsType = analyticsType;
            AnalyticsSource = analyticsSource;
            Title = title;
            Message = message;
            ButtonText = buttonText;
            HeroImage = heroImage;
            SwishTextColour = swishTextColour;
            AnalyticsProperties = analyticsProperties;
            HeroImageNumberBadge = heroImageNumberBadge;
            // A missing margin becomes a zero thickness, so the badge sits with no offset.
            HeroImageNumberBadgeMargin = heroImageNumberBadgeMargin ?? new Thickness(0);

            // Order matters: the caller's action runs first, then Actioned is raised, and only
            // then Close with true, so listeners of Close can tell the notification was acted on.
            ButtonCommand = new RelayCommand((obj) =>
            {
                buttonAction?.Invoke();

                OnActioned();

                OnClose(true);
            });

            // Closing never raises Actioned, and Close gets false.
            CloseCommand = new RelayCommand((obj) =>
            {
                closeAction?.Invoke();

                OnClose(false);
            });

            InitializeComponent();

            // The DataContext is set after InitializeComponent, because LayoutRoot exists only
            // once the XAML has been loaded.
            LayoutRoot.DataContext = this;
        }

        public void InvalidateLocale()
        {
            // The translatable objects themselves are unchanged; raising change notices makes the
            // bindings read their text again in the new language.
            OnPropertyChanged(nameof(Title), nameof(Message), nameof(ButtonText));
        }

        public void InvalidateTheme()
        {
            header.InvalidateTheme();
        }

        protected virtual void OnActioned()
        {
            Actioned?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnClose(bool wasActioned)
        {
            Close?.Invoke(wasActioned);
        }

        /// <summary>
        /// Raises one PropertyChanged event per name, in the given order; with no names it raises
        /// nothing.
        /// </summary>
        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
