/*
 * Builds the view model for an inbox message about a finished clean-up scan. It reads the
 * CleanUpScanData payload from the message and turns it into a fixed list of labelled data points,
 * which the CleanUpScanDone view shows with this object as its data context. Some values are
 * passed as lambdas over ViewData rather than as ready strings. On a locale change, the base state
 * and every data point are refreshed.
 */
using GUI.Model;
using GUI.Util;
using GUI.View.Inbox.Messages;
using GUI.ViewModel.Navigation;
using Ipc.Protos.Inbox;
using Ipc.Protos.Inbox.Model;
using System;
using System.Collections.Generic;
using Utilizr.Globalisation;
using Utilizr.Globalisation.Extensions;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Inbox.Messages
{
    internal class CleanUpScanDoneViewModel : NavigationBarFlyoutMenuItemInboxEntryViewModel
    {
        public ITranslatable MessageTitle => L._I(ami.bol.alv());
        public CleanUpScanData ViewData { get; }
        public List<InboxDataPoint> Data { get; }

        public CleanUpScanDoneViewModel(InboxMessage message, Action<InboxMessage>? markAsReadCallback) : base(message, markAsReadCallback, ami.bol.ff())
        {
            // LazyUI defers building the CleanUpScanDone view until it is asked for, and then
            // binds it to this object.
            View = new LazyUI(() => new CleanUpScanDone { DataContext = this });
            // ViewData must be assigned before Data is built, because every data point below reads
            // from it.
            ViewData = message.GetViewData<CleanUpScanData>();
            // Each entry pairs a label with a value. The five size rows each show an item count
            // together with a byte total formatted by ByteConverter.ToBytesString. The scan
            // duration is computed from ScanDurationSeconds by InboxTimestampHelper.DurationText
            // inside a lambda. The last three rows format their counts with ToString.
            Data = new List<InboxDataPoint>
            {
                new InboxDataPoint(L._I(ami.bol.alW()), ViewData.IsScheduled ? L._I(ami.bol.alX()) : L._I(ami.bol.alw())),
                new InboxDataPoint(L._I(ami.bol.OZ()), ViewData.ScanStarted),
                new InboxDataPoint(L._I("Date scan ended"), ViewData.ScanCompleted),
                new InboxDataPoint(L._I(ami.bol.alx()), () => InboxTimestampHelper.DurationText(ViewData.ScanDurationSeconds)),
                new InboxDataPoint(L._I(ami.bol.Td()), L._IP(ami.bol.alY(), ami.bol.aly(), () => ViewData.CachedWindowsUpdates, () => L.Args(ViewData.CachedWindowsUpdates, ByteConverter.ToBytesString(ViewData.CachedWindowsUpdatesBytes, 0, false)))),
                new InboxDataPoint(L._I(ami.bol.Tc()), L._IP(ami.bol.alY(), ami.bol.aly(), () => ViewData.TemporaryFiles, () => L.Args(ViewData.TemporaryFiles, ByteConverter.ToBytesString(ViewData.TemporaryFilesBytes, 0, false)))),
                new InboxDataPoint(L._I(ami.bol.TD()), L._IP(ami.bol.alY(), ami.bol.aly(), () => ViewData.ThumbnailFiles, () => L.Args(ViewData.ThumbnailFiles, ByteConverter.ToBytesString(ViewData.ThumbnailFilesBytes, 0, false)))),
                new InboxDataPoint(L._I(ami.bol.TE()), L._IP(ami.bol.alY(), ami.bol.aly(), () => ViewData.WerFiles, () => L.Args(ViewData.WerFiles, ByteConverter.ToBytesString(ViewData.WerFilesBytes, 0, false)))),
                new InboxDataPoint(L._I(ami.bol.Te()), L._IP(ami.bol.alY(), ami.bol.aly(), () => ViewData.WindowsLogs, () => L.Args(ViewData.WindowsLogs, ByteConverter.ToBytesString(ViewData.WindowsLogsBytes, 0, false)))),
                new InboxDataPoint(L._I(ami.bol.alZ()), ViewData.TrackingCookies.ToString(ami.bol.aBx())),
                new InboxDataPoint(L._I(ami.bol.alz()), ViewData.StartupProgramsEnabled.ToString(ami.bol.aBx())),
                new InboxDataPoint(L._I(ami.bol.aMA()), ViewData.BrowserItems.ToString(ami.bol.aBx())),
            };
        }
        
        public override void InvalidateLocale()
        {
            base.InvalidateLocale();
            // The base call does not reach these data points, so each one is told to re-translate
            // its label and value.
            Data.ForEach(p => p.InvalidateLocale());
        }
    }
}
