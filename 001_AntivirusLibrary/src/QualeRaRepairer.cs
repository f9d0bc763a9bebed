/*
 * Watchdog for an engine that fails to start. StartRepairTaskIfNeeded starts at most one
 * background wait. If ClearRepairTask does not cancel it within BROKEN_ENGINE_MINUTES, the install
 * is marked broken, BrokenInstallDetected is raised and a repair is started. The shared
 * cancellation source is created and removed only under BROKEN_CHECK_LOCK.
 */
using AntivirusLibrary.SelfProtection;
using Utilizr.Logging;

namespace AntivirusLibrary
{
    public static class QualeRaRepairer
    {
        /// <summary>
        /// Serialises creating and cancelling the cancellation source, so two callers cannot both
        /// start a check.
        /// </summary>
        private readonly static object BROKEN_CHECK_LOCK = new();

        private const int waitTimeMs = 2500;
        private const double serviceStartWaitTimeMs = 5000;
        private const int maxRetries = 3;

        public static event EventHandler? BrokenInstallDetected;

        /// <summary>
        /// Null means no check is pending. It is set back to null only by ClearRepairTask, so a
        /// check that has run to the end still blocks a new start until ClearRepairTask is called.
        /// </summary>
        private static CancellationTokenSource? _brokenAvEngineCheckingCts;
        /// <summary>
        /// 20 minutes is 1,200,000 ms of delay before a repair is triggered.
        /// </summary>
        public const int BROKEN_ENGINE_MINUTES = 20;
        private const string LOG_CAT = "QualeRaRepairer";

        #region "engine start handling"

        internal static void StartRepairTaskIfNeeded()
        {
            try
            {
                Log.Info(LOG_CAT, $"{nameof(StartRepairTaskIfNeeded)}");

                lock (BROKEN_CHECK_LOCK)
                {
                    if (_brokenAvEngineCheckingCts is null)
                    {
                        Log.Info(LOG_CAT, $"No { nameof(CheckForBrokenEngine)} already running, starting a new one.");
                        _brokenAvEngineCheckingCts = new();
                        // The task is not awaited; CheckForBrokenEngine catches its own
                        // exceptions.
                        _ = Task.Run(() => CheckForBrokenEngine(_brokenAvEngineCheckingCts.Token), _brokenAvEngineCheckingCts.Token);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LOG_CAT, ex, $"{nameof(StartRepairTaskIfNeeded)}");
            }
        }

        internal static void ClearRepairTask()
        {
            try
            {
                lock (BROKEN_CHECK_LOCK)
                {
                    if (_brokenAvEngineCheckingCts is null)
                        return;

                    Log.Info(LOG_CAT, $"Found { nameof(CheckForBrokenEngine)} already running, need to cancel it.");
                    // Cancelling wakes the pending Task.Delay with a TaskCanceledException, which
                    // CheckForBrokenEngine catches and ignores.
                    _brokenAvEngineCheckingCts.Cancel();
                    _brokenAvEngineCheckingCts.Dispose();
                    _brokenAvEngineCheckingCts = null;
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LOG_CAT, ex, $"{nameof(ClearRepairTask)}");
            }
        }

        private async static Task CheckForBrokenEngine(CancellationToken cToken)
        {
            try
            {
                Log.Warning(LOG_CAT, $"WinSerivceHandler began monitoring if engine is broken.");

                var startedUtc = DateTime.UtcNow;

                // A cancellation here ends the method quietly without marking anything broken.
                await Task.Delay(TimeSpan.FromMinutes(BROKEN_ENGINE_MINUTES), cToken);

                Log.Warning(LOG_CAT, $"Service has not started in {((DateTime.UtcNow - startedUtc).TotalMinutes)} minutes, we are proceeding with repair.");

                // The broken flag is saved before the event and the repair, so handlers already
                // see BrokenInstall as true.
                UpdateBrokenInstallState(true);
                BrokenInstallDetected?.Invoke(null, EventArgs.Empty);

                QualeRaHelper.Repair(false);
            }
            catch (TaskCanceledException)
            {
            }
            catch (Exception ex)
            {
                Log.Exception(LOG_CAT, ex, $"");
            }
        }

        public static void UpdateBrokenInstallState(bool isBroken)
        {
            try
            {
                // Nothing changes when the flag already matches, so the cache is not cleared,
                // registration is not repeated and nothing is saved.
                if (QualeRaInstallState.Instance.BrokenInstall == isBroken)
                    return;

                Log.Info(LOG_CAT, $"Updating broken state in QualeRaInstallState to {isBroken}");

                if (isBroken)
                {
                    Log.Info(LOG_CAT, $"Endpoint is now broken, clearing cache.");
                    QualeRaInstallState.Instance.Thumbprints.Clear();
                }
                else
                {
                    // On recovery, self protection is registered again.
                    SelfProtectionLib.Register();
                }

                QualeRaInstallState.Instance.BrokenInstall = isBroken;
                QualeRaInstallState.SaveInstance();
            }
            catch (Exception ex)
            {
                Log.Exception(LOG_CAT, ex, $"");
            }
        }

        #endregion
    }
}
