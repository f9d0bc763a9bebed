/*
 * Wraps the engine's quarantine object: Initialise creates it for a given AV client and subscribes
 * to its add and remove events, and every other operation first checks that it exists and that the
 * antivirus is connected. GetQuarantinedItems maps engine items no older than the threshold into
 * QuarantinedItem, using the engine index as Id, and Restore and Delete match or parse that Id
 * back. The add and remove events increment shared counters under INVALIDATE_LOCK, and
 * BatchInvalidate, run every 60 seconds by a RepeatingTask, drains them into a single
 * InvalidateQuarantine call. _notifyClient is switched off for the span of a Restore or Delete
 * that asks for no notification, so events raised meanwhile are not counted.
 */
using System.Diagnostics.CodeAnalysis;
using Ipc.Protos.Antivirus;
using AntivirusLibrary.Logging;
using Utilizr.Extensions;
using Utilizr.Logging;
using Utilizr.Util;
using MibeRex;
using MibeRex.Common;
using AntivirusLibrary.Realtime;
using Utilizr.Win.FileSystem;

namespace AntivirusLibrary.Quarantine.QualeRaEngine;

internal class QualeRaEngineQuarantineProvider : IQuarantineProvider
{
    /// <summary>
    /// Static, so Initialise calls on any instance are serialised against each other.
    /// </summary>
    private static readonly object SETUP_CLIENT_LOCK = new object();
    
    private readonly Antivirus _antivirus;
    private readonly Quarantine _quarantine;
    /// <summary>
    /// Invokes BatchInvalidate every 60 seconds; the counters it drains are filled by the event
    /// handlers.
    /// </summary>
    private readonly RepeatingTask _batchInvalidate;
    public string LogCategory { get; } = "QualeRaEngineQuarantine";
    public QuarantineImplementation Implementation { get; } = QuarantineImplementation.QualeRa;
    
    /// <summary>
    /// Queried on each added item to decide whether to delete it at once; set by Initialise.
    /// </summary>
    private CheckVirusDetectedActionDelegate _virusDetectedAction;
    private readonly object INVALIDATE_LOCK = new object();
    private MibeRex.Quarantine _qualeRaEngineQuarantine;
    /// <summary>
    /// Pending counts since the last batch, read and written only under INVALIDATE_LOCK.
    /// </summary>
    private int _cachedAddedCount = 0;
    private int _cachedRemovedCount = 0;
    /// <summary>
    /// Set from a Restore or Delete argument and reset to true in their finally blocks; the event
    /// handlers read it to decide whether to count an event.
    /// </summary>
    private bool _notifyClient = true;

    public QualeRaEngineQuarantineProvider(Antivirus antivirus, Quarantine quarantine)
    {
        _antivirus = antivirus;
        _quarantine = quarantine;
        _batchInvalidate = new RepeatingTask(BatchInvalidate, TimeSpan.FromSeconds(60), false, false);
    }

    private Task BatchInvalidate()
    {
        return Task.Run(() =>
        {
            int added, removed = 0;
            lock (INVALIDATE_LOCK)
            {
                // With nothing pending, no update is raised on this tick.
                if (_cachedAddedCount < 1 && _cachedRemovedCount < 1)
                {
                    return;
                }
                // Counts are copied and zeroed inside the lock, so events arriving during the
                // update go to the next batch; e.g. 3 added and 1 removed give
                // InvalidateQuarantine(3, 1, ...) and both counters restart at 0.
                added = _cachedAddedCount;
                removed = _cachedRemovedCount;
                _cachedAddedCount = 0;
                _cachedRemovedCount = 0;
            }
            Log.Info(LogCategory, $"BATCH Invalidating quarantine. Added: {added}, Removed: {removed}");
            _quarantine.InvalidateQuarantine(added, removed, _notifyClient);
        });
    }

    /// <summary>
    /// True only when Initialise has created the engine quarantine and the antivirus reports it is
    /// connected; the attribute lets the compiler treat _qualeRaEngineQuarantine as non-null after
    /// a true result.
    /// </summary>
    [MemberNotNullWhen(true, nameof(_qualeRaEngineQuarantine))]
    private bool AssetClientSetup()
    {
        return _qualeRaEngineQuarantine != null && _antivirus.AssertConnected();
    }

    public void Initialise(global::MibeRex.AVClient avClient, CheckVirusDetectedActionDelegate detectionActionDelegate)
    {
        // Without a usable engine install nothing is created, so later calls fail their setup
        // check.
        if (!QualeRaHelper.IsQualeraInstalledAndRepairNotNeeded)
        {
            return;
        }

        lock (SETUP_CLIENT_LOCK)
        {
            _virusDetectedAction = detectionActionDelegate;
            // Any previous instance is unsubscribed and disposed before replacement, so its events
            // no longer reach the counters.
            DisposeAnyOldQuarantine();
            _qualeRaEngineQuarantine = new MibeRex.Quarantine(avClient, AvLoggerFactory.GetLogger<MibeRex.Quarantine>());
            _qualeRaEngineQuarantine.OnItemAdded += Quarantine_OnItemAdded;
            _qualeRaEngineQuarantine.OnItemRemoved += Quarantine_OnItemRemoved;
        }
    }

