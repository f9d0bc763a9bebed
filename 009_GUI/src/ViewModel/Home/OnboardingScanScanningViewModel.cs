/*
 * Runs the onboarding scan as one continuous progress display: a starting pause, a system malware
 * scan, then junk, tracking cookie, startup program and browser cleanup scans, and a final results
 * pause. The constructor builds seven progress segments in the order DoScan moves through them, so
 * each Next call lands on the segment for the following stage. DoScan builds one
 * OnboardingScanResult from the malware summary and then lets each cleanup scan write into its
 * CleanUpResults. It sends an analytics start event and finish event around each stage and around
 * the whole scan.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GUI.Model;
using Ipc.Protos.Antivirus;
using Utilizr.Globalisation;
using Utilizr.WPF;
using GUI.Shapes;

namespace GUI.ViewModel.Home;

public class OnboardingScanScanningViewModel : ParentViewModel
{
    private readonly OnboardingScanViewModel _viewModel;

    private readonly ScannerProgressBarSegment _malwareScanningSegment;
    private readonly ScannerProgressBarSegment _loadingResultsSegment;
	private readonly CleanUpScanScanningViewModel _cleanUpScanScanningViewModel;
	private readonly MainWindowViewModel _mainWindowViewModel;

	public ProgressViewModel ProgressViewModel { get; }
	private readonly OnDemandScanType _malwareScanType = OnDemandScanType.System;
	public OnboardingScanScanningViewModel(MainWindowViewModel mainWindowViewModel, OnboardingScanViewModel viewModel)
	{
		_mainWindowViewModel = mainWindowViewModel;
		_viewModel = viewModel;
		_cleanUpScanScanningViewModel = new CleanUpScanScanningViewModel(mainWindowViewModel);
        _malwareScanningSegment = AntivirusScanScanningViewModel.CreateScanningProgressBarSegment();
        _loadingResultsSegment = AntivirusScanScanningViewModel.CreateLoadingResultsProgressBarSegment();

		// Order matters here: DoScan calls Next six times to step from the starting segment
		// through malware, junk, cookies, startup programs and browser to loading results, so
		// adding, removing or reordering a segment needs a matching change in DoScan.
		List<ScannerProgressBarSegment> segments =
		[
			AntivirusScanScanningViewModel.CreateScannersStartingProgressBarSegment(), 
			_malwareScanningSegment,
			_cleanUpScanScanningViewModel.CreateJunkScannerScannerProgressBarSegment(), 
			_cleanUpScanScanningViewModel.CreateTrackingCookiesScannerScannerProgressBarSegment(),
			_cleanUpScanScanningViewModel.CreateStartupProgramsScannerScannerProgressBarSegment(), 
			_cleanUpScanScanningViewModel.CreateBrowserCleanupScannerProgressBarSegment(),
			_loadingResultsSegment
		];

		// The object initializer runs after the constructor, so ScanSupportedActions ends up as
		// None whatever the constructor set from its second argument, and the next text is not
		// clickable.
		ProgressViewModel = new ProgressViewModel(segments, ScanSupportedActionButtons.PauseResumeOnly,  true, false)
		{
			ScanSupportedActions = ScanSupportedActionButtons.None,
			IsNextTextClickable = false
		};
	}

	/// <summary>
	/// Start runs on the calling thread before Task.Run, so the progress view is started before any
	/// scan work begins on the thread pool; an exception thrown by any stage faults the returned
	/// task and skips the remaining stages and events.
	/// </summary>
	public Task<OnboardingScanResult?> DoScan()
	{

        ProgressViewModel.Start();
        return Task.Run(async () => 
        {
			// Taken before the first pause, so the final duration event counts both 1.5 second
			// delays as well as every scan.
			DateTime scanStartedUtc = DateTime.UtcNow;
            metric_geezer.MetricGeezer.Send((HelperClient.EventFactory p) => p.OnBehaviourInteract(API.SD.Analytics.Category.Constants.ONBOARDING_ON_DEMAND_SCAN_CATEGORY_NAME, API.SD.Analytics.Action.Constants.ONBOARDING_ON_DEMAND_SCAN_ACTION_NAME, API.SD.Analytics.Label.Constants.ONBOARDING_ON_DEMAND_SCAN_START_EVENT_NAME, API.SD.Analytics.Platform.Constants.GUI_PLATFORM_NAME, null));
            ProgressViewModel.TitleText = L._I(GUITranslationID.OnboardingScanView_ScanStarting);
			ProgressViewModel.MessageText = L._I(GUITranslationID.General_Scanning_waitMessage);
			ProgressViewModel.NextText = L._I(GUITranslationID.OnboardingScanView_PleaseContinue_Message);
			// Fills the starting segment and holds it for 1.5 seconds before moving on, since no
			// scan runs during this stage to fill it.
			ProgressViewModel.OverallProgressBarCurrentItem!.ScanProgress = 1.0;
			await Task.Delay(1500);

			ProgressViewModel.Next(false);

			// scanning
			ProgressViewModel.TitleText = L._I(GUITranslationID.Common_Label_Scanning);
			ProgressViewModel.RawValue = null;

            // Start scanning for Malware
            metric_geezer.MetricGeezer.Send((HelperClient.EventFactory p) => p.OnBehaviourInteract(API.SD.Analytics.Category.Constants.ONBOARDING_ON_DEMAND_SCAN_CATEGORY_NAME, API.SD.Analytics.Action.Constants.ONBOARDING_ON_DEMAND_SCAN_ACTION_NAME, API.SD.Analytics.Label.Constants.ONBOARDING_ON_DEMAND_SCAN_MALWARE_START_EVENT_NAME, API.SD.Analytics.Platform.Constants.GUI_PLATFORM_NAME, null));
			// A fresh GUID per call gives this scan its own scanner id; the definition update
			// check is turned off and default custom options are sent.
			var request = new OnDemandScanRequest
			{
				ScanType = _malwareScanType,
				ScannerId = Guid.NewGuid().ToString(),
				PerformDefinitionUpdatesCheck = false,
				ExtraOptions = CustomScanDetails.NewDefault(),
			};
            // The shared progress view and the loading results segment are handed over so the scan
            // can report into them; the returned summary may be null and becomes the malware part
            // of the result.
            OnDemandScanProgressSummary? malwareSummary = await AntivirusScanScanningViewModel.DoOnDemandScan(request, ProgressViewModel, _loadingResultsSegment, base.LogCat);
            OnboardingScanResult results = new OnboardingScanResult(malwareSummary);
            // Finish malware scan
            Dictionary<string, object> malwareScanProps = new Dictionary<string, object> { { API.SD.Analytics.Property.Constants.ANALYTICS_MINIMUM_CLUSTER_PROPERTY_NAME, $"{results.MalwareScan.ScanDurationSeconds / 60}" } };
            metric_geezer.MetricGeezer.Send((HelperClient.EventFactory p) => p.OnBehaviourInteract(API.SD.Analytics.Category.Constants.ONBOARDING_ON_DEMAND_SCAN_CATEGORY_NAME, API.SD.Analytics.Action.Constants.ONBOARDING_ON_DEMAND_SCAN_ACTION_NAME, API.SD.Analytics.Label.Constants.ONBOARDING_ON_DEMAND_SCAN_MALWARE_FINISH_EVENT_NAME, API.SD.Analytics.Platform.Constants.GUI_PLATFORM_NAME, malwareScanProps));

            // Start scanning Junk
            results.CleanUpResults.RecordStart();
            // Together with RecordStart above, this brackets the four cleanup scans; RecordFinish
            // is only reached after the browser scan.
            ProgressViewModel.Next(true, false);
			ProgressViewModel.TitleText = L._I(GUITranslationID.Label_AppCache);

            metric_geezer.MetricGeezer.Send((HelperClient.EventFactory p) => p.OnBehaviourInteract(API.SD.Analytics.Category.Constants.ONBOARDING_ON_DEMAND_SCAN_CATEGORY_NAME, API.SD.Analytics.Action.Constants.ONBOARDING_ON_DEMAND_SCAN_ACTION_NAME, API.SD.Analytics.Label.Constants.ONBOARDING_ON_DEMAND_CT_SCAN_JUNK_START_EVENT_NAME, API.SD.Analytics.Platform.Constants.GUI_PLATFORM_NAME, null));
			// The junk stage calls a static method while the next three use the instance built in
			// the constructor; every stage writes its summary into the same CleanUpResults.
			await CleanUpScanScanningViewModel.DoJunkScanSegment(results.CleanUpResults, LogCat);
            // Finish Junk
            Dictionary<string, object> junkScanProps = new Dictionary<string, object> { { API.SD.Analytics.Property.Constants.ANALYTICS_MINIMUM_CLUSTER_PROPERTY_NAME, $"{(results.CleanUpResults.JunkCleanerSummary?.ScanDurationSeconds ?? 0) / 60}" } };
            metric_geezer.MetricGeezer.Send((HelperClient.EventFactory p) => p.OnBehaviourInteract(API.SD.Analytics.Category.Constants.ONBOARDING_ON_DEMAND_SCAN_CATEGORY_NAME, API.SD.Analytics.Action.Constants.ONBOARDING_ON_DEMAND_SCAN_ACTION_NAME, API.SD.Analytics.Label.Constants.ONBOARDING_ON_DEMAND_CT_SCAN_JUNK_FINISH_EVENT_NAME, API.SD.Analytics.Platform.Constants.GUI_PLATFORM_NAME, junkScanProps));

			// Start for Tracking cookies
            ProgressViewModel.Next(true, false);
            metric_geezer.MetricGeezer.Send((HelperClient.EventFactory p) => p.OnBehaviourInteract(API.SD.Analytics.Category.Constants.ONBOARDING_ON_DEMAND_SCAN_CATEGORY_NAME, API.SD.Analytics.Action.Constants.ONBOARDING_ON_DEMAND_SCAN_ACTION_NAME, API.SD.Analytics.Label.Constants.ONBOARDING_ON_DEMAND_CT_SCAN_TRACKING_START_EVENT_NAME, API.SD.Analytics.Platform.Constants.GUI_PLATFORM_NAME, null));
			// Calling CleanUpScanScanningViewModels scan methods directly since its step progress cannot be disable
			await _cleanUpScanScanningViewModel.DoTrackingCookieSegment(results.CleanUpResults, LogCat);
            // Finish Tracking cookies
            Dictionary<string, object> trackingCookieScanProps = new Dictionary<string, object> { { API.SD.Analytics.Property.Constants.ANALYTICS_MINIMUM_CLUSTER_PROPERTY_NAME, $"{(results.CleanUpResults.TrackingCookieSummary?.ScanDurationSeconds ?? 0) / 60}" } };
            metric_geezer.MetricGeezer.Send((HelperClient.EventFactory p) => p.OnBehaviourInteract(API.SD.Analytics.Category.Constants.ONBOARDING_ON_DEMAND_SCAN_CATEGORY_NAME, API.SD.Analytics.Action.Constants.ONBOARDING_ON_DEMAND_SCAN_ACTION_NAME, API.SD.Analytics.Label.Constants.ONBOARDING_ON_DEMAND_CT_SCAN_TRACKING_FINISH_EVENT_NAME, API.SD.Analytics.Platform.Constants.GUI_PLATFORM_NAME, trackingCookieScanProps));

			// Start Startup programs
			ProgressViewModel.Next(true, false);
            metric_geezer.MetricGeezer.Send((HelperClient.EventFactory p) => p.OnBehaviourInteract(API.SD.Analytics.Category.Constants.ONBOARDING_ON_DEMAND_SCAN_CATEGORY_NAME, API.SD.Analytics.Action.Constants.ONBOARDING_ON_DEMAND_SCAN_ACTION_NAME, API.SD.Analytics.Label.Constants.ONBOARDING_ON_DEMAND_CT_SCAN_STARTUP_PROGRAMS_START_EVENT_NAME, API.SD.Analytics.Platform.Constants.GUI_PLATFORM_NAME, null));
			// Calling CleanUpScanScanningViewModels scan methods directly since its step progress cannot be disable
			await _cleanUpScanScanningViewModel.DoStartupProgramsScan(results.CleanUpResults, LogCat);
            // Finish Startup programs
            Dictionary<string, object> startupScanProps = new Dictionary<string, object> { { API.SD.Analytics.Property.Constants.ANALYTICS_MINIMUM_CLUSTER_PROPERTY_NAME, $"{(results.CleanUpResults.StartupProgramSummary?.ScanDurationSeconds ?? 0) / 60}" } };
            metric_geezer.MetricGeezer.Send((HelperClient.EventFactory p) => p.OnBehaviourInteract(API.SD.Analytics.Category.Constants.ONBOARDING_ON_DEMAND_SCAN_CATEGORY_NAME, API.SD.Analytics.Action.Constants.ONBOARDING_ON_DEMAND_SCAN_ACTION_NAME, API.SD.Analytics.Label.Constants.ONBOARDING_ON_DEMAND_CT_SCAN_STARTUP_PROGRAMS_FINISH_EVENT_NAME, API.SD.Analytics.Platform.Constants.GUI_PLATFORM_NAME, startupScanProps));

            // Start for Browser
			ProgressViewModel.Next(true, false);
			// The next text changes as the browser stage, the last scanner, begins.
			ProgressViewModel.NextText = L._I(GUITranslationID.OnboardingScanView_PleaseContinue_NextText);

            metric_geezer.MetricGeezer.Send((HelperClient.EventFactory p) => p.OnBehaviourInteract(API.SD.Analytics.Category.Constants.ONBOARDING_ON_DEMAND_SCAN_CATEGORY_NAME, API.SD.Analytics.Action.Constants.ONBOARDING_ON_DEMAND_SCAN_ACTION_NAME, API.SD.Analytics.Label.Constants.ONBOARDING_ON_DEMAND_CT_SCAN_BROWSER_START_EVENT_NAME, API.SD.Analytics.Platform.Constants.GUI_PLATFORM_NAME, null));
			await _cleanUpScanScanningViewModel.DoBrowserScan(results.CleanUpResults, LogCat);
            // Finish Browser
            Dictionary<string, object> browserScanProps = new Dictionary<string, object> { { API.SD.Analytics.Property.Constants.ANALYTICS_MINIMUM_CLUSTER_PROPERTY_NAME, $"{(results.CleanUpResults.BrowserSummary?.ScanDurationSeconds ?? 0) / 60}" } };
            metric_geezer.MetricGeezer.Send((HelperClient.EventFactory p) => p.OnBehaviourInteract(API.SD.Analytics.Category.Constants.ONBOARDING_ON_DEMAND_SCAN_CATEGORY_NAME, API.SD.Analytics.Action.Constants.ONBOARDING_ON_DEMAND_SCAN_ACTION_NAME, API.SD.Analytics.Label.Constants.ONBOARDING_ON_DEMAND_CT_SCAN_BROWSER_FINISH_EVENT_NAME, API.SD.Analytics.Platform.Constants.GUI_PLATFORM_NAME, browserScanProps));

			// Finalize
			results.CleanUpResults.RecordFinish();
			// Moves to the loading results segment and marks it full, and the following 1.5 second
			// delay keeps the finished message visible before Finish.
			ProgressViewModel.Next(true, false);
			ProgressViewModel.OverallProgressBarCurrentItem!.ScanProgress = 1.0;
			ProgressViewModel.MessageText = L._I(GUITranslationID.OnboardingScanView_Search_Finished_waitMessage);

			await Task.Delay(1500);

			ProgressViewModel.Finish(false, false);

            // Onboarding scan is finished
            Dictionary<string, object> onDemandScanProps = new Dictionary<string, object> { { API.SD.Analytics.Property.Constants.ANALYTICS_MINIMUM_CLUSTER_PROPERTY_NAME, $"{Math.Ceiling((DateTime.UtcNow - scanStartedUtc).TotalMinutes)}" } };
            metric_geezer.MetricGeezer.Send((HelperClient.EventFactory p) => p.OnBehaviourInteract(API.SD.Analytics.Category.Constants.ONBOARDING_ON_DEMAND_SCAN_CATEGORY_NAME, API.SD.Analytics.Action.Constants.ONBOARDING_ON_DEMAND_SCAN_ACTION_NAME, API.SD.Analytics.Label.Constants.ONBOARDING_ON_DEMAND_SCAN_FINISH_EVENT_NAME, API.SD.Analytics.Platform.Constants.GUI_PLATFORM_NAME, onDemandScanProps));

            // Returned only after Finish has been called, so the caller receives the results once
            // the progress view has been finished.
            return results;
        }); 
	}
}
