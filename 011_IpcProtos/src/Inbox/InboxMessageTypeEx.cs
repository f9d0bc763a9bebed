namespace Ipc.Protos.Inbox;

public static class InboxMessageTypeEx
{
    public static bool IsNotification(this InboxMessageType message)
    {
        return message == InboxMessageType.MonthlyRoundupFree
               || message == InboxMessageType.MonthlyRoundupTrialExpired
               || message == InboxMessageType.TrialExpiredNowRoundup
               || message == InboxMessageType.MonthlyRoundupPaid
               || message == InboxMessageType.MonthlyRoundupPaidExpired
               || message == InboxMessageType.DataBreachFound
               || message == InboxMessageType.RealtimeDetection;
    }

    public static bool IsActivityLog(this InboxMessageType message)
    {
        // Exact complement of IsNotification, so each message is in exactly one of the two lists,
        // and any type not listed there is an activity entry.
        return !message.IsNotification();
    }

    /// <summary>
    /// Notification types that include in badge count.
    ///
    /// - Monthly round-up notification is included in badge count when showMonthlyRoundUpNotificationBadge is true.
    /// - Realtime detection and Data breach found notifications are always included in badge count.
    /// </summary>
    public static bool IncludeInBadgeCount(this InboxMessageType message, bool showMonthlyRoundUpNotificationBadge)
    {
        // && binds tighter than ||, so the flag gates only the five round-up types; data breach
        // and realtime detection always count. Every type counted here is also a notification.
        return message == InboxMessageType.MonthlyRoundupFree && showMonthlyRoundUpNotificationBadge ||
               message == InboxMessageType.MonthlyRoundupTrialExpired && showMonthlyRoundUpNotificationBadge ||
               message == InboxMessageType.TrialExpiredNowRoundup && showMonthlyRoundUpNotificationBadge ||
               message == InboxMessageType.MonthlyRoundupPaid && showMonthlyRoundUpNotificationBadge ||
               message == InboxMessageType.MonthlyRoundupPaidExpired && showMonthlyRoundUpNotificationBadge ||
               message == InboxMessageType.DataBreachFound ||
               message == InboxMessageType.RealtimeDetection;
    }
}