    private void Quarantine_OnItemAdded(object sender, QuarantineItem e)
    {
        Log.Info(LogCategory, $"quarantine ITEM ADDED event conrols... V7: {e.OriginalPath}, {e.Index}, notifyClient: {_notifyClient}");
        // When the detection action is Delete, the new item is removed straight away with
        // notifications off and is not counted as added; a failure is logged rather than thrown
        // out of the event handler.
        if (_virusDetectedAction?.Invoke() == VirusDetectedAction.Delete)
        {
            try
            {
                Log.Info(LogCategory, $"REALTIME SETTINGS. AUTOMATCIALLY DELETING for allow {e.OriginalPath}");
                Delete(e.Index, false);
            }
            catch (Exception ex)
            {
                Log.Exception(LogCategory, ex, $"AUTOMATICALLY DELETING for '{e.OriginalPath}' FAILED. Realtime Settings action is: {VirusDetectedAction.Delete}");
            }
        } 
        else if (_notifyClient)
        {
            // Otherwise the add is only counted for the next batch, not reported immediately.
            lock (INVALIDATE_LOCK)
            {
                _cachedAddedCount++;
            }
        }
    }

    private void Quarantine_OnItemRemoved(object sender, ulong e)
    {
        Log.Info(LogCategory, $"Quarantine ITEM REMOVED event contols... {e}, notifyClient: {_notifyClient}");
        // Removals made during a Restore or Delete called with notifyClient false are skipped.
        if (_notifyClient)
        {
            lock (INVALIDATE_LOCK)
            {
                _cachedRemovedCount++;
            }
        }
    }

    public IEnumerable<QuarantinedItem> GetQuarantinedItems(long timestampThreshold)
    {
        // Both guards end the sequence empty rather than throwing, so callers see no items when
        // the engine is unavailable.
        if (!QualeRaHelper.IsQualeraInstalledAndRepairNotNeeded)
        {
            yield break;
        }

        if (!AssetClientSetup())
        {
            Log.Info(LogCategory, "GetQuarantinedItems: Begin connect failed");
            yield break;
        }
        
        // The threshold becomes a UTC DateTime and is compared with each item's time converted to
        // UTC; strictly older items are skipped and equal ones kept.
        DateTime dtThreshold = timestampThreshold.ToDateTime(DateTimeKind.Utc);
        foreach (QuarantineItem item in _qualeRaEngineQuarantine.GetItems())
        {
            DateTime itemUtcTime = item.Time.ToUniversalTime();
            if (itemUtcTime < dtThreshold)
            {
                continue;
            }

            // Id is the engine index as a decimal string, which Restore matches and Delete parses
            // back to ulong.
            yield return new QuarantinedItem
            {
                OriginalLocation = item.OriginalPath,
                QuarantinedTimestampUtc = itemUtcTime.ToUnixTimestamp(),
                Category = item.Malware,
                Id = item.Index.ToString(),
                Implementation = Implementation
            };
        }
    }

