/*
 * Runs a data breach check for one email over IPC while showing a scripted progress display with
 * timed steps. The constructor sets up a progress bar with five segments and two time estimators.
 * StartScan then runs a text-and-step sequence on one task and the IPC request on another. The two
 * tasks share a local error flag: a failed request sets it, marks the progress as failed and
 * rethrows, and the step sequence stops advancing at its next check. On success the request task
 * waits for the step sequence before finishing, so a result is only returned after the scripted
 * steps end.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AntivirusLibrary;
using GUI.Controls;
using GUI.Model;
using GUI.Util;
using Ipc.Protos.DataBreach;
using Utilizr.Globalisation;
using Utilizr.Util;
using Utilizr.WPF;

namespace GUI.ViewModel.Home
{
    public class DataBreachScanningViewModel : ParentViewModel
    {
        public ProgressViewModel ProgressViewModel { get; }

        private string _ScannedEmail;
        public string ScannedEmail
        {
            get => _ScannedEmail;
            private set
            {
                if (string.Equals(_ScannedEmail, value, StringComparison.Ordinal))
                    return;

                _ScannedEmail = value;
                OnPropertyChanged(nameof(ScannedEmail));
            }
        }

        // Used to estimate how much time it takes to complete a segment (3 seconds)
        private const int SEGMENT_DELAY_SECONDS = 3;
        /// <summary>
        /// Shared by the three middle bar segments, each estimated at 3 * 1000 = 3000 ms.
        /// </summary>
        private readonly ScanProgressEstimator _segmentEstimator;

        // Used to estimate how much time it takes to for the dbscan to complete (18 seconds)
        private const int SINGLE_ESTIMATOR_TIME_DELAY_SECONDS = 18;
        /// <summary>
        /// Drives only the separate overall segment passed to ProgressViewModel, estimated at 18 *
        /// 1000 = 18000 ms.
        /// </summary>
        private readonly ScanProgressEstimator _progressScanEstimator;

        public DataBreachScanningViewModel()
        {
            //object used to estimate how long this segment should take
            _segmentEstimator = new ScanProgressEstimator();
            _segmentEstimator.AddSegments(new ProgressEstimatorSegment(SEGMENT_DELAY_SECONDS * 1000));

            //object used to estimate how long the db scan should take
            _progressScanEstimator = new ScanProgressEstimator();
            _progressScanEstimator.AddSegments(new ProgressEstimatorSegment(SINGLE_ESTIMATOR_TIME_DELAY_SECONDS * 1000));

            // Five segments in order: pending, system check, checking database, scanning for
            // breaches and finished. StartScan moves through them with four Next calls, so adding
            // or removing a segment changes which step each call lands on.
            List<ScannerProgressBarSegment> barSegments = new List<ScannerProgressBarSegment>
                                                          {
                                                              new ScannerProgressBarSegment(L.Key.DataBreach_ProgressScreen_ProgressBar_Segment_Pending,
                                                                                            null,
                                                                                            ScannersOverallColour.Blue,
                                                                                            null,
                                                                                            true,
                                                                                            false),
                                                              new ScannerProgressBarSegment(L.Key.DataBreach_ProgressScreen_ProgressBar_Segment_SystemCheck,
                                                                                            _segmentEstimator,
                                                                                            ScannersOverallColour.Blue),

                                                              new ScannerProgressBarSegment(L.Key.DataBreach_ProgressScreen_ProgressBar_Segment_CheckingDatabase,
                                                                                            _segmentEstimator,
                                                                                            ScannersOverallColour.Blue),

                                                              new ScannerProgressBarSegment(L.Key.DataBreach_ProgressScreen_ProgressBar_Segment_ScanningForBreaches,
                                                                                            _segmentEstimator,
                                                                                            ScannersOverallColour.Blue),

                                                              new ScannerProgressBarSegment(L.Key.DataBreach_ProgressScreen_ProgressBar_Segment_Finished,
                                                                                            null,
                                                                                            ScannersOverallColour.Blue,
                                                                                            null,
                                                                                            false)
                                                          };

            // The last argument is a separate segment timed by _progressScanEstimator, apart from
            // the five listed ones.
            ProgressViewModel = new ProgressViewModel(barSegments,
                                                      ScanSupportedActionButtons.None,
                                                      false,
                                                      false,
                                                      null,
                                                      new ScannerProgressBarSegment(L.Key.DataBreach_ProgressScreen_ProgressBar_Segment_ScanningForBreaches,
                                                                                    _progressScanEstimator,
                                                                                    ScannersOverallColour.Blue))
                                {
                                    TitleText         = L._I(L.Key.DataBreach_ScanningTitle),
                                    IsPauseResumeEnabled = true
                                };

            // Segment labels are passed as keys rather than text, and the progress view is asked
            // to refresh them whenever the language changes.
            L.LocaleChanged += (s, e) =>
            {
                ProgressViewModel.InvalidateLocale();
            };
        }

        /// <summary>
        /// Returns the service's response, or rethrows the IPC exception after marking the progress
        /// as failed. Even with a fast reply, the call takes at least 1.5 + 3 + 3 + 3 = 10.5 s of
        /// scripted steps plus 1.5 s at the end, about 12 s.
        /// </summary>
        public async Task<CheckEmailResponse> StartScan(string email)
        {
            ScannedEmail = email;

            ProgressViewModel.Start();
            var errorFlag = false;

            // Not awaited here, so the steps run alongside the request; only the success path
            // awaits it, and it sets ProgressViewModel properties from a thread pool thread.
            var uiTextSegmentTask = Task.Run(async () =>
            {
                // Set the message for the first step
                ProgressViewModel.MessageText = L._I(L.Key.DataBreach_ProgressScreen_MessageText_SystemCheck);
                // Set the progress of the first segment to 100% because this segment has to complete instantly
                ProgressViewModel.OverallProgressBarCurrentItem.ScanProgress = 1;

                // errorFlag is checked after each delay, so a failed request stops any further
                // Next calls; the last delay has no check because nothing follows it.
                await Task.Delay(1500);

                if (errorFlag)
                    return;
                ProgressViewModel.Next(animateCurrentFinished: false);

                ProgressViewModel.MessageText = L._I(L.Key.DataBreach_ProgressScreen_MessageText_CheckingDatabase);
                await Task.Delay(3000);

                if (errorFlag)
                    return;
                ProgressViewModel.Next(true, false);

                ProgressViewModel.MessageText = L._I(L.Key.DataBreach_ProgressScreen_MessageText_ScanningForBreaches);
                await Task.Delay(3000);

                if (errorFlag)
                    return;
                ProgressViewModel.Next(true, false);

                ProgressViewModel.MessageText = L._I(L.Key.DataBreach_ProgressScreen_MessageText_Finishing);
                await Task.Delay(3000);
            });

            return await Task.Run(async () =>
            {
                // The language is read from the current locale at the moment the request is built.
                var breachRequest = new CheckEmailRequest
                {
                    Email    = email,
                    Language = L.CurrentLanguage
                };

                // Making a request to the data breach service to perform a scan of the email that was inputed
                CheckEmailResponse response;
                try
                {
                    response = await IpcClients.InvokeAsync<Ipc.Protos.DataBreach.DataBreach.DataBreachClient, CheckEmailResponse>(async (dataBreachClient) =>
                    {
                        return await dataBreachClient.CheckEmailAsync(breachRequest);
                    });
                }
                catch (Exception)
                {
                    // Set before Finish so the step task stops at its next check instead of moving
                    // the bar past the failed state; the exception then reaches the caller and the
                    // step task is left unawaited.
                    errorFlag = true;
                    ProgressViewModel.Finish(false, false);
                    throw;
                }
                //wait for any ui stuff to catch up
                await uiTextSegmentTask;

                // This is the fourth Next, after the three in the step task, and it moves onto the
                // last segment, Finished.
                ProgressViewModel.Next(true, true);

                ProgressViewModel.MessageText = L._I(L.Key.DataBreach_ProgressScreen_MessageText_Done);

                ProgressViewModel.Finish(true, true);

                // Set the percentage of the last segment to complete
                ProgressViewModel.OverallProgressBarCurrentItem.ScanProgress = 1;

                // Keeps the completed bar on screen for 1.5 s before the caller receives the
                // response.
                await Task.Delay(1500);

                return response;
            });
        }
    }
}
