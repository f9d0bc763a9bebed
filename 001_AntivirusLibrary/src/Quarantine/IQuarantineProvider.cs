/*
 * Describes a quarantine store that lists items filtered by a timestamp threshold, and restores or
 * deletes each item, optionally notifying the client.
 */
using Ipc.Protos.Antivirus;

namespace AntivirusLibrary.Quarantine;

public interface IQuarantineProvider : IDisposable
{
    string LogCategory { get; }

    public QuarantineImplementation Implementation { get; }

    IEnumerable<QuarantinedItem> GetQuarantinedItems(long timestampThreshold);
    /// <summary>
    /// Restore returns a string and also reports through shouldAddToExclusions.
    /// </summary>
    string Restore(
        QuarantinedItem item,
        string userDesktop,
        string restoreFailoverLocation,
        out bool shouldAddToExclusions,
        Quarantine.RemovableDriveAction? removableDriveAction = null,
        bool notifyClient = true
    );
    void Delete(QuarantinedItem item, bool notifyClient = true);
}
