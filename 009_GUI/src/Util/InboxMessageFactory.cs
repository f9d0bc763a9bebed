/*
 * Turns an inbox message into the view model shown for it in the navigation bar's inbox flyout,
 * choosing the view model class by the message's ViewId. Each view model receives the message and
 * the mark-as-read callback. Scan-result and monthly-roundup entries also receive the main window
 * view model. A ViewId with no match yields null and a logged warning, so callers must handle a
 * null result.
 */
using System;
using GUI.ViewModel;
using GUI.ViewModel.Inbox.Messages;
using Ipc.Protos.Inbox;
using GUI.ViewModel.Navigation;
using Utilizr.Logging;

namespace GUI.Util
{
    internal class InboxMessageFactory
    {
        /// <summary>
        /// The markAsReadCallback is not called here. It is only passed into the created view
        /// model, which decides when to invoke it.
        /// </summary>
        public static NavigationBarFlyoutMenuItemInboxEntryViewModel? CreateViewModel(
            InboxMessage message,
            Action<InboxMessage> markAsReadCallback,
            MainWindowViewModel mainWindowViewModel)
        {
            // Many ViewId values share one view model. For example, both CusLessThreats and
            // CusNoThreats produce a CleanUpScanDoneViewModel. A new InboxMessageType needs its
            // own arm here, or it falls to the discard arm and produces null.
            NavigationBarFlyoutMenuItemInboxEntryViewModel? entity = message.ViewId switch
            {
                InboxMessageType.RealtimeDetection => new RealtimeDetectionEventViewModel(message, markAsReadCallback),

                InboxMessageType.ResolvedResult or
                InboxMessageType.ResolvedResultOneThreat or
                InboxMessageType.ResolvedResultMultipleThreats or
                InboxMessageType.ResolvedResultThreatRemoved or
                InboxMessageType.ResolvedResultNoThreatsFound or
                InboxMessageType.MultipleThreatsClean or
                InboxMessageType.QuickScanMultipleThreatsClean or
                InboxMessageType.FullScanMultipleThreatsClean or
                InboxMessageType.QuickScanResultOneThreatRemoved or
                InboxMessageType.QuickScanResultMultipleThreatsRemoved or
                InboxMessageType.QuickScanResultMultipleThreats or
                InboxMessageType.MultipleThreatsCleanResult or
                InboxMessageType.QuickScanNoThreats or
                InboxMessageType.MultipleThreatsThreatDeleted or
                InboxMessageType.ScheduledScanResultMultipleThreats or
                InboxMessageType.ManualScanResultMultipleThreats => new OnDemandScanDoneViewModel(message, markAsReadCallback, mainWindowViewModel),

                InboxMessageType.CusLessThreats or
                InboxMessageType.CusNoThreats => new CleanUpScanDoneViewModel(message, markAsReadCallback),

                InboxMessageType.MonthlyRoundupFree or
                InboxMessageType.MonthlyRoundupTrialExpired or
                InboxMessageType.MonthlyRoundupPaid or
                InboxMessageType.TrialExpiredNowRoundup or
                InboxMessageType.MonthlyRoundupPaidExpired => new MonthlyRoundUpViewModel(message, markAsReadCallback, mainWindowViewModel),

                InboxMessageType.AppUpdated => new AppUpdatedViewModel(message, markAsReadCallback),

                InboxMessageType.DataBreachFound => new DataBreachAlertViewModel(message, markAsReadCallback),

                InboxMessageType.UninstallEvent => new AppUninstalledViewModel(message, markAsReadCallback),

                _ => null
            };

            // Nothing is thrown for an unmapped type. The warning below is the only trace, and the
            // null is returned to the caller unchanged.
            if (entity == null)
            {
                Log.Warning(
                    "Failed to create InboxMessageViewModel",
                    $"There was no handler for 'InboxMessageViewType.{message.ViewId}'"
                );
            }

            return entity;
        }
    }
}