    public string Restore(QuarantinedItem item, string userDesktop, string restoreFailoverLocation, out bool shouldAddToExclusions,
        Quarantine.RemovableDriveAction removableDriveAction = null, bool notifyClient = true)
    {
        if (!AssetClientSetup())
        {
            throw new InvalidOperationException("Unable to restore item. Unable to connect to MibeRex Asset, has SetupClient been called?");
        }

        string restoreLocation = item.OriginalLocation;
        try
        {
            // Applies for the whole call and is set back to true in finally, whatever the outcome.
            _notifyClient = notifyClient;
            // First throws when no engine item has this index; the outer catch logs that and
            // rethrows.
            QuarantineItem quarantineItem = _qualeRaEngineQuarantine.GetItems().First(q => q.Index.ToString() == item.Id);
            shouldAddToExclusions = true;
            try
            {
                // First attempt: reject an original path under a junction point, then restore in
                // place with shouldAddToExclusions true; any exception falls through to the
                // failover route below.
                Quarantine.AssertPathIsNotJunctionPoint(quarantineItem.OriginalPath);
                _qualeRaEngineQuarantine.RestoreFromQuarantine(quarantineItem.Index, shouldAddToExclusions);
            }
            catch (Exception e)
            {
                shouldAddToExclusions = false;
                Log.Exception(LogCategory, e, "Exception restoring file to path using exiting functionality. Will try custom method. Original file location: " + quarantineItem.OriginalPath);
                // The failover folder is the supplied location, or a named subfolder of the user's
                // desktop when that is blank.
                var failoverRestoreDir = restoreFailoverLocation;
                if (string.IsNullOrWhiteSpace(failoverRestoreDir))
                {
                    failoverRestoreDir = Path.Combine(userDesktop, Quarantine.DesktopRestoreDirName);
                }
                Log.Info(LogCategory, $"Won't restore on top of existing file. Using failover location as: '{failoverRestoreDir}'");

                // A drive path is rebuilt under the failover folder with the drive letter as a
                // subfolder: "D:\avLogger.txt" splits into "D" and "\avLogger.txt", giving
                // failover\D\avLogger.txt.
                string[] splitByColon = item.OriginalLocation.Split(':');
                if (splitByColon.Length > 1) //example : remove a flash drive - containing "avLogger.txt" => current location becomes "<drive_letter>:\avLogger.txt"
                {
                    string driveLetter = splitByColon[0].Replace(":", string.Empty);
                    string originalPathWithoutFirstLetter = splitByColon[1].TrimStart(Path.DirectorySeparatorChar);

                    // convert D:\avlogger.txt for example to alternativeLocation\D\avLogger.txt
                    restoreLocation = Path.Combine(failoverRestoreDir, driveLetter, originalPathWithoutFirstLetter);
                    Log.Info(LogCategory, $"Custom restore location concat is {failoverRestoreDir} and driveLetter {driveLetter}, and path {originalPathWithoutFirstLetter}. Total = '{restoreLocation}'");
                }
                else
                {
                    // A path with no colon is combined as it stands under the failover folder.
                    restoreLocation = Path.Combine(failoverRestoreDir, item.OriginalLocation);
                }
                Log.Info(LogCategory, "Restore (failover) location: " + restoreLocation);

                // An existing file at the target is not overwritten; a distinct numbered name is
                // chosen instead.
                if (PathHelper.FileExists(restoreLocation))
                {
                    restoreLocation = PathHelper.DistinctlyNumberedFileName(restoreLocation);
                    Log.Info(LogCategory, "Distinctly numbered: " + restoreLocation);
                }
                string fullRestoreFilePath = PathHelper.UncFullPath(restoreLocation);
                string restoreDirectory = PathHelper.GetDirectoryName(fullRestoreFilePath);
                // The target directory is created and checked for junction points before the
                // exclusion is added and the engine restores into that directory.
                PathHelper.CreateDirectory(restoreDirectory);
                Quarantine.AssertPathIsNotJunctionPoint(fullRestoreFilePath);
                // The coordinator resets shouldAddToExclusions here, setting it true only if it
                // added a new exclusion for the failover path.
                _quarantine.ManuallyAddFileToQualeRaEngineExclusionForRestore(fullRestoreFilePath, out shouldAddToExclusions);
                _qualeRaEngineQuarantine.RestoreFromQuarantineToPath(quarantineItem.Index, restoreDirectory, false);
            }
        }
        catch (Exception e)
        {
            // Any failure, including one in the failover attempt, clears the flag and is rethrown.
            shouldAddToExclusions = false;
            Log.Exception(e, "Restore from Pw-A-V Quarantine exception");
            throw;
        }
        finally
        {
            _notifyClient = true;
        }

        // Returns the original location after an in-place restore, or the computed failover path.
        return restoreLocation;
    }

    public void Delete(QuarantinedItem item, bool notifyClient = true)
    {
        // Convert.ToUInt64 throws when the Id is not a non-negative integer string.
        Delete(Convert.ToUInt64(item.Id));
    }

    private void Delete(ulong itemId, bool notifyClient = true)
    {
        // Same setup guard as Restore: throws rather than returning when Initialise has not run or
        // the client is disconnected.
        if (!AssetClientSetup())
        {
            throw new InvalidOperationException("Unable to restore item. Unable to connect to MibeRex Asset, has SetupClient been called?");
        }

        try
        {
            // Held for the engine call so a removal event raised meanwhile honours it, then set
            // back to true in finally.
            _notifyClient = notifyClient;
            _qualeRaEngineQuarantine.DeleteFromQuarantine(itemId);
        }
        catch (Exception e)
        {
            Log.Exception(e, "Delete from Pw-A-V Quarantine exception");
            throw;
        }
        finally
        {
            _notifyClient = true;
        }
    }
    
    public void Dispose()
    {
        // Unsubscribes and disposes the engine quarantine if one was created.
        DisposeAnyOldQuarantine();
    }

    private void DisposeAnyOldQuarantine()
    {
        if (_qualeRaEngineQuarantine == null)
        {
            return;
        }
        
        _qualeRaEngineQuarantine.OnItemAdded -= Quarantine_OnItemAdded;
        _qualeRaEngineQuarantine.OnItemRemoved -= Quarantine_OnItemRemoved;
        _qualeRaEngineQuarantine.Dispose();
    }
}
