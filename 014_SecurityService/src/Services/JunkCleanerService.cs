/*
 * Runs junk-file scans and removals for gRPC clients and streams their progress back to them. Each
 * call passes the request and callbacks to a shared DiskCleanerManager. Every found or removed
 * item becomes a progress message tagged with the request's ScannerId, and a final summary follows
 * as the last message. After a scan, the last junk scan time is recorded in the app state and
 * saved. Write failures are logged rather than rethrown, so the RPC methods still complete.
 */
using Ipc.Protos.JunkCleaner;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using SystemTools.DiskCleaner;
using Utilizr.Logging;
using static SystemTools.DiskCleaner.Cleaners.AbstractDiskCleaner;
using Utilizr.Extensions;
using SecurityService.Configuration;
using SecurityService.Configuration.LocalDisk;
using SecurityService.Services;

namespace SecurityService.Services;

public class JunkCleanerService : Ipc.Protos.JunkCleaner.JunkCleaner.JunkCleanerBase
{
    /// <summary>
    /// Log category used by every log call in this service.
    /// </summary>
    private const string _logCat = "junk-service";
    /// <summary>
    /// One manager per service instance, shared by scan and removal calls.
    /// </summary>
    private readonly DiskCleanerManager _manager;
    private readonly IAppStateProvider _appStateProvider;

    public JunkCleanerService(IAppStateProvider appStateProvider)
    {
        _manager = new();
        _appStateProvider = appStateProvider;
    }
    public override async Task StartScan(StartJunkCleanerRequest request, IServerStreamWriter<JunkCleanerScanProgressUpdate> responseStream, ServerCallContext context)
    {
        Log.Info(_logCat, "Attempting to start junk cleaner scan for ID " + request.ScannerId);

        // A capacity of 1 makes this a mutex, so only one found-file message is written at a time;
        // a gRPC response stream accepts only one pending WriteAsync.
        SemaphoreSlim slimSemaphore = new SemaphoreSlim(1, 1);
        // The first callback reports scanned files and is left empty, so clients see found items
        // but no scanned-file progress.
        JunkCleanerScanSummary result = await _manager.StartDiskScan(request, (JunkCleanerItem file, long cumulativeScannedCount, long cumulativeScannedBytes) =>
            {
            },
            async (JunkCleanerItem file, long cumulativeFoundCount, long cumulativeFoundBytes) =>
            {
                // Failures while waiting or writing are logged here instead of being thrown back
                // into the manager's callback.
                try
                {
                    await slimSemaphore.WaitAsync();
                    try
                    {
                        await responseStream.WriteAsync(new JunkCleanerScanProgressUpdate()
                        {
                            ScannerId = request.ScannerId,
                            FileFound = new JunkCleanerProgressFileFound()
                            {
                                File = file,
                                CumulativeCount = cumulativeFoundCount,
                                CumulativeBytes = cumulativeFoundBytes
                            }
                        });
                    }
                    finally
                    {
                        // Released in finally so a failed write does not block every later
                        // found-file message.
                        slimSemaphore.Release();
                    }
                }
                catch (Exception ex)
                {
                    Log.Exception(_logCat, ex);
                }
            }
        );

        try
        {
            // Sent only after StartDiskScan returns, so the summary follows every found-file
            // message.
            await responseStream.WriteAsync(new JunkCleanerScanProgressUpdate()
            {
                ScannerId = request.ScannerId,
                Summary = result
            });
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex);
        }
        finally
        {
            // Placed in finally so the scan time is stored as a Unix timestamp even when the
            // summary write fails.
            _appStateProvider.AppState.UIState.LastJunkScanUtc = DateTime.UtcNow.ToUnixTimestamp();
            // The save task is not awaited, so the completion log and the method's return do not
            // wait for it.
            LiteDbManager.SaveAsync(_appStateProvider.AppState.UIState);
        }

        Log.Info(_logCat, "Junk cleaner scan complete for ID " + request.ScannerId);
    }
    public override async Task RemoveScanDetections(RemoveScanDetectionsRequest request, IServerStreamWriter<JunkCleanerRemoveProgressUpdate> responseStream, ServerCallContext context)
    {
        Log.Info(_logCat, "Attempting to start junk removal cleaner for ID " + request.ScannerId);

        // The callback also receives per-file success, running success and failure totals, and a
        // progress percentage, all copied into the message.
        var result = await _manager.CleanScanDetections(request, async (JunkCleanerItem file, bool successfullyDeleted, long cumulativeDeleteCount, long cumulativeDeleteBytes, long cumulativeDeleteFailureCount, long cumulativeDeleteFailureBytes, double progressPercent) =>
        {
            try
            {
                await responseStream.WriteAsync(new JunkCleanerRemoveProgressUpdate()
                {
                    ScannerId = request.ScannerId,
                    File = new JunkCleanerRemovalProgress()
                    {
                        File = file,
                        FileDeltedSuccessfully = successfullyDeleted,
                        CumulativeCount = cumulativeDeleteCount,
                        CumulativeBytes = cumulativeDeleteBytes,
                        CumulativeFailedCount = cumulativeDeleteFailureCount,
                        CumulativeFailedBytes = cumulativeDeleteFailureBytes,
                        ProgressComplete = progressPercent
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex);
            }
        });

        try
        {
            // Final summary, sent once CleanScanDetections has finished.
            await responseStream.WriteAsync(new JunkCleanerRemoveProgressUpdate()
            {
                ScannerId = request.ScannerId,
                Summary = result
            });
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex);
        }

        Log.Info(_logCat, "Junk removal cleaner complete for ID " + request.ScannerId);
    }
}
