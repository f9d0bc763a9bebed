/*
 * Tray notification with two action buttons and a toggle for not showing it again. Each button
 * runs its caller-supplied action, then saves the toggle, then raises Actioned and Close(true).
 * Saving happens only when the toggle is on: it asks the service over IPC to mark this
 * notification type done, and on success adds the type to ShownOnceNotifications. Dismissing
 * without a button skips the action and Actioned, raises Close(false), and still saves the toggle.
 */
using GUI.Model;
using GUI.Util;
using Ipc.Protos.SSApp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;

namespace GUI.View.Notifications;

public partial class OnceAdhocTrayNotification : UserControl, INotification, INotifyPropertyChanged
{
    private readonly ShowOnceNotification _notificationType;

    public event PropertyChangedEventHandler PropertyChanged;
    public event CloseNotificationDelegate Close;
    public event EventHandler Actioned;

    public string AnalyticsName { get; }
    public string AnalyticsType { get; }
    public string AnalyticsSource { get; }
    public Dictionary<string, object> AnalyticsProperties { get; }

    public ITranslatable Title { get; }
    public ITranslatable Message { get; }
    /// <summary>
    /// Only this text is fixed here; the other texts come from the caller, and InvalidateLocale
    /// re-announces all of them.
    /// </summary>
    public ITranslatable DontShowAgainText { get; set; } = L._I("Don't show again");
    public ITranslatable PrimaryButtonText { get; }
    public ITranslatable SecondaryButtonText { get; }

    public ICommand PrimaryButtonCommand { get; }
    public ICommand SecondaryButtonCommand { get; }
    public ICommand ToggleDontShowStateCommand { get; }
    public ICommand CloseCommand { get; }

    public bool DontShowAgain { get; set; }
    public SwishTextColour SwishTextColour { get; set; }

    /// <summary>
    /// Both click actions are required, because a button press invokes them directly; the analytics
    /// values are only stored for the notification host.
    /// </summary>
    public OnceAdhocTrayNotification(string analyticsName, string analyticsType, string analyticsSource, ShowOnceNotification onceNotificationType, ITranslatable title, ITranslatable message, ITranslatable primaryButtonText, ITranslatable secondaryButtonText, Action primaryButtonClick, Action secondaryButtonClick, Dictionary<string, object> analyticsProperties = null)
    {
        AnalyticsName = analyticsName;
        AnalyticsType = analyticsType;
        AnalyticsSource = analyticsSource;
        _notificationType = onceNotificationType;
        Title = title;
        Message = message;
        PrimaryButtonText = primaryButtonText;
        SecondaryButtonText = secondaryButtonText;
        AnalyticsProperties = analyticsProperties;

        PrimaryButtonCommand = new RelayCommand(obj =>
        {
            // The caller's action runs first, then the toggle is saved, and only then are Actioned
            // and Close(true) raised.
            primaryButtonClick();
            RememberDontShowChoice();
            OnActioned();
            OnClose(true);
        });

        SecondaryButtonCommand = new RelayCommand(obj =>
        {
            secondaryButtonClick();
            RememberDontShowChoice();
            OnActioned();
            OnClose(true);
        });

        ToggleDontShowStateCommand = new RelayCommand(obj =>
        {
            DontShowAgain = !DontShowAgain;
        });

        CloseCommand = new RelayCommand(obj =>
        {
            // Dismissal still honours the toggle, but it raises Close(false) and does not raise
            // Actioned.
            RememberDontShowChoice();
            OnClose(false);
        });

        // Commands are created before InitializeComponent and the DataContext assignment, so
        // bindings find them on their first evaluation.
        InitializeComponent();
        LayoutRoot.DataContext = this;
    }

    public void InvalidateLocale()
    {
        OnPropertyChanged(nameof(Title), nameof(Message), nameof(DontShowAgainText), nameof(PrimaryButtonText), nameof(SecondaryButtonText));
    }

    public void InvalidateTheme()
    {
        // Theme refresh is delegated to the header element declared in the XAML.
        header.InvalidateTheme();
    }

    /// <summary>
    /// Does nothing unless the toggle is on. The IPC call is started here but not awaited.
    /// </summary>
    private void RememberDontShowChoice()
    {
        if (!DontShowAgain)
            return;

        try
        {
            IpcClients.InvokeAsync<SSApp.SSAppClient>(async app =>
            {
                var response = await app.SetShowOnceNotificationDoneAsync(new ShowOnceNotificationDoneRequest
                {
                    NotificationToPrevent = _notificationType
                });

                // Local state changes only when the service reports success; otherwise
                // ShownOnceNotifications is left untouched.
                if (response.WasSuccessful)
                {
                    ServiceState.UIState.ShownOnceNotifications.Add(_notificationType);
                }
            });
        }
        catch (Exception ex)
        {
            // The exception is logged and not rethrown, so it does not stop the button's close
            // sequence.
            Log.Exception("OnceAdhocTrayNotification", ex, $"Failed to save choice for {_notificationType}");
        }
    }

    protected virtual void OnActioned()
    {
        Actioned?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// wasActioned is true for the two buttons and false for plain dismissal.
    /// </summary>
    protected virtual void OnClose(bool wasActioned)
    {
        Close?.Invoke(wasActioned);
    }

    /// <summary>
    /// Raises one PropertyChanged per name, in the order given.
    /// </summary>
    protected virtual void OnPropertyChanged(params string[] propertyNames)
    {
        foreach (var propertyName in propertyNames)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
