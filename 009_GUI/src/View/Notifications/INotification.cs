/*
 * Contract for a notification view. Close passes whether the notification was actioned, Actioned
 * is raised separately, and analytics name, type, source and optional properties describe it.
 * Locale and theme can be re-applied.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace GUI.View.Notifications;

internal interface INotification
{
    event CloseNotificationDelegate Close;
    event EventHandler Actioned;

    string AnalyticsName { get; }

    string AnalyticsType { get; }

    string AnalyticsSource { get; }

    Dictionary<string, object>? AnalyticsProperties { get; }

    ICommand CloseCommand { get; }

    void InvalidateLocale();

    void InvalidateTheme();
}

public delegate void CloseNotificationDelegate(bool wasActioned);
