using Brand;
using Ipc.Protos.Antivirus;
using AntivirusLibrary.Logging;
using Utilizr.Logging;
using Utilizr.Util;
using AntivirusLibrary.Quarantine.LegacyV5;
using AntivirusLibrary.Quarantine.QualeRaEngine;
using AntivirusLibrary.Realtime;
using Microsoft.Extensions.Logging;
using Utilizr.Win.FileSystem;

namespace AntivirusLibrary.Quarantine;

/// <summary>
/// Front for all quarantine providers. Restore and Delete send each item to the provider whose
/// Implementation matches the item's, and raise QuarantineUpdated when asked.
/// </summary>
public class Quarantine : IDisposable
{

    public delegate void QuarantineRestoreNeedsAddingToExclusionsUIDelegate(string restoreFilePath);
    public delegate string RemovableDriveAction(string originalRestoreLocation, string failoverLocation);
    public delegate void QuarantineUpdatedDelegate(long itemsAdded, long itemsRemoved, bool notifyClient);
    public event QuarantineUpdatedDelegate QuarantineUpdated;

    private const string _logCat = "quarantine";
    private readonly Antivirus _antivirus;
    private readonly LegacyV5QuarantineProvider _legacySavapiCustomV5;
    private readonly QualeRaEngineQuarantineProvider _qualeRaEngineImplementationV7;

    /// <summary>
    /// Point at the same location as the client. This way, files probably don't need to be copied when restoring
    /// </summary>
    public static string DesktopRestoreDirName { get; } = $"{Loadable<Brand.Config>.Instance.BrandDisplayName} restored files";
    public List<IQuarantineProvider> Providers { get; }

    public Quarantine(Antivirus antivirus)
    {
        _antivirus = antivirus;
        _qualeRaEngineImplementationV7 = new QualeRaEngineQuarantineProvider(antivirus, this);
        _legacySavapiCustomV5 = new LegacyV5QuarantineProvider(this);
        // Order here sets the order GetQuarantinedItems yields in: engine items first, then the
        // legacy on-disk store.
        Providers = new List<IQuarantineProvider> { _qualeRaEngineImplementationV7, _legacySavapiCustomV5 };
    }
    
