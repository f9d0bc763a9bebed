using Ipc.Protos.Antivirus;
using Utilizr.Util;

namespace AntivirusLibrary;

/// <summary>
/// Time based progress for scans: the estimator's segments carry the expected duration, and the
/// percent is driven by the elapsed time until the scan reports it has finished.
/// </summary>
public class ScanProgressEstimator : ProgressEstimator
{
    private const int FINISH_ANIMATION_MS = 500;
    private const int FINISH_ANIMATION_STEPS = 10;

    public ScanProgressEstimator(params ProgressEstimatorSegment[] segments)
        : base(segments)
    {
    }

    /// <summary>
    /// Expected duration of a scan in milliseconds, used as the length of its single segment.
    /// </summary>
    public static double EstimationForScanType(OnDemandScanType scanType)
    {
        if (scanType.IsCustomScan())
            return TimeSpan.FromMinutes(2).TotalMilliseconds;

        return scanType == OnDemandScanType.Quick
            ? TimeSpan.FromMinutes(5).TotalMilliseconds
            : TimeSpan.FromMinutes(60).TotalMilliseconds;
    }

    /// <summary>
    /// Moves a percent from its current value up to 1 in a few steps, calling setPercent for each.
    /// </summary>
    public static Task AnimateFinishPercentage(double currentPercent, Action<double> setPercent)
    {
        return Task.Run(async () =>
        {
            double step = (1 - currentPercent) / FINISH_ANIMATION_STEPS;
            for (int i = 1; i < FINISH_ANIMATION_STEPS; i++)
            {
                setPercent(currentPercent + step * i);
                await Task.Delay(FINISH_ANIMATION_MS / FINISH_ANIMATION_STEPS);
            }

            setPercent(1);
        });
    }

    /// <summary>
    /// Stops the estimate, then animates the percent up to 1.
    /// </summary>
    public Task FinishedWithAnimation()
    {
        Finished(false);
        return AnimateFinishPercentage(Percent, p => Percent = p);
    }
}
