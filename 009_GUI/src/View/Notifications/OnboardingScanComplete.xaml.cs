using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using GUI.ViewModel;
using Utilizr.Globalisation;
using Utilizr.WPF;

namespace GUI.View.Notifications
{
    /// <summary>
    /// Tray notification shown when the onboarding scan has finished; its button opens the app.
    /// </summary>
    public partial class OnboardingScanComplete : UserControl, INotification, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event CloseNotificationDelegate Close;
        public event EventHandler Actioned;

        public string AnalyticsName { get; } = "onboarding_scan_complete";
        public string AnalyticsType { get; } = "scan";
        public string AnalyticsSource { get; } = "onboarding";
        public Dictionary<string, object> AnalyticsProperties { get; }

        public int MalwareCount { get; }

        public ITranslatable Title { get; } = L._I("Scan complete");

        public ITranslatable Message => MalwareCount > 0
            ? L._IP("{0} threat was found", "{0} threats were found", () => MalwareCount, () => L.Args(MalwareCount))
            : L._I("No threats were found");

        public ITranslatable ButtonText { get; } = L._I("View results");

        public ICommand ButtonCommand { get; }
        public ICommand CloseCommand { get; }

        public OnboardingScanComplete(MainWindowViewModel mainWindowViewModel, int malwareCount)
        {
            MalwareCount = malwareCount;
            AnalyticsProperties = new Dictionary<string, object> { { "malware_count", malwareCount } };

            ButtonCommand = new RelayCommand(obj =>
            {
                mainWindowViewModel.OpenWindowAndBringIntoFocus(null, true);
                Actioned?.Invoke(this, EventArgs.Empty);
                Close?.Invoke(true);
            });
            CloseCommand = new RelayCommand(obj => Close?.Invoke(false));

            InitializeComponent();
            LayoutRoot.DataContext = this;
        }

        public void InvalidateLocale()
        {
            OnPropertyChanged(nameof(Title), nameof(Message), nameof(ButtonText));
        }

        public void InvalidateTheme()
        {
            header.InvalidateTheme();
        }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