    /// <summary>
    /// Only the engine provider needs a client and a detection action. A failure is logged and
    /// swallowed, so the legacy provider still works without it.
    /// </summary>
    public void Initialise(CheckVirusDetectedActionDelegate detectionActionDelegate)
    {
        try
        {
            Log.Info(_logCat, "Initialise...");
            _qualeRaEngineImplementationV7.Initialise(_antivirus.AvClient, detectionActionDelegate);
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e, "Exception initialising new version of quarantine in C# quarantine");
        }
    }

    /// <summary>
    /// Gets all quarantined items, by restoring from all available quarantine implementations
    /// </summary>
    /// <param name="timestampThreshold">Items which occurred after the given threshold (ie, are too new)</param>
    /// <param name="startingToLoadProviderCallback"></param>
    /// <returns>Quarantined items</returns>
    public IEnumerable<IEnumerable<QuarantinedItem>> GetQuarantinedItems(long timestampThreshold, Action<QuarantineImplementation> startingToLoadProviderCallback)
    {
        foreach (var provider in Providers)
        {
            startingToLoadProviderCallback?.Invoke(provider.Implementation);
            yield return provider.GetQuarantinedItems(timestampThreshold);
        }
    }

    /// <summary>
    /// Restores the given item from quarantine
    /// </summary>
    /// <param name="item">The item to restore</param>
    /// <param name="userDesktop">Requester's desktop</param>
    /// <param name="restoreFailoverLocation"></param>
    /// <param name="addToAllowListUiDelegate">When invoked, adds a UI based exclusion. If not supplied, exclusion is not made.</param>
    /// <param name="notifyClient">Whether the client should be notified of the change in Quarantine. Used to allow batch updates and improve performance.
    /// </param>
    /// <exception cref="Exception">Permissions or otherwise</exception>
    public void Restore(QuarantinedItem item, string userDesktop, string restoreFailoverLocation,
        QuarantineRestoreNeedsAddingToExclusionsUIDelegate addToAllowListUiDelegate, bool notifyClient = true)
    {
        Log.Info(_logCat, $"Quarantine: Restoring {item.OriginalLocation}, Implementation: {item.Implementation}");
        foreach (IQuarantineProvider provider in Providers)
        {
            if (item.Implementation == provider.Implementation)
            {
                // The removable-drive action is passed as null, so providers that need it never
                // get one from this path.
                string restoredFile = provider.Restore(item,
                    userDesktop,
                    restoreFailoverLocation,
                    out bool shouldAddToAllowList,
                    null,
                    notifyClient);

                // The UI exclusion is made only when the provider added the engine exclusion
                // itself and the caller supplied a delegate.
                if (shouldAddToAllowList && addToAllowListUiDelegate != null)
                {
                    addToAllowListUiDelegate.Invoke(restoredFile);
                }
                
                // Reported as one item removed, since a restored file leaves quarantine.
                if (notifyClient)
                {
                    OnQuarantineUpdated(0, 1, true);
                }
                return;
            }
        }

        // Also reached when Providers holds no match. The message says delete even though this is
        // a restore.
        throw new InvalidOperationException($"Unable to delete Quarantine item. Given item has an implementation that isn't supported by the current Quarantine subclasses: '{item.Implementation}");
    }

    /// <summary>
    /// Deletes the given item from quarantine
    /// </summary>
    /// <param name="item">Item to delete</param>
    /// <exception cref="Exception">Permissions or otherwise</exception>
    /// <param name="notifyClient"></param>
    public void Delete(QuarantinedItem item, bool notifyClient = true)
    {
        Log.Info(_logCat, $"Quarantine: Deleting {item.OriginalLocation}, Implementation: {item.Implementation}");
        foreach (IQuarantineProvider provider in Providers)
        {
            if (item.Implementation == provider.Implementation)
            {
                provider.Delete(item, notifyClient);
                
                if (notifyClient)
                {
                    OnQuarantineUpdated(0, 1, true);
                }
                return;
            }
        }
        throw new InvalidOperationException($"Unable to delete Quarantine item. Given item has an implementation that isn't supported by the current Quarantine subclasses: '{item.Implementation}");
    }

    /// <summary>
    /// Check if target currently exists as a addjunction point, or is in a directrory tree under a junction point
    /// </summary>
    public static void AssertPathIsNotJunctionPoint(string path)
    {
        string dir = path;
        string driveName = path.GetPathRoot();
        if (PathHelper.IsUncPath(path))
        {
            //UncPaths are removable devices, or something else weird.
            return;
        }

        DriveInfo rootInfo = null;
        try
        {
            rootInfo = new DriveInfo(driveName);
        }
        catch (ArgumentException e)
        {
            //Note: a try/catch was needed to guard against instantiating DriveInfo instance for special fs (see ticket 38847), and the filesystem check is outside the try/catch because we don't wanna crit on FS checks alongside the IsMounted check altogether for DriveInfo instance creation
            Log.Exception(_logCat, e, "Couldn't get drive filesystem info. Skipping junction point check");
            return;
        }

        try
        {
            const string driveFormatNtfs = "NTFS";
            // Junction points are only looked for on NTFS volumes. A null rootInfo also skips the
            // check.
            if (!driveFormatNtfs.Equals(rootInfo?.DriveFormat, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
        }
        catch (DriveNotFoundException)
        {
            //This happens when you try to restore a file stored on a device which is no longer mounted
            return;
        }

        // Walks upward one parent at a time until GetDirectoryName returns empty or null at the
        // root. The path itself is never tested, only its parents.
        while (!string.IsNullOrWhiteSpace(dir = PathHelper.GetDirectoryName(dir)))
        {
            //This is the most common way to check
            if (JunctionPoint.Exists(dir))
            {
                throw new ArgumentException("The file could not be restored as it existed in a path containing a junction point");
            }
        }
    }
    
    /// <summary>
    /// Adds filePath to the engine's scan exclusions so a restored file is not picked up again. The
    /// out flag is true only when this call added a new exclusion. Failures are logged and leave it
    /// false.
    /// </summary>
    internal void ManuallyAddFileToQualeRaEngineExclusionForRestore(string filePath, out bool shouldAddToUiAllowListState)
    {
        shouldAddToUiAllowListState = false;
        try
        {
            if (QualeRaHelper.IsQualeraInstalledAndRepairNotNeeded)
            {
                using var exclusions = new MibeRex.ScanExclusions(_antivirus.AvClient, AvLoggerFactory.GetLogger<MibeRex.ScanExclusions>());
                var excluded = exclusions.GetExcludedPaths();
                // Skips a path that is already excluded so it is not added twice, and the flag
                // stays false.
                if (!excluded.Contains(filePath))
                {
                    exclusions.AddExcludedPath(filePath);
                    shouldAddToUiAllowListState = true;
                }
            }
        }
        catch (Exception e)
        {
            // We don't want to fail the whole process because the supplementary restore fails, because of command exception... but it does suck a bit.
            Log.Exception(_logCat, e, "Exception manually adding file to exclusions list dpring restore");
        }
    }

    /// <summary>
    /// Used by providers to report changes through the shared QuarantineUpdated event.
    /// </summary>
    public void InvalidateQuarantine(long itemsAdded, long itemsRemoved, bool notifyClient)
    {
        OnQuarantineUpdated(itemsAdded, itemsRemoved, notifyClient);
    }

    /// <summary>
    /// Cleanups up as required by the current quarantine implementation
    /// </summary>
    public void Dispose()
    {
        foreach (IQuarantineProvider provider in Providers)
        {
            provider.Dispose();
        }
    }

    protected virtual void OnQuarantineUpdated(long itemsAdded, long itemsRemoved, bool notifyClient)
    {
        Log.Info(_logCat, $"OnQuarantineUpdated: Has subscribers? '{QuarantineUpdated != null}'. IA: {itemsAdded}, IR: {itemsRemoved}, notifyClient: {notifyClient}");
        QuarantineUpdated?.Invoke(itemsAdded, itemsRemoved, notifyClient);
    }
}
