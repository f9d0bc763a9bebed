/*
 * Collects the clean-up scan results, such as junk, tracking cookies, startup programs and
 * browsers, along with the scan's start and finish times. Callers use RecordStart before scanning,
 * fill each scanner's id, found items and summary, then await RecordFinish. RecordFinish stamps
 * the finish time and reports the summaries to the app service over IPC unless all four summaries
 * are null. Each Create method builds one scanner's results view model only when that scanner's
 * id, summary and found items are all set, and returns null otherwise.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ipc.Protos.Browser;
using Ipc.Protos.JunkCleaner;
using Ipc.Protos.StartupPrograms;
using Ipc.Protos.SSApp;
using Utilizr.Extensions;
using Utilizr.Logging;
using GUI.Util;

namespace GUI.Model
{
    public class CleanUpResults
    {
        public string JunkScannerId { get; set; }

        public Dictionary<JunkCleanerType, JunkCategoryWrapper> JunkCleanerFound { get; set; }

        public JunkCleanerScanSummary JunkCleanerSummary { get; set; }

        public string TrackingCookieScannerId { get; set; }

        public Dictionary<Browser, TrackingCookieWrapper> TrackingCookies { get; set; }

        public TrackingCookieProgressSummary TrackingCookieSummary { get; set; }

        public string StartupProgramScannerId { get; set; }

        public List<StartupProgram> StartupProgramsFound { get; set; }

        public StartupProgramSummary StartupProgramSummary { get; set; }

        public string BrowsersScannerId { get; set; }

        public List<BrowserItem> Browsers { get; set; }

        public BrowserScanProgressSummary BrowserSummary { get; set; }

        /// <summary>
        /// Stays at default(DateTime) until RecordStart is called, and that default is what gets
        /// reported if RecordStart is skipped.
        /// </summary>
        public DateTime StartedUtc { get; private set; }

        public DateTime FinishedUtc { get; private set; }

        public void RecordStart()
        {
            StartedUtc = DateTime.UtcNow;
        }

        public async Task RecordFinish(bool isScheduled = false)
        {
            // Set before the early return, so FinishedUtc is recorded even when nothing is
            // reported.
            FinishedUtc = DateTime.UtcNow;

            // One non-null summary is enough to send the request. For example, a run that only
            // scanned junk still reports, with the other three result fields left unset.
            if (JunkCleanerSummary == null && TrackingCookieSummary == null && StartupProgramSummary == null && BrowserSummary == null)
                return;

            // Any exception from the IPC call is logged and swallowed, so a failed report never
            // reaches the caller of RecordFinish.
            try
            {
                await IpcClients.InvokeAsync<SSApp.SSAppClient>(async app =>
                {
                    await app.SetCleanUpScanDoneAsync(new CleanUpDoneRequest()
                    {
                        IsScheduled = isScheduled,
                        ScanStartedUtc = StartedUtc.ToUnixTimestamp(),
                        ScanFinishedUtc = FinishedUtc.ToUnixTimestamp(),
                        JunkResults = JunkCleanerSummary,
                        TrackingCookieResults = TrackingCookieSummary,
                        StartupProgramResults = StartupProgramSummary,
                        BrowserResults = BrowserSummary
                    });
                });
            }
            catch (Exception e)
            {
                Log.Exception(nameof(CleanUpResults), e);
            }
        }

        public GUI.ViewModel.Home.MultiScannerJunkResultsViewModel CreateJunkViewModel(GUI.ViewModel.MainWindowViewModel mainWindowViewModel, bool fromOnboardingScan)
        {
            // All three values must be present. For example, a junk summary with a null
            // JunkCleanerFound dictionary makes this return null.
            if (JunkScannerId != null && JunkCleanerSummary != null && JunkCleanerFound is not null)
            {
                return new GUI.ViewModel.Home.MultiScannerJunkResultsViewModel(mainWindowViewModel, JunkScannerId, fromOnboardingScan, JunkCleanerSummary, JunkCleanerFound);
            }
            return null;
        }

        public GUI.ViewModel.Home.MultiScannerTrackingCookieResultsViewModel CreateTrackingCookiesViewModel(GUI.ViewModel.MainWindowViewModel mainWindowViewModel, bool fromOnboardingScan)
        {
            // Same rule as the junk case: the id, summary and cookie dictionary are all required,
            // or no view model is created.
            if (TrackingCookieScannerId != null && TrackingCookieSummary != null && TrackingCookies != null)
            {
                return new GUI.ViewModel.Home.MultiScannerTrackingCookieResultsViewModel(mainWindowViewModel, TrackingCookieScannerId, fromOnboardingScan, TrackingCookieSummary, TrackingCookies);
            }
            return null;
        }

        public GUI.ViewModel.Home.MultiScannerStartupProgramsResultsViewModel CreateStartupProgramsViewModel(GUI.ViewModel.MainWindowViewModel mainWindowViewModel, bool fromOnboardingScan)
        {
            // A null summary or a null program list makes this return null, even when the scanner
            // id is set.
            if (StartupProgramScannerId != null && StartupProgramSummary != null && StartupProgramsFound != null)
            {
                return new GUI.ViewModel.Home.MultiScannerStartupProgramsResultsViewModel(mainWindowViewModel, StartupProgramScannerId, fromOnboardingScan, StartupProgramSummary, StartupProgramsFound);
            }
            return null;
        }

        public GUI.ViewModel.Home.MultiScannerBrowserResultsViewModel CreateBrowsersViewModel(GUI.ViewModel.MainWindowViewModel mainWindowViewModel, bool fromOnboardingScan)
        {
            // Returns null unless the id, the summary and the browser list are all non-null.
            if (BrowsersScannerId != null && BrowserSummary != null && Browsers != null)
            {
                return new GUI.ViewModel.Home.MultiScannerBrowserResultsViewModel(mainWindowViewModel, BrowsersScannerId, fromOnboardingScan, BrowserSummary, Browsers);
            }
            return null;
        }
    }
}
