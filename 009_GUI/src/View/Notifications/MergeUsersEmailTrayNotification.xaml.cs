using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using Utilizr.Globalisation;
using Utilizr.WPF;

namespace GUI.View.Notifications
{
    /// <summary>
    /// Tray notification telling the user that their accounts were merged under one e-mail
    /// address.
    /// </summary>
    public partial class MergeUsersEmailTrayNotification : UserControl, INotification, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event CloseNotificationDelegate Close;
        public event EventHandler Actioned;

        public string AnalyticsName { get; } = "merge_users_email";
        public string AnalyticsType { get; } = "account";
        public string AnalyticsSource { get; }
        public Dictionary<string, object> AnalyticsProperties { get; }

        public ITranslatable Title { get; } = L._I("Your accounts have been merged");
        public ITranslatable Message { get; } = L._I("Check your e-mail for the details of your merged account.");
        public ITranslatable ButtonText { get; } = L._I("OK");

        public ICommand ButtonCommand { get; }
        public ICommand CloseCommand { get; }

        public MergeUsersEmailTrayNotification(bool userInitiated)
        {
            AnalyticsSource = userInitiated ? "user" : "service";
            AnalyticsProperties = new Dictionary<string, object> { { "user_initiated", userInitiated } };
            ButtonCommand = new RelayCommand(obj =>
            {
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
